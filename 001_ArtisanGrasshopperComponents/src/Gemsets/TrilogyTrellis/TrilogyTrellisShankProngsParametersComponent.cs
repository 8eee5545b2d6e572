/*
 * Collects the shank prong settings of a trilogy trellis into a single GH_ParamsDictionary output.
 * RegisterInputParams declares twenty optional inputs: eighteen numbers and two texts. After a
 * license check, SolveInstance reads them back by index. Each value is copied under a camelCase
 * key only when that input is wired and yields data, so unwired inputs leave their key out instead
 * of writing a default. The indices used in SolveInstance must follow the registration order
 * exactly; inserting an input in the middle shifts every later index.
 */
using System;
using System.Collections.Generic;
using ArtisanGrasshopper.Objects;
using Grasshopper.Kernel;

namespace ArtisanGrasshopper.Components.Gemsets.TrilogyTrellis
{
    public class TrilogyTrellisShankProngsParametersComponent : GH_Component
    {
        public TrilogyTrellisShankProngsParametersComponent() : base(
            "Trilogy Trellis - Shank Prongs Parameters",
            "TT Shank Prongs",
            "Define the shank prong parameters for a trilogy trellis (the 4 prongs that descend from the side gems to the ring curve)",
            "Diamonds",
            "Gemsets - Trilogy")
        { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Prongs Diameter", "Diameter", "Prong tube diameter", GH_ParamAccess.item);
            pManager.AddNumberParameter("Gem Inside", "Gem Inside", "Radial dig of the prong into the side gem girdle", GH_ParamAccess.item);
            pManager.AddNumberParameter("Over Girdle", "Over Girdle", "How far the prong grip tip rises above the side gem girdle", GH_ParamAccess.item);
            pManager.AddNumberParameter("Top Vertical", "Top Vertical", "Straight vertical run below the tip before the bezier starts", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bulge Start", "Bulge Start", "Tangent strength at the gem-side start of the bezier", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bulge End", "Bulge End", "Tangent strength where the prong lands on the ring", GH_ParamAccess.item);
            pManager.AddNumberParameter("Opening Angle", "Opening Angle", "Angle (degrees) from the top of the ring where the prong lands", GH_ParamAccess.item);
            pManager.AddNumberParameter("Middle Offset", "Middle Offset", "Radial offset of the bezier's middle control point", GH_ParamAccess.item);
            pManager.AddNumberParameter("Cross Height", "Cross Height", "Raises/lowers the bezier's middle control point without moving the ends", GH_ParamAccess.item);
            pManager.AddNumberParameter("Ring Separation Y", "Ring Sep. Y", "Symmetric Y separation of the landing points on the ring", GH_ParamAccess.item);
            pManager.AddTextParameter("Prong Mode", "Mode", "Top profile: CIRCLE or CLAW", GH_ParamAccess.item);
            pManager.AddTextParameter("Bottom Profile", "Bottom Profile", "Bottom profile: CIRCLE, SQUARE or CUSTOM", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bottom Width", "Bottom Width", "Radial width of the rectangular bottom section (Square only)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bottom Height", "Bottom Height", "Height of the rectangular bottom section (Square only)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Profile Start", "Profile Start", "Custom profile only: where along the prong the circle-to-profile morph begins (0-1)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Claw Cap Distance", "Claw Cap Dist.", "Pulls the claw apex toward the gem centre (Claw only)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Claw Cap Height", "Claw Cap Height", "Raises/lowers the claw apex along its gem's axis (Claw only)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Claw Tip Width", "Claw Tip Width", "Apex thickness as a fraction of the tube (Claw only)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Claw Tip Smoothness", "Claw Tip Smooth.", "Smooths the body-to-cap transition (Claw only)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Extension For Manufacturing", "Manuf. Ext.", "Extra prong material added above the gem in Manufacturing mode", GH_ParamAccess.item);

            // Every input is marked optional so the component solves with any subset wired.
            // Without this, Grasshopper would hold the solve until all twenty inputs had data.
            for (int i = 0; i < pManager.ParamCount; i++)
                pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Shank Prongs Parameters", "Shank Prongs", "Shank prong parameters for a trilogy trellis", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // If the license check fails, the method returns before SetData, so the output carries
            // no dictionary for this solve.
            if (!ArtisanLicense.Require(this)) return;

            var attributes = new Dictionary<string, object>();

            // One buffer is reused for every numeric read. Each write is guarded by the GetData
            // result, so a failed read never stores the value left over from the previous input.
            double number = 0;

            // Both conditions are needed. SourceCount > 0 skips inputs with no wire, which also
            // ignores any value set directly on an unwired input. For example, with only Opening
            // Angle wired to 35, the dictionary holds just openingAngle = 35.
            if (DA.GetData(0, ref number) && Params.Input[0].SourceCount > 0)
                attributes["prongsDiameter"] = number;
            if (DA.GetData(1, ref number) && Params.Input[1].SourceCount > 0)
                attributes["gemInside"] = number;
            if (DA.GetData(2, ref number) && Params.Input[2].SourceCount > 0)
                attributes["overGirdle"] = number;
            if (DA.GetData(3, ref number) && Params.Input[3].SourceCount > 0)
                attributes["topVertical"] = number;
            if (DA.GetData(4, ref number) && Params.Input[4].SourceCount > 0)
                attributes["bulgeStart"] = number;
            if (DA.GetData(5, ref number) && Params.Input[5].SourceCount > 0)
                attributes["bulgeEnd"] = number;
            if (DA.GetData(6, ref number) && Params.Input[6].SourceCount > 0)
                attributes["openingAngle"] = number;
            if (DA.GetData(7, ref number) && Params.Input[7].SourceCount > 0)
                attributes["middleOffset"] = number;
            if (DA.GetData(8, ref number) && Params.Input[8].SourceCount > 0)
                attributes["crossHeight"] = number;
            if (DA.GetData(9, ref number) && Params.Input[9].SourceCount > 0)
                attributes["ringSeparationY"] = number;

            // A text is stored only if it is neither empty nor whitespace, and it is trimmed
            // first, so " CLAW " becomes "CLAW". It is not checked against CIRCLE, CLAW, SQUARE or
            // CUSTOM here, and its case is kept as typed.
            string text = null;

            if (DA.GetData(10, ref text) && Params.Input[10].SourceCount > 0 && !string.IsNullOrWhiteSpace(text))
                attributes["prongMode"] = text.Trim();
            if (DA.GetData(11, ref text) && Params.Input[11].SourceCount > 0 && !string.IsNullOrWhiteSpace(text))
                attributes["bottomProfile"] = text.Trim();

            // Numeric indices resume at 12 after the two text inputs. The buffer still holds the
            // value of the last numeric read, but the GetData guard keeps it from leaking into
            // these keys.
            if (DA.GetData(12, ref number) && Params.Input[12].SourceCount > 0)
                attributes["bottomWidth"] = number;
            if (DA.GetData(13, ref number) && Params.Input[13].SourceCount > 0)
                attributes["bottomHeight"] = number;
            if (DA.GetData(14, ref number) && Params.Input[14].SourceCount > 0)
                attributes["profileStart"] = number;
            if (DA.GetData(15, ref number) && Params.Input[15].SourceCount > 0)
                attributes["clawCapDistance"] = number;
            if (DA.GetData(16, ref number) && Params.Input[16].SourceCount > 0)
                attributes["clawCapHeight"] = number;
            if (DA.GetData(17, ref number) && Params.Input[17].SourceCount > 0)
                attributes["clawTipWidth"] = number;
            if (DA.GetData(18, ref number) && Params.Input[18].SourceCount > 0)
                attributes["clawTipSmoothness"] = number;
            // The last index, 19, matches the twentieth registered input. Adding an input means
            // extending both the registration list and this sequence in the same order.
            if (DA.GetData(19, ref number) && Params.Input[19].SourceCount > 0)
                attributes["extensionForManufacturing"] = number;

            // Exactly one dictionary is emitted per solve. It is empty when nothing is wired.
            DA.SetData(0, new GH_ParamsDictionary(attributes));
        }

        public override GH_Exposure Exposure => GH_Exposure.obscure;
        protected override System.Drawing.Bitmap Icon => Properties.Resources.GEMSET_TRILOGY_TRELLIS;
        /// <summary>
        /// The GUID identifies this component in saved Grasshopper definitions. Changing it stops
        /// existing files from finding the component.
        /// </summary>
        public override Guid ComponentGuid => new Guid("a4d7f2c8-9e15-4b6a-b3c7-8d2e5f1a9c04");
    }
}
