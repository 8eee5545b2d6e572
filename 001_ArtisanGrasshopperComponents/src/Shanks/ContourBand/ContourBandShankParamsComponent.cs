/*
 * Builds the Contour Band shank dictionary from up to seven optional inputs, adding one key per
 * wired input. The profile name is turned into an Asset by AssetResolver against the built-in ring
 * profile records, and the Asset itself, not the text, is stored under "asset"; an unknown name
 * adds no key and raises a warning. Interior Type is trimmed and upper-cased, and the numbers are
 * stored as given. Comfort is written whenever it is wired, whatever the interior type.
 */
namespace ArtisanGrasshopper.Components.Shanks.ContourBand
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;

    using Grasshopper.Kernel;
    using Grasshopper.Kernel.Parameters;

    using ArtisanGrasshopper.Components.Assets;
    using ArtisanGrasshopper.Components.Readers.Primary;
    using ArtisanGrasshopper.Objects;

    using ShapesKernel.Models;
    using ShapesKernel.Serializers.Backend;

    using Rhino.Geometry;


    public class ContourBandShankParamsComponent : GH_Component
    {
        public ContourBandShankParamsComponent()
            : base("Contour Band - Shank Params", "Contour Band - Shank Params", "Shank parameters for Contour Band", "Shanks", "Shanks")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // index is the base for the Optional flags; each pManager[index + n] must point at the
            // input added just before it.
            const int index = 0;

            pManager.AddTextParameter("Profile", "Profile", "Ring profile: HALF_ROUND, OVAL, RECTANGLE or ROUNDED_TRAPEZOID", GH_ParamAccess.item);
            pManager[index].Optional = true;

            pManager.AddNumberParameter("Profile Width", "Profile Width", "Top profile width of the band", GH_ParamAccess.item);
            pManager[index + 1].Optional = true;

            pManager.AddNumberParameter("Profile Height", "Profile Height", "Top profile height of the band", GH_ParamAccess.item);
            pManager[index + 2].Optional = true;

            pManager.AddNumberParameter("Bottom Width", "Bottom Width", "Bottom profile width; 0 = same as top", GH_ParamAccess.item);
            pManager[index + 3].Optional = true;

            pManager.AddNumberParameter("Bottom Height", "Bottom Height", "Bottom profile height; 0 = same as top", GH_ParamAccess.item);
            pManager[index + 4].Optional = true;

            pManager.AddTextParameter("Interior Type", "Interior Type", "Inner face closure: SOLID or COMFORT", GH_ParamAccess.item);
            pManager[index + 5].Optional = true;

            pManager.AddNumberParameter("Comfort", "Comfort", "Comfort-fit dome depth (mm); used when Interior Type = COMFORT", GH_ParamAccess.item);
            pManager[index + 6].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Shank Params", "Shank Params", "Dictionary of shank parameters", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;

            Dictionary<string, object> shank = new Dictionary<string, object>();
            string s = null;
            string type = null;
            double v = 0;

            // Whitespace-only profile text is ignored without a warning, the same as an unwired
            // input.
            if (DA.GetData(0, ref s) && this.Params.Input[0].SourceCount > 0 && !string.IsNullOrWhiteSpace(s))
            {
                // The Asset object is stored, so whatever reads the dictionary receives the
                // resolved profile rather than its name.
                Asset profile = ResolveRingProfile(s);
                // When resolution returns null the key stays absent and only a warning is raised;
                // the remaining inputs are still read.
                if (profile != null) shank["asset"] = profile;
                else this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Unknown ring profile '{s}'. Use HALF_ROUND, OVAL, RECTANGLE or ROUNDED_TRAPEZOID.");
            }

            if (DA.GetData(1, ref v) && this.Params.Input[1].SourceCount > 0) shank["profileWidth"] = v;

            // v is cleared before each read so no number from the previous input carries over.
            v = 0;
            if (DA.GetData(2, ref v) && this.Params.Input[2].SourceCount > 0) shank["profileHeight"] = v;

            v = 0;
            if (DA.GetData(3, ref v) && this.Params.Input[3].SourceCount > 0) shank["bottomWidth"] = v;

            v = 0;
            if (DA.GetData(4, ref v) && this.Params.Input[4].SourceCount > 0) shank["bottomHeight"] = v;

            // " comfort " becomes "COMFORT"; the text is not checked against SOLID or COMFORT
            // here.
            if (DA.GetData(5, ref type) && this.Params.Input[5].SourceCount > 0 && !string.IsNullOrWhiteSpace(type)) shank["interiorType"] = type.Trim().ToUpperInvariant();

            v = 0;
            // Comfort is written whenever it is wired, even when Interior Type is SOLID or
            // missing.
            if (DA.GetData(6, ref v) && this.Params.Input[6].SourceCount > 0) shank["comfort"] = v;

            // With nothing wired the dictionary is empty.
            DA.SetData(0, new GH_ParamsDictionary(shank));
        }

        /// <summary>
        /// Reading a saved component is handed to ReaderIO, with base.Read as the default reader.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader) => ReaderIO.Read(this, reader, base.Read);

        /// <summary>
        /// Looks up the RING_PROFILE asset type in AssetRecord.RingProfiles; SolveInstance passes
        /// only the name, so inline stays null.
        /// </summary>
        private static Asset ResolveRingProfile(string name, string inline = null) => AssetResolver.Resolve(TypeOfAssetBackend.RING_PROFILE, name, inline, AssetRecord.RingProfiles);

        public override GH_Exposure Exposure => GH_Exposure.obscure;

        protected override Bitmap Icon => Properties.Resources.RING_MATCHING;

        /// <summary>
        /// This GUID identifies the component in saved definitions, so it must not change.
        /// </summary>
        public override Guid ComponentGuid => new Guid("2F8D4B3A-6C1E-47A9-B5D0-84E7C29A1F63");
    }
}
