/*
 * Gathers the basic advanced-bezel settings into one GH_ParamsDictionary, with one key per wired
 * input and nothing for unwired ones. Ten inputs are read as doubles and two (support and
 * bezelMode) as ints, each through a local helper. The helper adds a key only when GetData
 * succeeds and the input has a source. No values are checked for range here; they are passed on
 * exactly as given.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;

namespace ArtisanGrasshopper.Components.Gemsets.AdvancedBezel
{
    public class AdvancedBezelParametersComponent : GH_Component
    {
        public override GH_Exposure Exposure => GH_Exposure.obscure;

        protected override System.Drawing.Bitmap? Icon => Properties.Resources.GEMSETTING_BEZEL_ADVANCED;

        public override Guid ComponentGuid => new Guid("b7e29d14-6a3f-48c2-91d5-0f4e8a7c6b21");

        public AdvancedBezelParametersComponent() : base(
            "Advanced Bezel - Parameters",
            "AB Params",
            "Define the basic parameters for an advanced bezel. The wall profile point list is only editable through the main component's JSON input.",
            "Diamonds",
            "Gemsets")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Height", "Height", "Bezel height", GH_ParamAccess.item);
            pManager.AddNumberParameter("Width", "Width", "Bezel width", GH_ParamAccess.item);
            pManager.AddNumberParameter("Gem Inside", "Gem Inside", "Radial dig of the bezel wall into the gem girdle", GH_ParamAccess.item);
            pManager.AddNumberParameter("Girdle Height", "Girdle Height", "Girdle height", GH_ParamAccess.item);
            pManager.AddNumberParameter("Girdle Width", "Girdle Width", "Girdle width", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Support", "Support", "Number of support bridges (0 = none)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Support Width", "Support Width", "Support bridge width", GH_ParamAccess.item);
            pManager.AddNumberParameter("Support Thickness", "Support Thickness", "Support bridge thickness", GH_ParamAccess.item);
            pManager.AddNumberParameter("Fillet Radius", "Fillet Radius", "Fillet radius applied to the sharp corners of the wall profile; 0 keeps them sharp", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Bezel Mode", "Bezel Mode", "Wall construction for the single-rail (rounded) gem shapes: 0 = Auto, 1 = Sweep, 2 = Rail revolve", GH_ParamAccess.item);
            pManager.AddNumberParameter("Revolve Axis X", "Revolve Axis X", "X offset (gem-plane coordinates) of the Rail revolve axis point", GH_ParamAccess.item);
            pManager.AddNumberParameter("Revolve Axis Y", "Revolve Axis Y", "Y offset (gem-plane coordinates) of the Rail revolve axis point", GH_ParamAccess.item);

            // All twelve inputs are optional so the component can emit a partial dictionary, or an
            // empty one when nothing is wired.
            for (int index = 0; index <= 11; index++)
                pManager[index].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Bezel Parameters", "Params", "Advanced bezel basic parameters", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Without a license the method returns before SetData, so the output stays empty.
            if (!ArtisanLicense.Require(this)) return;

            var attributes = new Dictionary<string, object>();
            // One buffer per type is reused for all reads. A stale value is never stored, because
            // the key is added only when GetData succeeds.
            double numberValue = 0.0;
            int integerValue = 0;

            AddDoubleIfConnected(0, "height", ref attributes, ref numberValue);
            AddDoubleIfConnected(1, "width", ref attributes, ref numberValue);
            AddDoubleIfConnected(2, "gemInside", ref attributes, ref numberValue);
            AddDoubleIfConnected(3, "girdleHeight", ref attributes, ref numberValue);
            AddDoubleIfConnected(4, "girdleWidth", ref attributes, ref numberValue);
            // Support is kept as an int, and a value of 0 passes through unchanged.
            AddIntIfConnected(5, "support", ref attributes, ref integerValue);
            AddDoubleIfConnected(6, "supportWidth", ref attributes, ref numberValue);
            AddDoubleIfConnected(7, "supportThickness", ref attributes, ref numberValue);
            AddDoubleIfConnected(8, "filletRadius", ref attributes, ref numberValue);
            // BezelMode is stored raw, with no check against 0 to 2; for example, a wired 5 is
            // written as 5.
            AddIntIfConnected(9, "bezelMode", ref attributes, ref integerValue);
            AddDoubleIfConnected(10, "revolveAxisX", ref attributes, ref numberValue);
            AddDoubleIfConnected(11, "revolveAxisY", ref attributes, ref numberValue);

            // The dictionary is wrapped even when it is empty.
            DA.SetData(0, new Objects.GH_ParamsDictionary(attributes));

            // The SourceCount test keeps out values typed into an unwired parameter, so only wired
            // inputs produce keys.
            void AddDoubleIfConnected(int index, string key, ref Dictionary<string, object> target, ref double number)
            {
                if (DA.GetData(index, ref number) && Params.Input[index].SourceCount > 0) target[key] = number;
            }

            // This is the integer twin of the helper above. A separate one is needed because
            // GetData writes through a typed ref, and it applies the same wired-only rule.
            void AddIntIfConnected(int index, string key, ref Dictionary<string, object> target, ref int integer)
            {
                if (DA.GetData(index, ref integer) && Params.Input[index].SourceCount > 0) target[key] = integer;
            }
        }
    }
}
