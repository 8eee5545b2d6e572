/*
 * Gathers up to thirteen optional cluster gem settings into one dictionary and outputs it wrapped
 * in a GH_ParamsDictionary. A setting goes into the dictionary only when its input can be read and
 * is also wired to a source, so the output holds just the values the user connected. The keys
 * (gemSize, minDistance, diameter1, enable2 and the rest) match those built by
 * ClusterGemsReaderComponent.BuildConnector, so both paths produce dictionaries with the same key
 * set.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Objects;

namespace ArtisanGrasshopper.Components.Gemsets.Cluster
{
    public class ClusterGemsParamComponent : GH_Component
    {
        public ClusterGemsParamComponent()
            : base("Cluster - Gems Parameters", "Cluster Gems",
                  "Define the gem parameters for a cluster",
                  "Diamonds", "Gemsets")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Inputs 0 to 5 are general gem placement values, 6 to 8 are the upper rail (suffix 1
            // in the keys) and 9 to 12 are the lower rail (suffix 2). SolveInstance reads them by
            // these indices, so any reordering here must be matched there.
            pManager.AddNumberParameter("Gem Size", "Gem Size", "Gem size", GH_ParamAccess.item);
            pManager.AddNumberParameter("Min Distance", "Min Distance", "Minimum distance between gems", GH_ParamAccess.item);
            pManager.AddNumberParameter("Distance To Gem", "Distance To Gem", "Distance to central gem", GH_ParamAccess.item);
            pManager.AddNumberParameter("Z Position", "Z Position", "Z position of gems", GH_ParamAccess.item);
            pManager.AddNumberParameter("Rotation", "Rotation", "Rotation", GH_ParamAccess.item);
            pManager.AddNumberParameter("Fillet Factor", "Fillet Factor", "Fillet factor", GH_ParamAccess.item);
            pManager.AddNumberParameter("Upper Rail Diameter", "Upper Rail Diameter", "Upper rail diameter", GH_ParamAccess.item);
            pManager.AddNumberParameter("Upper Rail Move In Z", "Upper Rail Move In Z", "Z offset for upper rail", GH_ParamAccess.item);
            pManager.AddNumberParameter("Upper Rail Thread Diameter", "Upper Rail Thread Diameter", "Thread diameter upper rail", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Lower Rail Enable", "Lower Rail Enable", "Enable lower rail", GH_ParamAccess.item);
            pManager.AddNumberParameter("Lower Rail Diameter", "Lower Rail Diameter", "Lower rail diameter", GH_ParamAccess.item);
            pManager.AddNumberParameter("Lower Rail Move In Z", "Lower Rail Move In Z", "Z offset for lower rail", GH_ParamAccess.item);
            pManager.AddNumberParameter("Lower Rail Thread Diameter", "Lower Rail Thread Diameter", "Thread diameter lower rail", GH_ParamAccess.item);
            // Making every input optional lets the component solve with any subset connected
            // instead of stopping on a missing-input warning.
            for (int i = 0; i < pManager.ParamCount; i++) pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Gems Parameters", "Gems", "Cluster gems parameters", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Without a license nothing is output for this iteration.
            if (!ArtisanLicense.Require(this)) return;
            var dict = new Dictionary<string, object>();
            // These locals start at 0 or false, but none is written unless its GetData call
            // succeeds, so the defaults never appear in the dictionary.
            double gemSizeVal = 0, minDistVal = 0, distToGemVal = 0, zPosVal = 0, rotVal = 0, filletVal = 0;
            double d1Val = 0, mz1Val = 0, td1Val = 0;
            double d2Val = 0, mz2Val = 0, td2Val = 0;
            bool enable2 = false;

            // The SourceCount > 0 check leaves out a value held only as persistent data inside an
            // unwired parameter. For example, wiring just Gem Size = 1.2 gives {"gemSize": 1.2}.
            if (DA.GetData(0, ref gemSizeVal) && Params.Input[0].SourceCount > 0) dict["gemSize"] = gemSizeVal;
            if (DA.GetData(1, ref minDistVal) && Params.Input[1].SourceCount > 0) dict["minDistance"] = minDistVal;
            if (DA.GetData(2, ref distToGemVal) && Params.Input[2].SourceCount > 0) dict["distanceToGem"] = distToGemVal;
            if (DA.GetData(3, ref zPosVal) && Params.Input[3].SourceCount > 0) dict["zPosition"] = zPosVal;
            if (DA.GetData(4, ref rotVal) && Params.Input[4].SourceCount > 0) dict["rotation"] = rotVal;
            if (DA.GetData(5, ref filletVal) && Params.Input[5].SourceCount > 0) dict["filletFactor"] = filletVal;
            if (DA.GetData(6, ref d1Val) && Params.Input[6].SourceCount > 0) dict["diameter1"] = d1Val;
            if (DA.GetData(7, ref mz1Val) && Params.Input[7].SourceCount > 0) dict["moveInZ1"] = mz1Val;
            if (DA.GetData(8, ref td1Val) && Params.Input[8].SourceCount > 0) dict["threadDiameter1"] = td1Val;
            if (DA.GetData(9, ref enable2) && Params.Input[9].SourceCount > 0) dict["enable2"] = enable2;
            if (DA.GetData(10, ref d2Val) && Params.Input[10].SourceCount > 0) dict["diameter2"] = d2Val;
            if (DA.GetData(11, ref mz2Val) && Params.Input[11].SourceCount > 0) dict["moveInZ2"] = mz2Val;
            if (DA.GetData(12, ref td2Val) && Params.Input[12].SourceCount > 0) dict["threadDiameter2"] = td2Val;

            // When nothing is wired, an empty dictionary is still wrapped and output.
            DA.SetData(0, new GH_ParamsDictionary(dict));
        }

        /// <summary>
        /// Deserialization is routed through ReaderIO.Read, which receives this component and
        /// base.Read as a delegate.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader) => ReaderIO.Read(this, reader, base.Read);

        /// <summary>
        /// Obscure exposure puts the component in the panel's drop-down instead of on the main
        /// panel.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.obscure;
        protected override System.Drawing.Bitmap Icon => Properties.Resources.CLUSTER_GEMS_RAILS;
        /// <summary>
        /// Saved documents identify the component by this GUID, so if it changes, existing files no
        /// longer find it.
        /// </summary>
        public override Guid ComponentGuid => new Guid("9E2B77B0-19F3-4A2D-8E2D-4AC33FAED101");
    }
}
