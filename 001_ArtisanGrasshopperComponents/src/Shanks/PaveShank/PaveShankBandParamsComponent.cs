/*
 * Collects the band settings of a pave shank from up to thirteen optional Grasshopper inputs into
 * one keyed dictionary and outputs it wrapped in a GH_ParamsDictionary. SolveInstance reads each
 * input by position, keeps a value only when that input is wired, and stores it under a camelCase
 * key. The profile name is the one input turned into an asset, through ResolveRingProfile, before
 * it is stored. Input positions in SolveInstance must match the registration order in
 * RegisterInputParams, since both address inputs only by index. An unknown profile raises an error
 * on the component, but the dictionary is still output, without the asset key.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using ShapesKernel.Models;
using ArtisanGrasshopper.Objects;
using ArtisanGrasshopper.Properties;
using ArtisanGrasshopper.Components.Assets;

namespace ArtisanGrasshopper.Components.Shanks.PaveShank
{
    /// <summary>
    /// Builds the "Band" dictionary of an Advanced Pave Shank:
    /// the top profile plus the opening. All inputs are optional; only wired inputs are included.
    /// </summary>
    public class PaveShankBandParamsComponent : GH_Component
    {
        public PaveShankBandParamsComponent()
            : base("Advanced Pave Shank - Band Params", "AdvancedPaveShank - Band Params",
                   "Band parameters for Advanced Pave Shank: top profile and opening",
                   "Shanks", "Shanks")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Profile", "Profile", "Ring profile: HALF_ROUND, OVAL, RECTANGLE or ROUNDED_TRAPEZOID", GH_ParamAccess.item);
            pManager.AddNumberParameter("Width", "Width", "Band profile width", GH_ParamAccess.item);
            pManager.AddNumberParameter("Height", "Height", "Band profile height", GH_ParamAccess.item);

            pManager.AddTextParameter("Type", "Type", "Profile type: NONE, SOLID, COMFORT or THICKNESS", GH_ParamAccess.item);

            pManager.AddNumberParameter("Thickness", "Thickness", "Profile thickness", GH_ParamAccess.item);
            pManager.AddNumberParameter("Comfort", "Comfort", "Comfort value", GH_ParamAccess.item);

            pManager.AddTextParameter("Opening Type", "Opening Type", "Opening type: NONE, CUT or STRANGLE", GH_ParamAccess.item);
            pManager.AddNumberParameter("Cut Length", "Cut Length", "Cut length", GH_ParamAccess.item);
            pManager.AddNumberParameter("Cut Bumping", "Cut Bumping", "Cut bumping", GH_ParamAccess.item);
            pManager.AddNumberParameter("Strangle Opening", "Strangle Opening", "Strangle opening", GH_ParamAccess.item);
            pManager.AddNumberParameter("Strangle Base X", "Strangle Base X", "Strangle base X", GH_ParamAccess.item);
            pManager.AddNumberParameter("Strangle Base Y", "Strangle Base Y", "Strangle base Y", GH_ParamAccess.item);
            pManager.AddNumberParameter("Strangle Base Z", "Strangle Base Z", "Strangle base Z", GH_ParamAccess.item);

            // Indexes 0 to 12 are the thirteen inputs registered above, so each of them can be
            // left unwired; an input added later falls outside this bound unless the bound is
            // raised to match.
            for (int i = 0; i <= 12; i++)
            {
                pManager[i].Optional = true;
            }
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Band Params", "Band Params", "Dictionary of band parameters", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // When the license check fails the method returns before SetData, so downstream
            // components receive no band dictionary for this solve.
            if (!ArtisanLicense.Require(this)) return;

            var paramsDict = new Dictionary<string, object>();

            // Profile: name of a table asset; resolve it here so a typo is
            // reported on this component and the dictionary carries the real asset.
            string profileName = null;
            // Both checks are needed: GetData can succeed from a value typed into the unwired
            // parameter itself, while SourceCount counts only wires, so a typed-in profile with no
            // wire is ignored. Blank or whitespace-only names are skipped without any message.
            if (DA.GetData(0, ref profileName) && Params.Input[0].SourceCount > 0 && !string.IsNullOrWhiteSpace(profileName))
            {
                Asset asset = ResolveRingProfile(profileName);
                // A null result means the name matched no ring profile; the error is raised but
                // the solve carries on, so the output dictionary simply lacks the "asset" key.
                if (asset != null)
                    paramsDict["asset"] = asset;
                else
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Unknown ring profile '" + profileName + "'. Use HALF_ROUND, OVAL, RECTANGLE or ROUNDED_TRAPEZOID.");
            }

            double width = 0.0;
            double height = 0.0;
            double thickness = 0.0;
            double comfort = 0.0;
            string type = null;
            string openingType = null;
            double cutLength = 0.0;
            double cutBumping = 0.0;
            double strangleOpening = 0.0;
            double strangleBaseX = 0.0;
            double strangleBaseY = 0.0;
            double strangleBaseZ = 0.0;

            // Presence follows wiring, not value: a wired Width of 0 is still stored as width =
            // 0.0, while an unwired Width leaves no key at all. Type and Opening Type strings are
            // passed through as given, without the lookup applied to Profile.
            if (DA.GetData(1, ref width) && Params.Input[1].SourceCount > 0) paramsDict["width"] = width;
            if (DA.GetData(2, ref height) && Params.Input[2].SourceCount > 0) paramsDict["height"] = height;
            if (DA.GetData(3, ref type) && Params.Input[3].SourceCount > 0) paramsDict["type"] = type;
            if (DA.GetData(4, ref thickness) && Params.Input[4].SourceCount > 0) paramsDict["thickness"] = thickness;
            if (DA.GetData(5, ref comfort) && Params.Input[5].SourceCount > 0) paramsDict["comfort"] = comfort;
            if (DA.GetData(6, ref openingType) && Params.Input[6].SourceCount > 0) paramsDict["openingType"] = openingType;
            if (DA.GetData(7, ref cutLength) && Params.Input[7].SourceCount > 0) paramsDict["cutLength"] = cutLength;
            if (DA.GetData(8, ref cutBumping) && Params.Input[8].SourceCount > 0) paramsDict["cutBumping"] = cutBumping;
            if (DA.GetData(9, ref strangleOpening) && Params.Input[9].SourceCount > 0) paramsDict["strangleOpening"] = strangleOpening;
            if (DA.GetData(10, ref strangleBaseX) && Params.Input[10].SourceCount > 0) paramsDict["strangleBaseX"] = strangleBaseX;
            if (DA.GetData(11, ref strangleBaseY) && Params.Input[11].SourceCount > 0) paramsDict["strangleBaseY"] = strangleBaseY;
            if (DA.GetData(12, ref strangleBaseZ) && Params.Input[12].SourceCount > 0) paramsDict["strangleBaseZ"] = strangleBaseZ;

            // With no input wired, the wrapper holds an empty dictionary rather than no data.
            DA.SetData(0, new GH_ParamsDictionary(paramsDict));
        }
        /// <summary>
        /// Looks the name up among the ring-profile assets; inline stays null because the only
        /// caller passes just the name. SolveInstance treats a null return as an unknown profile.
        /// </summary>
        private static Asset ResolveRingProfile(string name, string inline = null) => AssetResolver.Resolve(TypeOfAssetBackend.RING_PROFILE, name, inline, ShapesKernel.Serializers.Backend.AssetRecord.RingProfiles);

        /// <summary>
        /// Loading is handed to the shared reader, which also receives base.Read.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader) => Readers.Primary.ReaderIO.Read(this, reader, base.Read);

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override Bitmap Icon => Resources.RING_PAVE;

        /// <summary>
        /// Grasshopper uses this GUID to identify the component in saved definitions, so changing
        /// it stops existing files from finding this component.
        /// </summary>
        public override Guid ComponentGuid => new Guid("F58A21C7-3E0B-4D96-8A47-C6B92E70D1B4");
    }
}
