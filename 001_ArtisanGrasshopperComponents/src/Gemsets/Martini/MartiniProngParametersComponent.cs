/*
 * Collects the martini prong settings into a string-keyed dictionary, for the Prongs input of the
 * martini component. Only inputs that are wired and yield a value produce a key. An empty
 * dictionary therefore changes nothing downstream, and each present key replaces just that one
 * prong value. The key names are the ones the martini component looks up one by one.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using ShapesKernel.Models;
using ArtisanGrasshopper.Objects;

namespace ArtisanGrasshopper.Components.Gemsets.Martini
{
    public class MartiniProngParametersComponent : GH_Component
    {
        public MartiniProngParametersComponent() : base(
            "Martini - Prong Parameters",
            "Martini Prongs",
            "Define the prong parameters for a martini",
            "Diamonds", "Gemsets")
        { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // The order of these inputs fixes the indices 0 to 17 used in SolveInstance. Inserting
            // or reordering an input means renumbering every GetData and Params.Input index there.
            pManager.AddNumberParameter("Diameter Top", "Diameter Top", "Diameter at the top", GH_ParamAccess.item);
            pManager.AddNumberParameter("Diameter Bottom", "Diameter Bottom", "Diameter at the bottom", GH_ParamAccess.item);
            pManager.AddNumberParameter("Height", "Height", "Height of prongs", GH_ParamAccess.item);
            pManager.AddNumberParameter("Height Over Girdle", "Height Over Girdle", "Height over girdle", GH_ParamAccess.item);
            pManager.AddNumberParameter("Gem Inside", "Gem Inside", "Gem inside amount", GH_ParamAccess.item);
            pManager.AddNumberParameter("Girdle Depth", "Girdle Depth", "Girdle depth (claw-mode knee only)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Girdle Inside", "Girdle Inside", "Girdle inside amount", GH_ParamAccess.item);
            pManager.AddNumberParameter("Girdle Z", "Girdle Z", "Height of the prong bow (vertical position of the middle control point); 0 = midpoint", GH_ParamAccess.item);
            pManager.AddNumberParameter("Angle", "Angle", "Angle", GH_ParamAccess.item);
            pManager.AddNumberParameter("Rotation", "Rotation", "Rotation", GH_ParamAccess.item);
            pManager.AddNumberParameter("Extension For Manufacturing", "Extension For Manufacturing", "Extension for manufacturing", GH_ParamAccess.item);
            pManager.AddTextParameter("Mode", "Mode", "Prong mode: DEFAULT (circle), CUSTOM (profile asset) or CLAW", GH_ParamAccess.item);
            pManager.AddNumberParameter("Claw Cap Distance", "Claw Cap Distance", "Claw cap distance", GH_ParamAccess.item);
            pManager.AddNumberParameter("Claw Cap Height", "Claw Cap Height", "Claw cap height", GH_ParamAccess.item);
            pManager.AddNumberParameter("Claw Tip Width", "Claw Tip Width", "Claw tip width", GH_ParamAccess.item);
            pManager.AddNumberParameter("Claw Tip Smoothness", "Claw Tip Smoothness", "Claw tip smoothness", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Face Tangent", "Face Tangent", "Face tangent?", GH_ParamAccess.item);
            pManager.AddNumberParameter("Birth Separation", "Birth Separation", "Birth separation", GH_ParamAccess.item);

            // Todos los parámetros son opcionales
            for (int i = 0; i < pManager.ParamCount; i++)
                pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Prong Parameters", "Prongs", "Prong parameters for a martini", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;

            var paramsDict = new Dictionary<string, object>();

            // These zeros only initialize the locals. A key is written only from a value actually
            // read, so a zero never appears for an input that has no wire.
            double diameterTop = 0, diameterBottom = 0, height = 0, heightOverGirdle = 0;
            double gemInside = 0, girdleDepth = 0, girdleInside = 0, girdleZ = 0, angle = 0, rotation = 0;
            double extManufacturing = 0, clawCapDistance = 0, clawCapHeight = 0, clawTipWidth = 0, clawTipSmoothness = 0;
            double birthSeparation = 0;
            bool faceTangent = false;
            string mode = null;

            // Both tests must pass. GetData must yield a value, and the input must have at least
            // one wire, since SourceCount counts wired sources. A value typed into an unwired
            // input is therefore left out. The key string must match the one the martini component
            // reads, here diameterTop.
            if (DA.GetData(0, ref diameterTop) && Params.Input[0].SourceCount > 0) paramsDict["diameterTop"] = diameterTop;
            if (DA.GetData(1, ref diameterBottom) && Params.Input[1].SourceCount > 0) paramsDict["diameterBottom"] = diameterBottom;
            if (DA.GetData(2, ref height) && Params.Input[2].SourceCount > 0) paramsDict["height"] = height;
            if (DA.GetData(3, ref heightOverGirdle) && Params.Input[3].SourceCount > 0) paramsDict["heightOverGirdle"] = heightOverGirdle;
            if (DA.GetData(4, ref gemInside) && Params.Input[4].SourceCount > 0) paramsDict["gemInside"] = gemInside;
            if (DA.GetData(5, ref girdleDepth) && Params.Input[5].SourceCount > 0) paramsDict["girdleDepth"] = girdleDepth;
            if (DA.GetData(6, ref girdleInside) && Params.Input[6].SourceCount > 0) paramsDict["girdleInside"] = girdleInside;
            if (DA.GetData(7, ref girdleZ) && Params.Input[7].SourceCount > 0) paramsDict["girdleZ"] = girdleZ;
            if (DA.GetData(8, ref angle) && Params.Input[8].SourceCount > 0) paramsDict["angle"] = angle;
            if (DA.GetData(9, ref rotation) && Params.Input[9].SourceCount > 0) paramsDict["rotation"] = rotation;
            if (DA.GetData(10, ref extManufacturing) && Params.Input[10].SourceCount > 0) paramsDict["extensionForManufacturing"] = extManufacturing;
            // The mode goes out as raw text. The martini component trims it and matches it
            // ignoring case, and ignores text that names no mode.
            if (DA.GetData(11, ref mode) && Params.Input[11].SourceCount > 0) paramsDict["mode"] = mode;
            if (DA.GetData(12, ref clawCapDistance) && Params.Input[12].SourceCount > 0) paramsDict["clawCapDistance"] = clawCapDistance;
            if (DA.GetData(13, ref clawCapHeight) && Params.Input[13].SourceCount > 0) paramsDict["clawCapHeight"] = clawCapHeight;
            if (DA.GetData(14, ref clawTipWidth) && Params.Input[14].SourceCount > 0) paramsDict["clawTipWidth"] = clawTipWidth;
            if (DA.GetData(15, ref clawTipSmoothness) && Params.Input[15].SourceCount > 0) paramsDict["clawTipSmoothness"] = clawTipSmoothness;
            // A wired false is written as false, which downstream turns face tangency off rather
            // than leaving it as it was.
            if (DA.GetData(16, ref faceTangent) && Params.Input[16].SourceCount > 0) paramsDict["faceTangent"] = faceTangent;
            if (DA.GetData(17, ref birthSeparation) && Params.Input[17].SourceCount > 0) paramsDict["birthSeparation"] = birthSeparation;

            // The dictionary is wrapped as a single item, so a downstream generic input can
            // receive it as a whole.
            DA.SetData(0, new GH_ParamsDictionary(paramsDict));
        }

        public override GH_Exposure Exposure => GH_Exposure.obscure;

        protected override System.Drawing.Bitmap Icon => Properties.Resources.GEMSETTING_MARTINI;

        /// <summary>
        /// This GUID identifies the component in saved files and must stay fixed.
        /// </summary>
        public override Guid ComponentGuid => new Guid("a1b2c3d4-0001-4a01-9e01-100000000001");
    }
}
