/*
 * Gathers the prong settings of an eternity ring from ten optional inputs into a keyed dictionary,
 * emitted as GH_ParamsDictionary on the single output. SolveInstance reads the inputs in index
 * order and adds a camelCase key only for those that are wired, so unconnected settings are
 * omitted rather than sent as zero or null. The ten keys are the same ones produced by the prongs
 * reader's connector, so that reader's Connector output can take the place of this component's
 * output.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Objects; // GH_ParamsDictionary

namespace ArtisanGrasshopper.Components.Shanks.Eternity
{
    public class EternityProngsParametersComponent : GH_Component
    {
        public EternityProngsParametersComponent()
            : base("Eternity - Prongs Parameters", "Eternity - Prongs Parameters",
                   "Defines prong parameters for Eternity rings",
                   "Shanks", "Shanks") { }

        protected override void RegisterInputParams(GH_InputParamManager p)
        {
            // Distribution and Prong Mode are passed through as free text; the listed values are
            // not checked here.
            p.AddTextParameter("Prongs Distribution", "Prongs Distribution", "SHARED / INDIVIDUAL_FOR_EACH_GEM", GH_ParamAccess.item);
            p.AddNumberParameter("Top Distance", "Top Distance", "Distance between top prongs", GH_ParamAccess.item);
            p.AddNumberParameter("Bottom Distance", "Bottom Distance", "Distance between bottom prongs", GH_ParamAccess.item);
            p.AddNumberParameter("Height Over Girdle", "Height Over Girdle", "Prong vertical offset over gem girdle", GH_ParamAccess.item);
            p.AddNumberParameter("Top Diameter", "Top Diameter", "Top prong diameter", GH_ParamAccess.item);
            p.AddNumberParameter("Bottom Diameter", "Bottom Diameter", "Bottom prong diameter", GH_ParamAccess.item);
            p.AddNumberParameter("Individual Top Dist.", "Individual Top Dist.", "Individual prongs spacing (top)", GH_ParamAccess.item);
            p.AddNumberParameter("Individual Bottom Dist.", "Individual Bottom Dist.", "Individual prongs spacing (bottom)", GH_ParamAccess.item);
            p.AddNumberParameter("Expansion Mfg.", "Expansion Mfg.", "Extra offset for manufacturing allowance", GH_ParamAccess.item);
            p.AddTextParameter("Prong Mode", "Prong Mode", "STRAIGHT / CURVED", GH_ParamAccess.item);

            // All inputs are optional so any subset can be wired.
            for (int i = 0; i < p.ParamCount; i++) p.Param(i).Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager p)
        {
            p.AddGenericParameter("Eternity Prongs Params", "Eternity Prongs Params", "Prong parameters dictionary", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // If the license check fails, nothing is output.
            if (!ArtisanLicense.Require(this)) return;
            var dict = new Dictionary<string, object>();
            
            // The locals start at null or zero, but these defaults never reach the dictionary,
            // because a key is added only after a successful read from a wired input.
            string distribution = null, mode = null;
            double topDistance = 0, bottomDistance = 0, heightOverGirdle = 0;
            double topDiameter = 0, bottomDiameter = 0;
            double indTopDist = 0, indBottomDist = 0;
            double expansion = 0;

            // Each line requires both a successful read and at least one wired source, so a value
            // typed into the parameter without a wire is not used. Example: wiring only Top
            // Diameter 0.9 and Prong Mode CURVED yields {topDiameter: 0.9, prongMode: CURVED}.
            if (DA.GetData(0, ref distribution) && Params.Input[0].SourceCount > 0) dict["prongsDistribution"] = distribution;
            if (DA.GetData(1, ref topDistance) && Params.Input[1].SourceCount > 0) dict["topDistance"] = topDistance;
            if (DA.GetData(2, ref bottomDistance) && Params.Input[2].SourceCount > 0) dict["bottomDistance"] = bottomDistance;
            if (DA.GetData(3, ref heightOverGirdle) && Params.Input[3].SourceCount > 0) dict["heightOverGirdle"] = heightOverGirdle;
            if (DA.GetData(4, ref topDiameter) && Params.Input[4].SourceCount > 0) dict["topDiameter"] = topDiameter;
            if (DA.GetData(5, ref bottomDiameter) && Params.Input[5].SourceCount > 0) dict["bottomDiameter"] = bottomDiameter;
            // The Individual inputs are stored as individualTopDistance and
            // individualBottomDistance, and Expansion Mfg. as expansionManufacturing; a consumer
            // must look them up by these key names.
            if (DA.GetData(6, ref indTopDist) && Params.Input[6].SourceCount > 0) dict["individualTopDistance"] = indTopDist;
            if (DA.GetData(7, ref indBottomDist) && Params.Input[7].SourceCount > 0) dict["individualBottomDistance"] = indBottomDist;
            if (DA.GetData(8, ref expansion) && Params.Input[8].SourceCount > 0) dict["expansionManufacturing"] = expansion;
            if (DA.GetData(9, ref mode) && Params.Input[9].SourceCount > 0) dict["prongMode"] = mode;

            DA.SetData(0, new GH_ParamsDictionary(dict));
        }

        /// <summary>
        /// Deserialization is handed to ReaderIO, with base.Read passed in as a callback.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader) => ReaderIO.Read(this, reader, base.Read);

        protected override System.Drawing.Bitmap Icon => Properties.Resources.SHANK_ETERNITY;
        /// <summary>
        /// The GUID identifies this component in saved definitions and must stay unchanged for
        /// existing files to load it.
        /// </summary>
        public override Guid ComponentGuid => new Guid("7AE4E344-DDE4-4AF7-8607-9F9F6E0A8DBB");
        public override GH_Exposure Exposure => GH_Exposure.obscure;
    }
}
