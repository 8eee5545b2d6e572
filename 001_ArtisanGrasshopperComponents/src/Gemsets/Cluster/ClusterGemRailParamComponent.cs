/*
 * Collects the main gem rail settings of a cluster into a dictionary, using the keys the cluster
 * component reads into GemBase. Only inputs that have a wire are written, so the output is a
 * partial override: keys it lacks keep the values from the JSON record or the model. With nothing
 * wired the dictionary is empty and the cluster's rail is left untouched.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using System.Drawing;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Objects;

namespace ArtisanGrasshopper.Components.Gemsets.Cluster
{
    public class ClusterGemRailParamComponent : GH_Component
    {
        public ClusterGemRailParamComponent()
            : base("Cluster - Main Gem Rail Parameters", "Cluster Main Gem Rail",
                "Define the main gem rail parameters for a cluster", "Diamonds", "Gemsets")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddBooleanParameter("Enable", "Enable", "Enable gem base", GH_ParamAccess.item);
            pManager.AddNumberParameter("Width", "Width", "Base width", GH_ParamAccess.item);
            pManager.AddNumberParameter("Height", "Height", "Base height", GH_ParamAccess.item);
            pManager.AddNumberParameter("Rotation", "Rotation", "Base rotation", GH_ParamAccess.item);
            pManager.AddNumberParameter("Thread Diameter", "Thread Diameter", "Thread diameter", GH_ParamAccess.item);
            pManager.AddNumberParameter("Move In Z", "Move In Z", "Z offset", GH_ParamAccess.item);
            pManager.AddNumberParameter("Rail Inside Gem %", "Rail Inside Gem %", "Rail inside gem percentage", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bend Height", "Bend Height", "Bend height", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bend Rotation", "Bend Rotation", "Bend rotation", GH_ParamAccess.item);
            // Every input is optional, so GetData returns false for an input that has no data
            // instead of failing the solve.
            for (int i = 0; i < pManager.ParamCount; i++)
                pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("GemBase Parameters", "GemBase", "Cluster gem base parameters", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;
            var parameters = new Dictionary<string, object>();

            // These locals are defaults only for GetData; a value reaches the dictionary only
            // through the checks below.
            bool enable = false;
            double width = 0, height = 0, rotation = 0, threadDiameter = 0, moveInZ = 0,
                railInside = 0, bendHeight = 0, bendRotation = 0;

            // The indices 0 to 8 follow the registration order above. The SourceCount test keeps
            // out values that come from data stored on the parameter itself without a wire.
            if (DA.GetData(0, ref enable) && Params.Input[0].SourceCount > 0)
                parameters["enable"] = enable;
            if (DA.GetData(1, ref width) && Params.Input[1].SourceCount > 0)
                parameters["width"] = width;
            if (DA.GetData(2, ref height) && Params.Input[2].SourceCount > 0)
                parameters["height"] = height;
            if (DA.GetData(3, ref rotation) && Params.Input[3].SourceCount > 0)
                parameters["rotation"] = rotation;
            if (DA.GetData(4, ref threadDiameter) && Params.Input[4].SourceCount > 0)
                parameters["threadDiameter"] = threadDiameter;
            if (DA.GetData(5, ref moveInZ) && Params.Input[5].SourceCount > 0)
                parameters["moveInZ"] = moveInZ;
            // The key must be exactly "railInsideGemPercentage", since that is the key the cluster
            // component looks up.
            if (DA.GetData(6, ref railInside) && Params.Input[6].SourceCount > 0)
                parameters["railInsideGemPercentage"] = railInside;
            if (DA.GetData(7, ref bendHeight) && Params.Input[7].SourceCount > 0)
                parameters["bendHeight"] = bendHeight;
            if (DA.GetData(8, ref bendRotation) && Params.Input[8].SourceCount > 0)
                parameters["bendRotation"] = bendRotation;

            // The dictionary is always set, even when empty, so the output never goes null.
            DA.SetData(0, new GH_ParamsDictionary(parameters));
        }

        public override bool Read(GH_IO.Serialization.GH_IReader reader) => ReaderIO.Read(this, reader, base.Read);

        public override GH_Exposure Exposure => GH_Exposure.obscure;
        protected override Bitmap Icon => Properties.Resources.CLUSTER_GEM_BASE;
        /// <summary>
        /// Saved definitions find this component by this GUID.
        /// </summary>
        public override Guid ComponentGuid => new Guid("46F1B2C0-92F4-4AF2-97E1-97F372E0DA0E");
    }
}
