/*
 * Packs up to five shank numbers into a dictionary for the Class Ring component's Shank input. The
 * keys topSurfaceHeight, angle, bottomHeight, bottomWidth and sideWidth are exactly the ones that
 * component looks up. A key is added only when its input is wired, so a wired zero is kept while
 * an unwired input leaves the ring's JSON or default value in place.
 */
namespace ArtisanGrasshopper.Components.Shanks.ClassRing
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using Grasshopper.Kernel;

    using ArtisanGrasshopper.Objects;
    using ArtisanGrasshopper.Components.Readers.Primary;


    public class ClassRingShankParametersComponent : GH_Component
    {
        public ClassRingShankParametersComponent()
            : base("Class Ring - Shank Params", "Class Ring - Shank Params", "Shank parameters for Class Ring", "Shanks", "Shanks")
        {
        }

        /// <summary>
        /// The input order fixes the indices that SolveInstance reads by number, so both must
        /// change together.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Top Surface Height", "Top Surface Height", "Height of the top surface over the finger hole", GH_ParamAccess.item);
            pManager[0].Optional = true;

            pManager.AddNumberParameter("Angle", "Angle", "Shank angle", GH_ParamAccess.item);
            pManager[1].Optional = true;

            pManager.AddNumberParameter("Bottom Height", "Bottom Height", "Shank thickness under the finger hole", GH_ParamAccess.item);
            pManager[2].Optional = true;

            pManager.AddNumberParameter("Bottom Width", "Bottom Width", "Shank width at the bottom", GH_ParamAccess.item);
            pManager[3].Optional = true;

            pManager.AddNumberParameter("Side Width", "Side Width", "Shank width at the sides of the finger hole", GH_ParamAccess.item);
            pManager[4].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Shank Params", "Shank Params", "Dictionary of shank parameters", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;

            Dictionary<string, object> shankDict = new Dictionary<string, object>();
            double val = 0;

            // SourceCount > 0 counts only wired inputs; GetData alone can also succeed on a value
            // set inside the component. For example, Top Surface Height wired to 2 gives
            // {"topSurfaceHeight": 2}.
            if (DA.GetData(0, ref val) && this.Params.Input[0].SourceCount > 0) shankDict["topSurfaceHeight"] = val;

            // val is cleared before each read so no number from the previous input carries over.
            val = 0;
            if (DA.GetData(1, ref val) && this.Params.Input[1].SourceCount > 0) shankDict["angle"] = val;

            val = 0;
            if (DA.GetData(2, ref val) && this.Params.Input[2].SourceCount > 0) shankDict["bottomHeight"] = val;

            val = 0;
            if (DA.GetData(3, ref val) && this.Params.Input[3].SourceCount > 0) shankDict["bottomWidth"] = val;

            val = 0;
            if (DA.GetData(4, ref val) && this.Params.Input[4].SourceCount > 0) shankDict["sideWidth"] = val;

            // With nothing wired the dictionary is empty, and the ring then changes no shank
            // value.
            DA.SetData(0, new GH_ParamsDictionary(shankDict));
        }
        /// <summary>
        /// Reading a saved component is handed to ReaderIO, with base.Read as the default reader.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader) => ReaderIO.Read(this, reader, base.Read);

        public override GH_Exposure Exposure => GH_Exposure.obscure;

        protected override Bitmap Icon => Properties.Resources.SHANK_CLASSRING;

        /// <summary>
        /// This GUID identifies the component in saved definitions, so it must not change.
        /// </summary>
        public override Guid ComponentGuid => new Guid("B85C2E4F-7A19-4C6D-B3E8-1F9D5A72C480");
    }
}
