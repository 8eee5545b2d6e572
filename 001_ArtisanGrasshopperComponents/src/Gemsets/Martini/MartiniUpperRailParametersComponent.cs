/*
 * Collects optional Martini upper rail settings into one GH_ParamsDictionary output. SolveInstance
 * checks the license, then reads each of the ten inputs. A value is stored under its camelCase key
 * only when GetData succeeds and the input has a wired source, so the dictionary lists just the
 * inputs actually wired.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ArtisanGrasshopper.Objects;

namespace ArtisanGrasshopper.Components.Gemsets.Martini
{
    public class MartiniUpperRailParametersComponent : GH_Component
    {
        /// <summary>
        /// Places the component on the "Diamonds" tab in the "Gemsets" panel.
        /// </summary>
        public MartiniUpperRailParametersComponent()
          : base("Martini - Upper Rail Parameters", "Martini Upper Rail",
            "Define the upper rail parameters for a martini", "Diamonds", "Gemsets")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddBooleanParameter("Enable", "Enable", "Enable upper rail", GH_ParamAccess.item);
            pManager.AddNumberParameter("Height", "Height", "Height of the upper rail", GH_ParamAccess.item);
            pManager.AddNumberParameter("Width", "Width", "Width of the upper rail", GH_ParamAccess.item);
            pManager.AddNumberParameter("Height Under Girdle", "Height Under Girdle", "Height under girdle", GH_ParamAccess.item);
            // Only the percentage number is passed on; no conversion against a gem size happens in
            // this component.
            pManager.AddNumberParameter("Diameter Percentage", "Diameter Percentage", "Rail centerline as a percentage of the gem size (like Basket)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Rotation", "Rotation", "Rotation angle", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Chamfer", "Chamfer", "Chamfer enabled", GH_ParamAccess.item);
            pManager.AddNumberParameter("Chamfer Offset", "Chamfer Offset", "Chamfer offset", GH_ParamAccess.item);
            pManager.AddNumberParameter("External Y", "External Y", "External Y", GH_ParamAccess.item);
            pManager.AddNumberParameter("Offset Y", "Offset Y", "Offset Y", GH_ParamAccess.item);

            // All ten inputs are optional, so any subset can be wired without Grasshopper flagging
            // missing data.
            for (int i = 0; i < pManager.ParamCount; i++) pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Upper Rail Parameters", "Upper Rail", "Upper rail parameters for a martini", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;
            var dict = new Dictionary<string, object>();
            bool enable = true, chamfer = false;
            // GetData overwrites these starting values, such as height 0.8 and diameterPercentage
            // 80, when it succeeds. A value is stored only when wired, so a starting value never
            // reaches the dictionary unchanged.
            double height = 0.8, width = 0.8, heightUnderGirdle = 1.0, diameterPercentage = 80, rotation = 0, chamferOffset = 0, externalY = 0, offsetY = 0;

            // Requiring SourceCount above 0 drops values typed directly into an input. For
            // example, wiring only Height with 1.2 and Chamfer with true yields {"height": 1.2,
            // "chamfer": true}.
            if (DA.GetData(0, ref enable) && Params.Input[0].SourceCount > 0) dict["enable"] = enable;
            if (DA.GetData(1, ref height) && Params.Input[1].SourceCount > 0) dict["height"] = height;
            if (DA.GetData(2, ref width) && Params.Input[2].SourceCount > 0) dict["width"] = width;
            if (DA.GetData(3, ref heightUnderGirdle) && Params.Input[3].SourceCount > 0) dict["heightUnderGirdle"] = heightUnderGirdle;
            if (DA.GetData(4, ref diameterPercentage) && Params.Input[4].SourceCount > 0) dict["diameterPercentage"] = diameterPercentage;
            if (DA.GetData(5, ref rotation) && Params.Input[5].SourceCount > 0) dict["rotation"] = rotation;
            if (DA.GetData(6, ref chamfer) && Params.Input[6].SourceCount > 0) dict["chamfer"] = chamfer;
            if (DA.GetData(7, ref chamferOffset) && Params.Input[7].SourceCount > 0) dict["chamferOffset"] = chamferOffset;
            if (DA.GetData(8, ref externalY) && Params.Input[8].SourceCount > 0) dict["externalY"] = externalY;
            if (DA.GetData(9, ref offsetY) && Params.Input[9].SourceCount > 0) dict["offsetY"] = offsetY;

            // With nothing wired, this emits an empty GH_ParamsDictionary rather than no data.
            DA.SetData(0, new Objects.GH_ParamsDictionary(dict));
        }

        /// <summary>
        /// Obscure places the component in the panel's secondary tier.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.obscure;
        protected override System.Drawing.Bitmap Icon => ArtisanGrasshopper.Properties.Resources.GEMSETTING_MARTINI;
        /// <summary>
        /// Saved definitions find the component by this GUID, so it has to stay fixed.
        /// </summary>
        public override Guid ComponentGuid => new Guid("a1b2c3d4-0003-4a03-9e03-100000000003");
    }
}
