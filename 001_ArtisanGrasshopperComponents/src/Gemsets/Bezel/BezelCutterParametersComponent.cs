/*
 * Collects cutter settings for a bezel into a dictionary that ArtisanBezelComponent lays over the
 * cutters from its JSON record. Only inputs that are actually wired add a key. An empty dictionary
 * therefore changes nothing, and a partial one changes just those fields. The profile name is
 * resolved to an Asset among the closed cutter profiles before it is stored; an unknown name adds
 * a warning and no key.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ShapesKernel.Models;

namespace ArtisanGrasshopper.Components.Gemsets.Bezel
{
    public class BezelCutterParametersComponent : GH_Component
    {
        public BezelCutterParametersComponent()
            : base("Bezel - Cutter Parameters", "Bezel Cutters",
                "Define the cutter parameters for a bezel",
                "Diamonds", "Gemsets")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Every input is optional: a connected one overrides the JSON input, an
            // empty one leaves the bezel's own value in place.
            pManager.AddBooleanParameter("Enable", "Enable", "Enable cutters. Not wired = the bezel keeps its own value.", GH_ParamAccess.item);
            pManager.AddTextParameter("Profile", "Profile", "Cutter profile: ROUNDED, SQUARE or SHARP. Not wired = the bezel keeps its own profile.", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Number", "Number", "Number of cutters. Not wired = the bezel keeps its own value.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Width", "Width", "Cutter width. Not wired = the bezel keeps its own value.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Height", "Height", "Cutter height. Not wired = the bezel keeps its own value.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Rotation", "Rotation", "Rotation. Not wired = the bezel keeps its own value.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Rotation V", "Rotation V", "Vertical rotation. Not wired = the bezel keeps its own value.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Rotation Global", "Rotation Global", "Global rotation. Not wired = the bezel keeps its own value.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Move In Vertical", "Move In Vertical", "Move in vertical. Not wired = the bezel keeps its own value.", GH_ParamAccess.item);
            // All nine inputs, indices 0 to 8, are optional. The numeric indices in SolveInstance
            // follow this registration order.
            for (int i = 0; i <= 8; i++) pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Cutter Parameters", "Cutters", "Bezel cutter parameters", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;

            // The zero and false locals are only placeholders for GetData. They reach the
            // dictionary only when a read succeeds, so an unwired Number never writes 0 cutters.
            var dict = new Dictionary<string, object>();
            string profileInput = null;
            bool cutterEnable = false;
            int cutterNumber = 0;
            double cutterWidth = 0;
            double cutterHeight = 0;
            double cutterRotation = 0;
            double cutterRotationV = 0;
            double cutterRotationGlobal = 0;
            double cutterMoveInVertical = 0;

            // SourceCount > 0 requires an actual wire. A value stored in the input itself makes
            // GetData succeed but is still ignored, so only wired values override the bezel.
            if (DA.GetData(0, ref cutterEnable) && Params.Input[0].SourceCount > 0) dict["enable"] = cutterEnable;

            // A wired profile that is empty or whitespace is skipped, just like an unwired one.
            if (DA.GetData(1, ref profileInput) && Params.Input[1].SourceCount > 0 && !string.IsNullOrWhiteSpace(profileInput))
            {
                var asset = ResolveCutterProfile(profileInput);
                if (asset != null) dict["asset"] = asset;
                else AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Cutter profile not found: {profileInput}. Use ROUNDED, SQUARE or SHARP.");
            }
            // Example: with only Number wired to 6 and Width to 0.8, the output is {number: 6,
            // width: 0.8}. The bezel keeps the JSON record's enable, profile and rotations.
            if (DA.GetData(2, ref cutterNumber) && Params.Input[2].SourceCount > 0) dict["number"] = cutterNumber;

            if (DA.GetData(3, ref cutterWidth) && Params.Input[3].SourceCount > 0) dict["width"] = cutterWidth;

            if (DA.GetData(4, ref cutterHeight) && Params.Input[4].SourceCount > 0) dict["height"] = cutterHeight;

            if (DA.GetData(5, ref cutterRotation) && Params.Input[5].SourceCount > 0) dict["rotation"] = cutterRotation;

            if (DA.GetData(6, ref cutterRotationV) && Params.Input[6].SourceCount > 0) dict["rotationV"] = cutterRotationV;

            if (DA.GetData(7, ref cutterRotationGlobal) && Params.Input[7].SourceCount > 0) dict["rotationGlobal"] = cutterRotationGlobal;

            if (DA.GetData(8, ref cutterMoveInVertical) && Params.Input[8].SourceCount > 0) dict["moveInVertical"] = cutterMoveInVertical;

            // The same dictionary shape comes out even when it is empty. In that case the bezel's
            // cutters stay exactly as the record set them.
            DA.SetData(0, new Objects.GH_ParamsDictionary(dict));
        }

        /// <summary>
        /// This component passes no inline asset text, so the name alone selects among the closed
        /// cutter profiles. A null result makes the caller warn and leave the asset key out.
        /// </summary>
        private static Asset ResolveCutterProfile(string name, string inline = null)
            => Assets.AssetResolver.Resolve(Assets.TypeOfAssetBackend.CLOSED_PROFILE, name, inline,
                ShapesKernel.Serializers.Backend.AssetRecord.ClosedCutterProfiles);

        public override GH_Exposure Exposure => GH_Exposure.obscure;

        protected override Bitmap Icon => Properties.Resources.BEZEL_CUTTER;

        public override Guid ComponentGuid => new Guid("A1BCA1D2-8B99-41EE-8C89-1C2EF5DC26FB");
    }
}
