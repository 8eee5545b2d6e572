/*
 * Collects optional charm values into a dictionary for the Charm component, adding a key only for
 * inputs that are wired. The Charm component then changes just those fields, and the local
 * defaults never reach the output.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using ArtisanGrasshopper.Objects;
using ArtisanGrasshopper.Properties;
using ArtisanGrasshopper;
using ArtisanGrasshopper.Components.Assets;
using Grasshopper.Kernel.Types;
using ShapesKernel.Models;

namespace ArtisanGrasshopper.Components.Accessories
{
    public class CharmParametersComponent : GH_Component
    {
        public CharmParametersComponent() : base("Charm Parameters", "Charm Params", "Define parameters for a Charm accessory", "Accessories", "Accessories") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Charm Curve", "Curve", "Curve asset for the charm", GH_ParamAccess.item);
            // Each input is flagged optional right after it is added. The index refers to the
            // parameter just registered.
            pManager[0].Optional = true;
            pManager.AddNumberParameter("Width", "Width", "Charm width", GH_ParamAccess.item);
            pManager[1].Optional = true;
            pManager.AddNumberParameter("Height", "Height", "Charm height", GH_ParamAccess.item);
            pManager[2].Optional = true;
            pManager.AddNumberParameter("Thickness", "Thk", "Charm thickness", GH_ParamAccess.item);
            pManager[3].Optional = true;
            pManager.AddNumberParameter("Top Thickness", "TopThk", "Top thickness", GH_ParamAccess.item);
            pManager[4].Optional = true;
            pManager.AddNumberParameter("Bottom Thickness", "BotThk", "Bottom thickness", GH_ParamAccess.item);
            pManager[5].Optional = true;
            pManager.AddTextParameter("Finishing Type", "Finish", "Finishing type (e.g. POLISHED, MATTE)", GH_ParamAccess.item);
            pManager[6].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Charm Params", "Params", "Parameters for Charm component", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;
            var parameters = new Dictionary<string, object>();

            object curveInput = null;
            // These defaults are never emitted. A key is added only after GetData succeeds on a
            // wired input, and then the variable holds the wired value.
            double width = 10;
            double height = 10;
            double thickness = 2;
            double topThickness = 1;
            double bottomThickness = 1;
            string finishingType = "POLISHED";

            // Because of the SourceCount > 0 check, a value typed into the parameter itself, with
            // no wire, is left out even though GetData returns it.
            if (DA.GetData(0, ref curveInput) && Params.Input[0].SourceCount > 0)
            {
                // Convert GH_ObjectWrapper to Asset
                if (curveInput is Grasshopper.Kernel.Types.GH_ObjectWrapper wrapper)
                {
                    // Generic inputs can arrive wrapped, so the wrapper is opened before the Asset
                    // check.
                    curveInput = wrapper.Value;
                }

                if (curveInput is Asset curveAsset)
                    parameters.Add("charmCurve", curveAsset);
                else
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Charm Curve is not an asset: the charm keeps its own curve.");
            }

            if (DA.GetData(1, ref width) && Params.Input[1].SourceCount > 0)
                parameters.Add("width", width);

            if (DA.GetData(2, ref height) && Params.Input[2].SourceCount > 0)
                parameters.Add("height", height);

            if (DA.GetData(3, ref thickness) && Params.Input[3].SourceCount > 0)
                parameters.Add("thickness", thickness);

            if (DA.GetData(4, ref topThickness) && Params.Input[4].SourceCount > 0)
                parameters.Add("topThickness", topThickness);

            if (DA.GetData(5, ref bottomThickness) && Params.Input[5].SourceCount > 0)
                parameters.Add("bottomThickness", bottomThickness);

            // The finishing type is passed on as any text. No check against values such as
            // POLISHED happens here.
            if (DA.GetData(6, ref finishingType) && Params.Input[6].SourceCount > 0)
                parameters.Add("finishingType", finishingType);

            // When nothing is wired, the dictionary is still output, empty, and leaves the charm
            // unchanged.
            DA.SetData(0, new GH_ParamsDictionary(parameters));
        }

        protected override System.Drawing.Bitmap Icon => Resources.CHARM_PARAMETERS;
        public override Guid ComponentGuid => new Guid("A9E7F4D3-6D41-4C55-8A17-33E921B7F111");
        public override GH_Exposure Exposure => GH_Exposure.obscure;
    }
}
