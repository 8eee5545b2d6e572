/*
 * Collects optional bezel settings and emits only the wired ones as a dictionary of overrides.
 * SolveInstance reads the twelve inputs by the indexes RegisterInputParams gives them, so both
 * lists must keep the same order. ResolveBezelProfile turns the Profile text into a catalog asset,
 * which is stored under asset, and each other wired value goes under its own camelCase key. These
 * keys are the same set BezelParamsReaderComponent builds in its connector.
 */
using Grasshopper.Kernel;
using System;
using System.Collections.Generic;

namespace ArtisanGrasshopper.Components.Gemsets.Bezel
{
    public class BezelParametersComponent : GH_Component
    {
        public BezelParametersComponent()
            : base("Bezel - Parameters", "Bezel - Params", "Define the basic parameters for a bezel", "Diamonds", "Gemsets")
        {}

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Every parameter is optional: the bezel keeps its own base value for anything not wired,
            // so nothing falls back to a hardcoded number.
            pManager.AddTextParameter("Profile", "Profile", "Bezel profile: CONCAVE, STRAIGHT or CONVEX. Not wired = the bezel keeps its own profile.", GH_ParamAccess.item); // 0
            pManager.AddNumberParameter("Height", "Height", "Bezel height. Not wired = the bezel keeps its own value.", GH_ParamAccess.item); // 1
            pManager.AddNumberParameter("Width", "Width", "Legacy: no longer shapes the bezel (use Wall Angle, Bottom Width and Seat Width)", GH_ParamAccess.item); // 2
            pManager.AddNumberParameter("Gem Inside", "Gem Inside", "Gem inside. Not wired = the bezel keeps its own value.", GH_ParamAccess.item); // 3
            pManager.AddNumberParameter("Girdle Height", "Girdle Height", "Girdle height. Not wired = the bezel keeps its own value.", GH_ParamAccess.item); // 4
            pManager.AddNumberParameter("Girdle Width", "Girdle Width", "Girdle width. Not wired = the bezel keeps its own value.", GH_ParamAccess.item); // 5
            pManager.AddIntegerParameter("Support", "Support", "Support type. Not wired = the bezel keeps its own value.", GH_ParamAccess.item); // 6
            pManager.AddNumberParameter("Support Width", "Support Width", "Support width. Not wired = the bezel keeps its own value.", GH_ParamAccess.item); // 7
            pManager.AddNumberParameter("Support Thickness", "Support Thickness", "Support thickness. Not wired = the bezel keeps its own value.", GH_ParamAccess.item); // 8
            // Lower-cut (rondiste) shape: bottom width, wall angle, seat width.
            pManager.AddNumberParameter("Bottom Width", "Bottom Width", "Width of the flat base of the wall; the base measures exactly this. Not wired = the bezel keeps its own value.", GH_ParamAccess.item); // 9
            pManager.AddNumberParameter("Wall Angle", "Wall Angle", "Angle of the inner wall from the vertical, degrees, below the seat: + the base goes in toward the stone, - out, 0 straight (-60 to 60). Not wired = the bezel keeps its own value.", GH_ParamAccess.item); // 10
            pManager.AddNumberParameter("Seat Width", "Seat Width", "Width of the gem seat: the bevel under the girdle that follows the stone's pavilion; 0 = no seat. Not wired = the bezel keeps its own value.", GH_ParamAccess.item); // 11

            // Bound 11 covers every input; a new input must raise it or it becomes required.
            for (int i = 0; i <= 11; i++)
                pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Bezel Parameters", "Params", "Bezel basic parameters", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // A failed license check returns before SetData, leaving the output empty for this
            // solve.
            if (!ArtisanLicense.Require(this)) return;
            var parameters = new Dictionary<string, object>();

            // Only the inputs that are actually wired become overrides; an unwired input keeps the
            // bezel's own value.
            string profileName = null;
            // A value counts only when a wire feeds the input; data stored on the input itself
            // with no source is ignored, and blank text is skipped so it raises no warning.
            if (DA.GetData(0, ref profileName)
                && Params.Input[0].SourceCount > 0
                && !string.IsNullOrWhiteSpace(profileName))
            {
                // No inline definition is passed here, so resolution rests on the name alone; a
                // null result gives a warning and leaves the asset key out, keeping the bezel's
                // own profile.
                var profile = ResolveBezelProfile(profileName);
                if (profile != null)
                    parameters["asset"] = profile;
                else
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                        $"Bezel profile not found: {profileName}. Use CONCAVE, STRAIGHT or CONVEX.");
            }
            // The 0.0 seeds never reach the dictionary: a key appears only for a wired input, so a
            // wired 0 is a real override while an unwired input is simply absent.
            double height = 0.0;
            if (DA.GetData(1, ref height) && Params.Input[1].SourceCount > 0)
                parameters["height"] = height;
            double width = 0.0;
            // Width is still stored under width when wired, even though its input description
            // marks it as no longer shaping the bezel.
            if (DA.GetData(2, ref width) && Params.Input[2].SourceCount > 0)
                parameters["width"] = width;
            double gemInside = 0.0;
            if (DA.GetData(3, ref gemInside) && Params.Input[3].SourceCount > 0)
                parameters["gemInside"] = gemInside;
            double girdleHeight = 0.0;
            if (DA.GetData(4, ref girdleHeight) && Params.Input[4].SourceCount > 0)
                parameters["girdleHeight"] = girdleHeight;
            double girdleWidth = 0.0;
            if (DA.GetData(5, ref girdleWidth) && Params.Input[5].SourceCount > 0)
                parameters["girdleWidth"] = girdleWidth;
            int support = 0;
            if (DA.GetData(6, ref support) && Params.Input[6].SourceCount > 0)
                parameters["support"] = support;
            double supportWidth = 0.0;
            if (DA.GetData(7, ref supportWidth) && Params.Input[7].SourceCount > 0)
                parameters["supportWidth"] = supportWidth;
            double supportThickness = 0.0;
            if (DA.GetData(8, ref supportThickness) && Params.Input[8].SourceCount > 0)
                parameters["supportThickness"] = supportThickness;
            double bottomWidth = 0.0;
            if (DA.GetData(9, ref bottomWidth) && Params.Input[9].SourceCount > 0)
                parameters["bottomWidth"] = bottomWidth;
            double wallAngle = 0.0;
            // The wall angle passes through as given in degrees; the -60 to 60 range in its
            // description is not enforced here.
            if (DA.GetData(10, ref wallAngle) && Params.Input[10].SourceCount > 0)
                parameters["wallAngle"] = wallAngle;
            double seatWidth = 0.0;
            if (DA.GetData(11, ref seatWidth) && Params.Input[11].SourceCount > 0)
                parameters["seatWidth"] = seatWidth;

            // With nothing wired this sends an empty dictionary rather than no data.
            DA.SetData(0, new Objects.GH_ParamsDictionary(parameters));
        }

        public override bool Read(GH_IO.Serialization.GH_IReader reader)
            => ArtisanGrasshopper.Components.Readers.Primary.ReaderIO.Read(this, reader, base.Read);

        /// <summary>
        /// Resolves a bezel profile by name from the catalog.
        /// </summary>
        private static ShapesKernel.Models.Asset ResolveBezelProfile(string name, string inline = null)
            => ArtisanGrasshopper.Components.Assets.AssetResolver.Resolve(
                ArtisanGrasshopper.Components.Assets.TypeOfAssetBackend.BEZEL_PROFILE, name, inline,
                ShapesKernel.Serializers.Backend.AssetRecord.BezelProfiles);

        public override GH_Exposure Exposure => GH_Exposure.obscure;
        protected override System.Drawing.Bitmap Icon => Properties.Resources.BEZEL_PARAMETERS;
        /// <summary>
        /// The GUID identifies the component in saved definitions, so changing it stops existing
        /// files from finding this component.
        /// </summary>
        public override Guid ComponentGuid => new Guid("A1BCA1D2-7A41-4E07-AB90-2E657F92A021");
    }
}
