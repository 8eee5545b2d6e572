/*
 * Collects MicroSetting channel settings into a keyed dictionary and sends it out as one generic
 * item for a MicroSetting component to use. All twenty-three inputs are optional. SolveInstance
 * reads each one by index and writes its key only when that input is wired and yields a value, so
 * the output holds just the settings the user connected. The indices used in SolveInstance must
 * follow the order in which RegisterInputParams adds the inputs.
 */
using System;
using System.Collections.Generic;
using ArtisanGrasshopper.Objects;
using Grasshopper.Kernel;

namespace ArtisanGrasshopper.Components.Gemsets.MicroSetting
{
    public class MicroSettingChannelParamsComponent : GH_Component
    {
        public MicroSettingChannelParamsComponent()
            : base("MicroSetting - Channel", "MS Channel", "Define channel parameters for the MicroSetting component",
                   "Diamonds", "Setting Cutters")
        {
        }

        /// <summary>
        /// Each input is marked optional right after it is added, through pManager[i], so i must
        /// equal the number of inputs added before it. Inserting an input here shifts every later
        /// index, both in these calls and in SolveInstance.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddBooleanParameter("Enabled", "On", "Enable channel", GH_ParamAccess.item);
            pManager[0].Optional = true;

            pManager.AddTextParameter("Shape", "Shape", "Channel shape: UShape, VShape, SquareShape, TrapezoidalShape, ChannelShape", GH_ParamAccess.item);
            pManager[1].Optional = true;
            pManager.AddNumberParameter("Start Width", "SW", "Start width", GH_ParamAccess.item);
            pManager[2].Optional = true;
            pManager.AddNumberParameter("Start Height", "SH", "Start height", GH_ParamAccess.item);
            pManager[3].Optional = true;
            pManager.AddNumberParameter("End Width", "EW", "End width", GH_ParamAccess.item);
            pManager[4].Optional = true;
            pManager.AddNumberParameter("End Height", "EH", "End height", GH_ParamAccess.item);
            pManager[5].Optional = true;
            pManager.AddNumberParameter("Start Over Girdle", "SOG", "Start over girdle offset", GH_ParamAccess.item);
            pManager[6].Optional = true;
            pManager.AddNumberParameter("End Over Girdle", "EOG", "End over girdle offset", GH_ParamAccess.item);
            pManager[7].Optional = true;
            pManager.AddNumberParameter("Start Extension", "SExt", "Start extension length", GH_ParamAccess.item);
            pManager[8].Optional = true;
            pManager.AddNumberParameter("End Extension", "EExt", "End extension length", GH_ParamAccess.item);
            pManager[9].Optional = true;
            pManager.AddNumberParameter("Start Bend", "SBend", "Start bend amount", GH_ParamAccess.item);
            pManager[10].Optional = true;
            pManager.AddNumberParameter("End Bend", "EBend", "End bend amount", GH_ParamAccess.item);
            pManager[11].Optional = true;
            pManager.AddNumberParameter("Shape Factor", "SF", "Shape factor", GH_ParamAccess.item);
            pManager[12].Optional = true;
            pManager.AddBooleanParameter("Close", "Close", "Close the channel", GH_ParamAccess.item);
            pManager[13].Optional = true;
            pManager.AddBooleanParameter("Precise", "Precise", "Use precise mode (one profile per gem)", GH_ParamAccess.item);
            pManager[14].Optional = true;
            pManager.AddBooleanParameter("Flat Ends", "FlatEnds", "Use flat end caps", GH_ParamAccess.item);
            pManager[15].Optional = true;
            pManager.AddBooleanParameter("Flip Start", "FlipS", "Flip start profile", GH_ParamAccess.item);
            pManager[16].Optional = true;
            pManager.AddBooleanParameter("Flip End", "FlipE", "Flip end profile", GH_ParamAccess.item);
            pManager[17].Optional = true;
            pManager.AddBooleanParameter("Flip Cap Start", "FlipCS", "Flip start cap", GH_ParamAccess.item);
            pManager[18].Optional = true;
            pManager.AddBooleanParameter("Flip Cap End", "FlipCE", "Flip end cap", GH_ParamAccess.item);
            pManager[19].Optional = true;
            pManager.AddBooleanParameter("Keep", "Keep", "Keep channel in output", GH_ParamAccess.item);
            pManager[20].Optional = true;
            pManager.AddBooleanParameter("Width By Percentage", "W%On", "One profile per gem, as wide as a percentage of that gem's size, instead of the start/end widths (follows graduated stones)", GH_ParamAccess.item);
            pManager[21].Optional = true;
            pManager.AddNumberParameter("Width Percentage", "W%", "Channel width as a percentage of each gem's size (used with Width By Percentage)", GH_ParamAccess.item);
            pManager[22].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Channel Params", "Channel", "Channel parameters for MicroSetting component", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // When the license check returns false, the method returns before SetData, so the
            // output stays empty for this solve.
            if (!ArtisanLicense.Require(this))
                return;

            // The key strings below are all that tie a value to its meaning in the output, so they
            // must stay exact. The dictionary is empty when no input is wired.
            Dictionary<string, object> data = new Dictionary<string, object>();


            // These locals are the typed targets for GetData. A key is written only after GetData
            // has replaced the local with the input's value, so the initial values shown here
            // never appear in the dictionary.
            bool enable = false;
            bool close = false; bool precise = false; bool flatEnds = false; bool flipStart = false; bool flipEnd = false; bool flipCapStart = false; bool flipCapEnd = false; bool keep = true; bool widthByPercentage = false;
            string shape = "UShape";
            double startWidth = 2; double startHeight = 3; double endWidth = 2; double endHeight = 3; double startOverGirdle = 0; double endOverGirdle = 0; double startExtension = 0; double endExtension = 0; double startBend = 0; double endBend = 0; double shapeFactor = 1; double widthPercentage = 100;
            // Both tests are needed. GetData fails when an optional input has no data. SourceCount
            // > 0 drops values stored on the parameter itself rather than arriving by wire: a
            // Start Width typed into the parameter with nothing connected adds no "startWidth"
            // key.
            if (DA.GetData(0, ref enable) && Params.Input[0].SourceCount > 0) data["enable"] = enable;
            // The shape text passes through as typed and is not checked against the five names in
            // the input description, so any string becomes the "shape" value.
            if (DA.GetData(1, ref shape) && Params.Input[1].SourceCount > 0) data["shape"] = shape;
            if (DA.GetData(2, ref startWidth) && Params.Input[2].SourceCount > 0) data["startWidth"] = startWidth;
            if (DA.GetData(3, ref startHeight) && Params.Input[3].SourceCount > 0) data["startHeight"] = startHeight;
            if (DA.GetData(4, ref endWidth) && Params.Input[4].SourceCount > 0) data["endWidth"] = endWidth;
            if (DA.GetData(5, ref endHeight) && Params.Input[5].SourceCount > 0) data["endHeight"] = endHeight;
            if (DA.GetData(6, ref startOverGirdle) && Params.Input[6].SourceCount > 0) data["startOverGirdle"] = startOverGirdle;
            if (DA.GetData(7, ref endOverGirdle) && Params.Input[7].SourceCount > 0) data["endOverGirdle"] = endOverGirdle;
            if (DA.GetData(8, ref startExtension) && Params.Input[8].SourceCount > 0) data["startExtension"] = startExtension;
            if (DA.GetData(9, ref endExtension) && Params.Input[9].SourceCount > 0) data["endExtension"] = endExtension;
            if (DA.GetData(10, ref startBend) && Params.Input[10].SourceCount > 0) data["startBend"] = startBend;
            if (DA.GetData(11, ref endBend) && Params.Input[11].SourceCount > 0) data["endBend"] = endBend;
            if (DA.GetData(12, ref shapeFactor) && Params.Input[12].SourceCount > 0) data["shapeFactor"] = shapeFactor;
            if (DA.GetData(13, ref close) && Params.Input[13].SourceCount > 0) data["close"] = close;
            if (DA.GetData(14, ref precise) && Params.Input[14].SourceCount > 0) data["precise"] = precise;
            if (DA.GetData(15, ref flatEnds) && Params.Input[15].SourceCount > 0) data["flatEnds"] = flatEnds;
            if (DA.GetData(16, ref flipStart) && Params.Input[16].SourceCount > 0) data["flipStart"] = flipStart;
            if (DA.GetData(17, ref flipEnd) && Params.Input[17].SourceCount > 0) data["flipEnd"] = flipEnd;
            if (DA.GetData(18, ref flipCapStart) && Params.Input[18].SourceCount > 0) data["flipCapStart"] = flipCapStart;
            if (DA.GetData(19, ref flipCapEnd) && Params.Input[19].SourceCount > 0) data["flipCapEnd"] = flipCapEnd;
            if (DA.GetData(20, ref keep) && Params.Input[20].SourceCount > 0) data["keep"] = keep;
            // Width By Percentage and Width Percentage are stored as two independent keys. Nothing
            // here requires one to be wired when the other is.
            if (DA.GetData(21, ref widthByPercentage) && Params.Input[21].SourceCount > 0) data["widthByPercentage"] = widthByPercentage;
            if (DA.GetData(22, ref widthPercentage) && Params.Input[22].SourceCount > 0) data["widthPercentage"] = widthPercentage;

            // The whole dictionary goes out as a single item on the component's one output.
            DA.SetData(0, new GH_ParamsDictionary(data));
        }

        /// <summary>
        /// Obscure exposure keeps the component out of the ribbon's main sections.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.obscure;
        protected override System.Drawing.Bitmap Icon => Properties.Resources.MICROSETTING_PARAM;
        /// <summary>
        /// Grasshopper identifies the component in saved definitions by this GUID, so it must not
        /// change.
        /// </summary>
        public override Guid ComponentGuid => new Guid("A7B8C9D0-E1F2-4A3B-4C5D-6E7F8A9B0C1D");
    }
}
