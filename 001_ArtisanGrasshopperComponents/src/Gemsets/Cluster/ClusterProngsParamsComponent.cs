/*
 * Gathers up to eighteen optional cluster prong settings into one dictionary and outputs it
 * wrapped in a GH_ParamsDictionary. The inputs fall into a prong count and type, then internal,
 * external and central prong groups whose dictionary keys start with int, ext and central. A
 * setting is stored only when its input can be read and is wired to a source, so the output lists
 * just the connected values. Prong count is stored as an int, prong type as a string and every
 * other setting as a double.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Objects;

namespace ArtisanGrasshopper.Components.Gemsets.Cluster
{
    public class ClusterProngsParamsComponent : GH_Component
    {
        public ClusterProngsParamsComponent()
            : base("Cluster - Prongs Parameters", "Cluster Prongs",
                  "Define the prong parameters for a cluster",
                  "Diamonds", "Gemsets")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Index order matters: SolveInstance reads 0 and 1 as number and type, 2 to 7 as the
            // internal group, 8 to 12 as the external group and 13 to 17 as the central group.
            pManager.AddIntegerParameter("Number", "Number", "Number of prongs", GH_ParamAccess.item);
            pManager.AddTextParameter("Prongs Type", "Prongs Type", "Type of prongs", GH_ParamAccess.item);
            pManager.AddNumberParameter("Int Diameter", "Int Diameter", "Internal prong diameter", GH_ParamAccess.item);
            pManager.AddNumberParameter("Int Distance", "Int Distance", "Internal prong distance", GH_ParamAccess.item);
            pManager.AddNumberParameter("Int Height Over Girdle", "Int Height Over Girdle", "Height over girdle", GH_ParamAccess.item);
            pManager.AddNumberParameter("Int Height Under Girdle", "Int Height Under Girdle", "Height under girdle", GH_ParamAccess.item);
            pManager.AddNumberParameter("Int Move In Z", "Int Move In Z", "Z offset", GH_ParamAccess.item);
            pManager.AddNumberParameter("Int Gems Extension", "Int Gems Extension", "Extension for manufacturing", GH_ParamAccess.item);
            pManager.AddNumberParameter("Ext Diameter", "Ext Diameter", "External prong diameter", GH_ParamAccess.item);
            pManager.AddNumberParameter("Ext Distance", "Ext Distance", "External prong distance", GH_ParamAccess.item);
            pManager.AddNumberParameter("Ext Height Over Girdle", "Ext Height Over Girdle", "Height over girdle", GH_ParamAccess.item);
            pManager.AddNumberParameter("Ext Move In Z", "Ext Move In Z", "Z offset", GH_ParamAccess.item);
            pManager.AddNumberParameter("Ext Gems Extension", "Ext Gems Extension", "Extension for manufacturing", GH_ParamAccess.item);
            pManager.AddNumberParameter("Central Diameter", "Central Diameter", "Central prong diameter", GH_ParamAccess.item);
            pManager.AddNumberParameter("Central Gem Inside", "Central Gem Inside", "Gem inside percentage", GH_ParamAccess.item);
            pManager.AddNumberParameter("Central Height Over Girdle", "Central Height Over Girdle", "Height over girdle", GH_ParamAccess.item);
            pManager.AddNumberParameter("Central Move In Z", "Central Move In Z", "Z offset", GH_ParamAccess.item);
            pManager.AddNumberParameter("Central Gems Extension", "Central Gems Extension", "Extension for manufacturing", GH_ParamAccess.item);
            // Making every input optional lets the component solve with any subset connected
            // instead of stopping on a missing-input warning.
            for (int i = 0; i < pManager.ParamCount; i++) pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Prongs Parameters", "Prongs", "Cluster prongs parameters", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Without a license nothing is output for this iteration.
            if (!ArtisanLicense.Require(this)) return;
            var dict = new Dictionary<string, object>();
            int numVal = 0;
            // The prong type text is stored as given, with no check on its content.
            string prongsTypeVal = "";
            // One double buffer serves all sixteen numeric inputs. This works because each value
            // is stored right after its own GetData call, and a failed fetch short-circuits the
            // condition, so a value left over from the previous input is never written under the
            // wrong key.
            double dVal = 0;

            // The SourceCount > 0 check leaves out values held only as persistent data on an
            // unwired input. For example, wiring Number = 6 and Int Diameter = 0.8 gives
            // {"number": 6, "intDiameter": 0.8}, with 6 kept as an int.
            if (DA.GetData(0, ref numVal) && Params.Input[0].SourceCount > 0) dict["number"] = numVal;
            if (DA.GetData(1, ref prongsTypeVal) && Params.Input[1].SourceCount > 0) dict["prongsType"] = prongsTypeVal;
            if (DA.GetData(2, ref dVal) && Params.Input[2].SourceCount > 0) dict["intDiameter"] = dVal;
            if (DA.GetData(3, ref dVal) && Params.Input[3].SourceCount > 0) dict["intDistance"] = dVal;
            if (DA.GetData(4, ref dVal) && Params.Input[4].SourceCount > 0) dict["intHeightOverGirdle"] = dVal;
            if (DA.GetData(5, ref dVal) && Params.Input[5].SourceCount > 0) dict["intHeightUnderGirdle"] = dVal;
            if (DA.GetData(6, ref dVal) && Params.Input[6].SourceCount > 0) dict["intMoveInZ"] = dVal;
            if (DA.GetData(7, ref dVal) && Params.Input[7].SourceCount > 0) dict["intGemsExtension"] = dVal;

            if (DA.GetData(8, ref dVal) && Params.Input[8].SourceCount > 0) dict["extDiameter"] = dVal;
            if (DA.GetData(9, ref dVal) && Params.Input[9].SourceCount > 0) dict["extDistance"] = dVal;
            if (DA.GetData(10, ref dVal) && Params.Input[10].SourceCount > 0) dict["extHeightOverGirdle"] = dVal;
            if (DA.GetData(11, ref dVal) && Params.Input[11].SourceCount > 0) dict["extMoveInZ"] = dVal;
            if (DA.GetData(12, ref dVal) && Params.Input[12].SourceCount > 0) dict["extGemsExtension"] = dVal;

            if (DA.GetData(13, ref dVal) && Params.Input[13].SourceCount > 0) dict["centralDiameter"] = dVal;
            if (DA.GetData(14, ref dVal) && Params.Input[14].SourceCount > 0) dict["centralGemInside"] = dVal;
            if (DA.GetData(15, ref dVal) && Params.Input[15].SourceCount > 0) dict["centralHeightOverGirdle"] = dVal;
            if (DA.GetData(16, ref dVal) && Params.Input[16].SourceCount > 0) dict["centralMoveInZ"] = dVal;
            if (DA.GetData(17, ref dVal) && Params.Input[17].SourceCount > 0) dict["centralGemsExtension"] = dVal;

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
        protected override System.Drawing.Bitmap Icon => Properties.Resources.CLUSTER_PRONGS;
        /// <summary>
        /// Saved documents identify the component by this GUID, so if it changes, existing files no
        /// longer find it.
        /// </summary>
        public override Guid ComponentGuid => new Guid("EB37A73D-36A1-4D85-8C2E-B8D1F4A1B902");
    }
}
