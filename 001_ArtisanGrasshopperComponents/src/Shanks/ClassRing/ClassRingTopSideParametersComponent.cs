/*
 * Packs up to five head and seat numbers into a dictionary for the Class Ring component's Top Side
 * input. The keys topHeight, topWidth, standHeight, depth and offset are exactly the ones that
 * component looks up. A key is added only for a wired input, so a wired zero is still written
 * while an unwired input keeps the ring's JSON or default value.
 */
namespace ArtisanGrasshopper.Components.Shanks.ClassRing
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using Grasshopper.Kernel;

    using ArtisanGrasshopper.Objects;
    using ArtisanGrasshopper.Components.Readers.Primary;


    public class ClassRingTopSideParametersComponent : GH_Component
    {
        public ClassRingTopSideParametersComponent()
            : base("Class Ring - Top Side Params", "Class Ring - Top Side Params", "Top side parameters for Class Ring", "Shanks", "Shanks")
        {
        }

        /// <summary>
        /// The input order fixes the indices SolveInstance reads by number, so both must change
        /// together.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Top Height", "Top Height", "Seat semi-axis along the finger axis", GH_ParamAccess.item);
            pManager[0].Optional = true;

            pManager.AddNumberParameter("Top Width", "Top Width", "Seat semi-axis across the finger axis", GH_ParamAccess.item);
            pManager[1].Optional = true;

            pManager.AddNumberParameter("Stand Height", "Stand Height", "Height of the stone stand over the finger hole", GH_ParamAccess.item);
            pManager[2].Optional = true;

            pManager.AddNumberParameter("Depth", "Depth", "Depth of the head side step", GH_ParamAccess.item);
            pManager[3].Optional = true;

            pManager.AddNumberParameter("Offset", "Offset", "Head base margin reduction (base outline is seat + 3 - Offset)", GH_ParamAccess.item);
            pManager[4].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Top Side Params", "Top Side Params", "Dictionary of top side parameters", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;

            Dictionary<string, object> topSideDict = new Dictionary<string, object>();
            double val = 0;

            // Only wired inputs count; for example, Top Height wired to 4.5 gives {"topHeight":
            // 4.5}, and nothing else changes on the ring.
            if (DA.GetData(0, ref val) && this.Params.Input[0].SourceCount > 0) topSideDict["topHeight"] = val;

            // val is cleared before each read so no number from the previous input carries over.
            val = 0;
            if (DA.GetData(1, ref val) && this.Params.Input[1].SourceCount > 0) topSideDict["topWidth"] = val;

            val = 0;
            if (DA.GetData(2, ref val) && this.Params.Input[2].SourceCount > 0) topSideDict["standHeight"] = val;

            val = 0;
            if (DA.GetData(3, ref val) && this.Params.Input[3].SourceCount > 0) topSideDict["depth"] = val;

            val = 0;
            if (DA.GetData(4, ref val) && this.Params.Input[4].SourceCount > 0) topSideDict["offset"] = val;

            // With nothing wired the dictionary is empty, and the ring then keeps every top side
            // value.
            DA.SetData(0, new GH_ParamsDictionary(topSideDict));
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
        public override Guid ComponentGuid => new Guid("3D9A6C81-2F5E-47B4-9E0D-84C7A1B6F2E9");
    }
}
