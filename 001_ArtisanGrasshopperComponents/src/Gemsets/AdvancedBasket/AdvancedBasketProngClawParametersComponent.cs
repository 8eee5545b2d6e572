/*
 * Gathers the claw-tip settings for a CLAW mode prong into one GH_ParamsDictionary on a single
 * output. Each key is written only when its input is wired and returns data, so an unwired input
 * leaves no key at all. The key names are the ones ArtisanAdvancedBasketComponent.ApplyProngDict
 * reads, and keys that are absent keep the prong's defaults there.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;

namespace ArtisanGrasshopper.Components.Gemsets.AdvancedBasket
{
    public class AdvancedBasketProngClawParametersComponent : GH_Component
    {
        public override GH_Exposure Exposure => GH_Exposure.obscure;

        protected override System.Drawing.Bitmap? Icon => Properties.Resources.ADVANCED_BASKET;

        public override Guid ComponentGuid => new Guid("e7a41c93-6b58-4d2f-a3c7-90d1e8f4b625");

        public AdvancedBasketProngClawParametersComponent() : base(
            "Advanced Basket - Prong Claw Parameters",
            "AB Prong Claw",
            "Define the claw tip parameters used by a CLAW mode prong",
            "Diamonds",
            "Gemsets")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Claw Cap Distance", "Claw Cap Dist.", "Pulls the claw apex toward the gem centre (radial)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Claw Cap Height", "Claw Cap Height", "Raises/lowers the claw apex (plus/minus Z, range -5 to 5)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Claw Tip Width", "Claw Tip Width", "Apex thickness as a fraction of the tube (0 = sharp point, 1 = full)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Claw Tip Smoothness", "Claw Tip Smooth.", "Smooths the body-to-cap transition (0-1)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Cap Claw Gem Inside", "Cap Claw Gem Inside", "Legacy claw cap: radial dig into the gem", GH_ParamAccess.item);
            pManager.AddNumberParameter("Cap Claw Height", "Cap Claw Height", "Legacy claw cap: cap height", GH_ParamAccess.item);
            pManager.AddNumberParameter("Cap Claw Tension", "Cap Claw Tension", "Legacy claw cap: cap tension", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Cap Claw On Curve", "Cap Claw On Curve", "Legacy claw cap: percentage on curve", GH_ParamAccess.item);

            // All eight inputs are optional so the component still solves with none wired; in that
            // case it outputs an empty dictionary.
            for (int index = 0; index <= 7; index++)
                pManager[index].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Claw Parameters", "Claw", "Claw parameters for an advanced basket prong", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Without a license the method returns before SetData, so the output stays empty.
            if (!ArtisanLicense.Require(this)) return;

            var attributes = new Dictionary<string, object>();
            // One buffer is shared by every double read. A value left over from an earlier read is
            // never written, because the key is added only when GetData succeeds.
            double numberValue = 0.0;
            int integerValue = 0;

            AddDoubleIfConnected(0, "clawCapDistance", ref attributes, ref numberValue);
            AddDoubleIfConnected(1, "clawCapHeight", ref attributes, ref numberValue);
            AddDoubleIfConnected(2, "clawTipWidth", ref attributes, ref numberValue);
            AddDoubleIfConnected(3, "clawTipSmoothness", ref attributes, ref numberValue);
            AddDoubleIfConnected(4, "capClawGemInside", ref attributes, ref numberValue);
            AddDoubleIfConnected(5, "capClawHeight", ref attributes, ref numberValue);
            AddDoubleIfConnected(6, "capClawTension", ref attributes, ref numberValue);
            // This integer input is read inline because the helper only takes doubles. It is
            // stored as an int, and ApplyProngDict turns it back into one with Convert.ToInt32.
            if (DA.GetData(7, ref integerValue) && Params.Input[7].SourceCount > 0) attributes["capClawOnCurve"] = integerValue;

            DA.SetData(0, new Objects.GH_ParamsDictionary(attributes));

            // Both tests are needed. GetData can succeed on a value typed into the unwired
            // parameter, and the SourceCount check keeps such a value out, so only wired inputs
            // override downstream defaults.
            void AddDoubleIfConnected(int index, string key, ref Dictionary<string, object> target, ref double number)
            {
                if (DA.GetData(index, ref number) && Params.Input[index].SourceCount > 0) target[key] = number;
            }
        }
    }
}
