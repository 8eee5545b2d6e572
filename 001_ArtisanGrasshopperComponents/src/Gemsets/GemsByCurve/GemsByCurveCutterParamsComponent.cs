/*
 * Collects the optional cutter settings into a named-value dictionary and outputs it wrapped in a
 * GH_ParamsDictionary, for the Cutters input of the Gems on Curve component. Only inputs that have
 * a source and return data add a key, so unconnected inputs leave the receiving kernel's values
 * alone. The key names must match the strings ApplyCutterDict looks up, which are case-sensitive.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ArtisanGrasshopper.Objects;
using Grasshopper.Kernel;
using ShapesKernel.Models;

namespace ArtisanGrasshopper.Components.Gemsets.GemsByCurve
{
    public class GemsByCurveCutterParamsComponent : GH_Component
    {
        public GemsByCurveCutterParamsComponent()
            : base("Gems on Curve - Cutter Params", "GemOnCrv Cutter", 
                "Define cutter parameters for the Gems on Curve component", "Diamonds", 
                "Gems on Curves")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // All eleven inputs are optional; the index given to each Optional call is the
            // position of the parameter just added.
            pManager.AddBooleanParameter("Enabled", "On", 
                "Enable cutters", GH_ParamAccess.item);
            pManager[0].Optional = true;
            
            pManager.AddNumberParameter("Height Top", "HTop", 
                "Height of the top section (%)", GH_ParamAccess.item);
            pManager[1].Optional = true;
            
            pManager.AddNumberParameter("Size Top", "STop", 
                "Size of the top section (%)", GH_ParamAccess.item);
            pManager[2].Optional = true;
            
            pManager.AddNumberParameter("Height Crown", "HCrown", 
                "Height of the crown (%)", GH_ParamAccess.item);
            pManager[3].Optional = true;
            
            pManager.AddNumberParameter("Gem Inside", "GemIn", 
                "Gem inside offset", GH_ParamAccess.item);
            pManager[4].Optional = true;
            
            pManager.AddNumberParameter("Height Girdle", "HGirdle", 
                "Height of the girdle (%)", GH_ParamAccess.item);
            pManager[5].Optional = true;
            
            pManager.AddNumberParameter("Size Drill", "SDrill", 
                "Size of the drill (%)", GH_ParamAccess.item);
            pManager[6].Optional = true;
            
            pManager.AddNumberParameter("Height Pavilion", "HPav", 
                "Height of the pavilion (%)", GH_ParamAccess.item);
            pManager[7].Optional = true;
            
            pManager.AddNumberParameter("Size Bottom", "SBot", 
                "Size of the bottom (%)", GH_ParamAccess.item);
            pManager[8].Optional = true;
            
            pManager.AddNumberParameter("Height Drill", "HDrill", 
                "Height of the drill (%)", GH_ParamAccess.item);
            pManager[9].Optional = true;
            
            pManager.AddIntegerParameter("Drill Type", "DrillType", 
                "Drill type (0 or 1)", GH_ParamAccess.item);
            pManager[10].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Cutter Params", "Cutters", 
                "Cutter parameters for Gems on Curve component", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;

            // Starts empty, so with nothing connected the output is an empty dictionary that
            // changes no cutter setting.
            var cutterDict = new Dictionary<string, object>();
            
            // These starting values are overwritten by GetData whenever a key is written, so they
            // never appear in the output themselves.
            bool enabled = false;
            double heightTop = 100.0;
            double sizeTop = 40.0;
            double heightCrown = 34.0;
            double gemInside = 0.0;
            double heightGirdle = 3.0;
            double sizeDrill = 40.0;
            double heightPavilion = 71.0;
            double sizeBottom = 40.0;
            double heightDrill = 200.0;
            int drillType = 0;

            // A key is added only when GetData succeeds and the input has at least one source; the
            // same test guards every input below.
            if (DA.GetData(0, ref enabled) && Params.Input[0].SourceCount > 0)
                cutterDict["enabled"] = enabled;
            if (DA.GetData(1, ref heightTop) && Params.Input[1].SourceCount > 0)
                cutterDict["heightTop"] = heightTop;
            if (DA.GetData(2, ref sizeTop) && Params.Input[2].SourceCount > 0)
                cutterDict["sizeTop"] = sizeTop;
            if (DA.GetData(3, ref heightCrown) && Params.Input[3].SourceCount > 0)
                cutterDict["heightCrown"] = heightCrown;
            if (DA.GetData(4, ref gemInside) && Params.Input[4].SourceCount > 0)
                cutterDict["gemInside"] = gemInside;
            if (DA.GetData(5, ref heightGirdle) && Params.Input[5].SourceCount > 0)
                cutterDict["heightGirdle"] = heightGirdle;
            if (DA.GetData(6, ref sizeDrill) && Params.Input[6].SourceCount > 0)
                cutterDict["sizeDrill"] = sizeDrill;
            if (DA.GetData(7, ref heightPavilion) && Params.Input[7].SourceCount > 0)
                cutterDict["heightPavilion"] = heightPavilion;
            if (DA.GetData(8, ref sizeBottom) && Params.Input[8].SourceCount > 0)
                cutterDict["sizeBottom"] = sizeBottom;
            if (DA.GetData(9, ref heightDrill) && Params.Input[9].SourceCount > 0)
                cutterDict["heightDrill"] = heightDrill;
            // Drill type is read as an integer and stored as an int; the description gives 0 or 1,
            // and no other range check is made here.
            if (DA.GetData(10, ref drillType) && Params.Input[10].SourceCount > 0)
                cutterDict["drillType"] = drillType;

            // The main component casts the wrapped value back to Dictionary<string, object> before
            // applying it.
            var wrapper = new GH_ParamsDictionary(cutterDict);
            DA.SetData(0, wrapper);
        }

        /// <summary>
        /// Obscure exposure places this helper in a less prominent section of the toolbar panel.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.obscure;

        protected override System.Drawing.Bitmap Icon => Properties.Resources.GEMS_CURVES_BY_GEM_PARAM;

        /// <summary>
        /// Grasshopper identifies saved instances of this component by this id, so it must not
        /// change.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("C3D4E5F6-A7B8-4C9D-0E1F-2A3B4C5D6E7F"); }
        }
    }
}
