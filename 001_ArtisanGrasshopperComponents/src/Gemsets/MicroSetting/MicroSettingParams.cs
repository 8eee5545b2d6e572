/*
 * Builds the parameter dictionaries for the cutter and row prong inputs of the MicroSetting
 * component. Each SolveInstance reads its optional inputs and writes a key only for an input that
 * has a wired source, then outputs the dictionary wrapped in a GH_ParamsDictionary. Unwired inputs
 * add no key, so ApplyCuttersDict and ApplyRowProngsDict leave those model values at the model's
 * own defaults rather than at the local starting values declared here.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using ArtisanGrasshopper.Objects;
using ArtisanGrasshopper.Utilities;

namespace ArtisanGrasshopper.Components.Gemsets.MicroSetting
{
    /// <summary>
    /// Each key this component writes must match a string that ApplyCuttersDict checks; a key that
    /// differs is dropped without a message.
    /// </summary>
    public class MicroSettingCuttersParamsComponent : GH_Component
    {
        public MicroSettingCuttersParamsComponent()
          : base("MicroSetting - Cutters", "MS Cutters",
              "Define cutter parameters for the MicroSetting component",
              "Diamonds", "Setting Cutters")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddBooleanParameter("Enabled", "On", "Enable cutters", GH_ParamAccess.item);
            // Each input is marked optional right after it is added, so pManager[i] refers to the
            // parameter just added; inserting an input shifts these indices and the GetData
            // indices in SolveInstance.
            pManager[0].Optional = true;
            // The text is passed on unparsed; MicroSettingComponent turns it into
            // MicroSettingCutterShape case-insensitively, and an unknown name makes Enum.Parse
            // throw an ArgumentException there.
            pManager.AddTextParameter("Shape", "Shape", "Cutter shape: U_SHAPE, V_SHAPE, SQUARE_SHAPE, TRAPEZOIDAL_SHAPE, FRENCH_SETTING_SHAPE", GH_ParamAccess.item);
            pManager[1].Optional = true;
            pManager.AddNumberParameter("Start Width", "SW", "Start width", GH_ParamAccess.item);
            pManager[2].Optional = true;
            pManager.AddNumberParameter("Start Height", "SH", "Start height", GH_ParamAccess.item);
            pManager[3].Optional = true;
            pManager.AddNumberParameter("End Width", "EW", "End width", GH_ParamAccess.item);
            pManager[4].Optional = true;
            pManager.AddNumberParameter("End Height", "EH", "End height", GH_ParamAccess.item);
            pManager[5].Optional = true;
            pManager.AddNumberParameter("Length", "Len", "Cutter length", GH_ParamAccess.item);
            pManager[6].Optional = true;
            pManager.AddNumberParameter("Over Girdle", "OG", "Offset over girdle", GH_ParamAccess.item);
            pManager[7].Optional = true;
            pManager.AddNumberParameter("Over Girdle Middle", "OGM", "Offset over girdle at middle", GH_ParamAccess.item);
            pManager[8].Optional = true;
            pManager.AddNumberParameter("Shape Factor", "SF", "Shape factor", GH_ParamAccess.item);
            pManager[9].Optional = true;
            pManager.AddBooleanParameter("Keep", "Keep", "Keep cutter in output", GH_ParamAccess.item);
            pManager[10].Optional = true;
            pManager.AddBooleanParameter("Width By Percentage", "W%On", "Size the cutter width as a percentage of each gem's size instead of the start/end widths", GH_ParamAccess.item);
            pManager[11].Optional = true;
            pManager.AddNumberParameter("Width Percentage", "W%", "Cutter width as a percentage of each gem's size (used with Width By Percentage)", GH_ParamAccess.item);
            pManager[12].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Cutters Params", "Cutters", "Cutter parameters for MicroSetting component", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;

            // Keys are camelCase strings that match the ones ApplyCuttersDict reads.
            var dict = new Dictionary<string, object>();

            // These are only starting values for the locals; with nothing wired the dictionary
            // stays empty and the model keeps its own defaults, whatever values are written here.
            bool enable    = true;
            bool keep      = true;
            bool widthByPercentage = false;
            string shape   = "U_SHAPE";
            double startWidth      = 1.0;
            double startHeight     = 2.0;
            double endWidth        = 1.0;
            double endHeight       = 2.0;
            double length          = 5.0;
            double overGirdle      = 0.0;
            double overGirdleMiddle = 0.0;
            double shapeFactor     = 1.0;
            double widthPercentage = 50.0;

            // A key is written only when GetData succeeds and the input has a source, e.g. a wired
            // Length of 7 adds "length" = 7.0 while an unwired Length adds nothing. A value stored
            // in the input's persistent data without a wire has SourceCount 0 and is ignored.
            if (DA.GetData(0, ref enable)           && Params.Input[0].SourceCount > 0) dict["enable"]              = enable;
            if (DA.GetData(1, ref shape)             && Params.Input[1].SourceCount > 0) dict["shape"]               = shape;
            if (DA.GetData(2, ref startWidth)        && Params.Input[2].SourceCount > 0) dict["startWidth"]          = startWidth;
            if (DA.GetData(3, ref startHeight)       && Params.Input[3].SourceCount > 0) dict["startHeight"]         = startHeight;
            if (DA.GetData(4, ref endWidth)          && Params.Input[4].SourceCount > 0) dict["endWidth"]            = endWidth;
            if (DA.GetData(5, ref endHeight)         && Params.Input[5].SourceCount > 0) dict["endHeight"]           = endHeight;
            if (DA.GetData(6, ref length)            && Params.Input[6].SourceCount > 0) dict["length"]              = length;
            if (DA.GetData(7, ref overGirdle)        && Params.Input[7].SourceCount > 0) dict["overGirdle"]          = overGirdle;
            if (DA.GetData(8, ref overGirdleMiddle)  && Params.Input[8].SourceCount > 0) dict["overGirdleMiddle"]    = overGirdleMiddle;
            if (DA.GetData(9, ref shapeFactor)       && Params.Input[9].SourceCount > 0) dict["shapeFactor"]         = shapeFactor;
            if (DA.GetData(10, ref keep)             && Params.Input[10].SourceCount > 0) dict["keep"]               = keep;
            if (DA.GetData(11, ref widthByPercentage) && Params.Input[11].SourceCount > 0) dict["widthByPercentage"] = widthByPercentage;
            if (DA.GetData(12, ref widthPercentage)   && Params.Input[12].SourceCount > 0) dict["widthPercentage"]   = widthPercentage;

            // The wrapper lets the dictionary pass through a generic parameter; an empty
            // dictionary means the MicroSetting component changes nothing for cutters.
            DA.SetData(0, new GH_ParamsDictionary(dict));
        }

        public override GH_Exposure Exposure => GH_Exposure.obscure;
        protected override System.Drawing.Bitmap Icon => Properties.Resources.MICROSETTING_PARAM;
        public override Guid ComponentGuid => new Guid("E5F6A7B8-C9D0-4E1F-2A3B-4C5D6E7F8A9B");
    }

    /// <summary>
    /// The keys written here match the strings ApplyRowProngsDict checks, so a renamed key would be
    /// ignored there.
    /// </summary>
    public class MicroSettingRowProngsParamsComponent : GH_Component
    {
        public MicroSettingRowProngsParamsComponent()
          : base("MicroSetting - Row Prongs", "MS RowProngs",
              "Define row prong parameters for the MicroSetting component",
              "Diamonds", "Setting Cutters")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddBooleanParameter("Enabled", "On", "Enable row prongs", GH_ParamAccess.item);
            pManager[0].Optional = true;
            pManager.AddNumberParameter("Diameter", "Dia", "Prong diameter", GH_ParamAccess.item);
            pManager[1].Optional = true;
            pManager.AddNumberParameter("Height Over Girdle", "HOver", "Height over girdle", GH_ParamAccess.item);
            pManager[2].Optional = true;
            pManager.AddNumberParameter("Height Under Girdle", "HUnder", "Height under girdle", GH_ParamAccess.item);
            pManager[3].Optional = true;
            pManager.AddNumberParameter("X Center Prongs", "PosX", "X offset of prong center from gem", GH_ParamAccess.item);
            pManager[4].Optional = true;
            pManager.AddNumberParameter("Y Center Prongs", "PosY", "Y offset of prong center from gem", GH_ParamAccess.item);
            pManager[5].Optional = true;
            pManager.AddBooleanParameter("Allow Collisions", "Collide", "Allow prong collisions", GH_ParamAccess.item);
            pManager[6].Optional = true;
            pManager.AddBooleanParameter("Close", "Close", "Close the prong row (loop)", GH_ParamAccess.item);
            pManager[7].Optional = true;
            pManager.AddBooleanParameter("Smart Adapt", "Smart", "Adapt prong size to gem size variation", GH_ParamAccess.item);
            pManager[8].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Row Prongs Params", "RowProngs", "Row prong parameters for MicroSetting component", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;

            var dict = new Dictionary<string, object>();

            // Enable starts false here, while the cutter component starts it true; neither value
            // reaches the dictionary unless its input is wired.
            bool enable           = false;
            bool allowCollisions  = false;
            bool close            = false;
            bool smartAdapt       = false;
            double diameter       = 0.6;
            double heightOverGirdle  = 0.6;
            double heightUnderGirdle = 1.0;
            double xCenterProngs  = 0.0;
            double yCenterProngs  = 0.0;

            // Follows the same wired-only rule as the cutter component, e.g. wiring only Diameter
            // to 0.8 gives a dictionary with the single key "diameter".
            if (DA.GetData(0, ref enable)           && Params.Input[0].SourceCount > 0) dict["enable"]            = enable;
            if (DA.GetData(1, ref diameter)         && Params.Input[1].SourceCount > 0) dict["diameter"]          = diameter;
            if (DA.GetData(2, ref heightOverGirdle) && Params.Input[2].SourceCount > 0) dict["heightOverGirdle"]  = heightOverGirdle;
            if (DA.GetData(3, ref heightUnderGirdle) && Params.Input[3].SourceCount > 0) dict["heightUnderGirdle"] = heightUnderGirdle;
            if (DA.GetData(4, ref xCenterProngs)    && Params.Input[4].SourceCount > 0) dict["xCenterProngs"]     = xCenterProngs;
            if (DA.GetData(5, ref yCenterProngs)    && Params.Input[5].SourceCount > 0) dict["yCenterProngs"]     = yCenterProngs;
            if (DA.GetData(6, ref allowCollisions)  && Params.Input[6].SourceCount > 0) dict["allowCollisions"]   = allowCollisions;
            if (DA.GetData(7, ref close)            && Params.Input[7].SourceCount > 0) dict["close"]             = close;
            if (DA.GetData(8, ref smartAdapt)       && Params.Input[8].SourceCount > 0) dict["smartAdapt"]        = smartAdapt;

            // The output is an item; an empty dictionary leaves all row prong settings at the
            // model defaults.
            DA.SetData(0, new GH_ParamsDictionary(dict));
        }

        public override GH_Exposure Exposure => GH_Exposure.obscure;
        protected override System.Drawing.Bitmap Icon => Properties.Resources.MICROSETTING_PARAM;
        /// <summary>
        /// This Guid identifies the component in saved definitions and must stay distinct from the
        /// other components' Guids.
        /// </summary>
        public override Guid ComponentGuid => new Guid("B8C9D0E1-F2A3-4B4C-5D6E-7F8A9B0C1D2E");
    }
}
