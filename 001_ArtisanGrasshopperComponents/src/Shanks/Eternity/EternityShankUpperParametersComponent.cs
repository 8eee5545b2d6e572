/*
 * Gathers upper-shank settings for an Eternity band into a single GH_ParamsDictionary. An entry is
 * added only for an input that is wired, so an unwired setting is absent rather than zero. The
 * keys match those in the upper reader's connector.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using Grasshopper.Kernel;
using ShapesKernel.Objects;
using ShapesKernel.Models;
using Grasshopper.Kernel.Types;
using ArtisanGrasshopper.Objects;

namespace ArtisanGrasshopper.Components.Shanks.Eternity
{
    public class EternityShankUpperParametersComponent : GH_Component
    {
        public EternityShankUpperParametersComponent()
            : base("Eternity - Shank Upper", "Eternity - Shank Upper",
                  "Defines parameters for the *upper* part of the Eternity shank",
                  "Shanks", "Shanks")
        { }

        protected override void RegisterInputParams(GH_InputParamManager p)
        {
            p.AddGenericParameter("Asset", "Asset", "Profile asset", GH_ParamAccess.item);
            p.AddTextParameter("Type", "Type", "Shank type (SOLID / SPLIT / etc.)", GH_ParamAccess.item);
            p.AddNumberParameter("Width", "Width", "Shank width", GH_ParamAccess.item);
            p.AddNumberParameter("Height", "Height", "Shank height", GH_ParamAccess.item);
            p.AddIntegerParameter("Type", "Type", "Profile type index", GH_ParamAccess.item);
            p.AddNumberParameter("Thickness", "Thickness", "Profile thickness", GH_ParamAccess.item);
            p.AddNumberParameter("Comfort", "Comfort", "Comfort rounding", GH_ParamAccess.item);
            p.AddIntegerParameter("Orientation", "Orientation", "Profile orientation index", GH_ParamAccess.item);
            p.AddNumberParameter("Starting Cap", "Starting Cap", "Cap at the start of the band, mm", GH_ParamAccess.item);
            // All inputs are optional, so an unwired component outputs an empty dictionary.
            for (int i = 0; i < p.ParamCount; i++) p[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager p)
        {
            p.AddGenericParameter("Upper Shank Params", "Upper Shank Params", "Dictionary for Eternity.UpperParams", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;
            var upperDict = new Dictionary<string, object>();

            string typeStr = null;
            // These zero defaults never reach the dictionary, because every write below requires a
            // wired input.
            double width = 0, height = 0, thickness = 0, comfort = 0;
            int profileType = 0, profileOrientation = 0;

            object wrapped = null;
            // A wrapped profile asset is stored unwrapped; any other non-null payload is stored as
            // received.
            if (DA.GetData(0, ref wrapped) && Params.Input[0].SourceCount > 0)
            {
                var gwrap = wrapped as GH_ObjectWrapper;
                if (gwrap != null && gwrap.Value != null) upperDict["profile"] = gwrap.Value;
                else if (wrapped != null) upperDict["profile"] = wrapped;
            }
            // The SourceCount check ignores persistent data set on an unwired parameter; only a
            // wired source adds an entry.
            if (DA.GetData(1, ref typeStr) && Params.Input[1].SourceCount > 0) upperDict["type"] = typeStr;
            if (DA.GetData(2, ref width) && Params.Input[2].SourceCount > 0) upperDict["width"] = width;
            if (DA.GetData(3, ref height) && Params.Input[3].SourceCount > 0) upperDict["height"] = height;
            if (DA.GetData(4, ref profileType) && Params.Input[4].SourceCount > 0) upperDict["profileType"] = profileType;
            if (DA.GetData(5, ref thickness) && Params.Input[5].SourceCount > 0) upperDict["profileThickness"] = thickness;
            if (DA.GetData(6, ref comfort) && Params.Input[6].SourceCount > 0) upperDict["heightComfort"] = comfort;
            if (DA.GetData(7, ref profileOrientation) && Params.Input[7].SourceCount > 0) upperDict["profileOrientation"] = profileOrientation;
            double startingCap = 0;
            // startingCap is stored under the same key name the upper reader's connector uses.
            if (DA.GetData(8, ref startingCap) && Params.Input[8].SourceCount > 0) upperDict["startingCap"] = startingCap;

            // The dictionary is always output, even when empty.
            DA.SetData(0, new GH_ParamsDictionary(upperDict));
        }

        public override bool Read(GH_IO.Serialization.GH_IReader reader) =>
            ArtisanGrasshopper.Components.Readers.Primary.ReaderIO.Read(this, reader, r => base.Read(r));

        protected override Bitmap Icon => Properties.Resources.SHANK_ETERNITY;
        public override Guid ComponentGuid => new Guid("6AFDE3F0-A15E-4A0F-8ACE-F6629335D700");

        /// <summary>
        /// Obscure exposure places the component in the toolbar's overflow rather than its main
        /// row.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.obscure;
    }
}
