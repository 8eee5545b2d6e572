/*
 * Collects peghead settings from seventeen optional inputs into a string-keyed dictionary and
 * outputs it wrapped in a GH_ParamsDictionary. An input adds a key only when it has at least one
 * wire and GetData succeeds, so a value set inside a parameter without a wire is left out. Keys
 * are camelCase names such as numberOfProngs or galleryRail, the same keys
 * PegheadReaderComponent.BuildConnector produces. The profile is the one input not stored as read:
 * its text is first resolved to an Asset. The first nine inputs check the wire after reading; the
 * rest go through Wired before reading.
 */
using ArtisanGrasshopper.Properties;
using ArtisanGrasshopper.Components.Assets;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Objects;
using Grasshopper.Kernel;
using ShapesKernel.Models;
using ShapesKernel.Serializers.Backend;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace ArtisanGrasshopper.Components.Gemsets.Peghead
{
    /// <summary>
    /// Builds the peghead-parameters dictionary. Every input is optional:
    /// only the ones wired on the canvas end up in the dictionary.
    /// </summary>
    public class PegheadParametersComponent : GH_Component
    {
        public PegheadParametersComponent()
            : base(
                  "Peghead - Parameters",
                  "Peghead Params",
                  "Define the parameters for a peghead",
                  "Diamonds",
                  "Gemsets")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // The order of these Add calls fixes the indices 0 to 16 that SolveInstance reads by
            // number; inserting a parameter shifts every later index.
            pManager.AddBooleanParameter(
                "Enable", "Enable",
                "Enable peghead. Not wired = the peghead keeps its own value.",
                GH_ParamAccess.item);

            pManager.AddTextParameter(
                "Profile", "Profile",
                "Peghead profile: STRAIGHT, CONCAVE or CONVEX. Not wired = the peghead keeps its own profile.",
                GH_ParamAccess.item);

            pManager.AddIntegerParameter(
                "Number of Prongs", "Number of Prongs",
                "Number of prongs. Not wired = the peghead keeps its own value.",
                GH_ParamAccess.item);

            pManager.AddNumberParameter(
                "Height", "Height",
                "Peghead height. Not wired = the peghead keeps its own value.",
                GH_ParamAccess.item);

            pManager.AddNumberParameter(
                "Width", "Width",
                "Peghead width. Not wired = the peghead keeps its own value.",
                GH_ParamAccess.item);

            pManager.AddNumberParameter(
                "Thickness", "Thickness",
                "Peghead thickness. Not wired = the peghead keeps its own value.",
                GH_ParamAccess.item);

            pManager.AddNumberParameter(
                "Gem Inside", "Gem Inside",
                "Gem inside percentage. Not wired = the peghead keeps its own value.",
                GH_ParamAccess.item);

            pManager.AddNumberParameter(
                "Girdle Width", "Girdle Width",
                "Girdle width. Not wired = the peghead keeps its own value.",
                GH_ParamAccess.item);

            pManager.AddNumberParameter(
                "Over Girdle Height", "Over Girdle Height",
                "Height over girdle. Not wired = the peghead keeps its own value.",
                GH_ParamAccess.item);

            // Index 9: from here on, each input is read through Wired.
            pManager.AddNumberParameter(
                "Bottom Thickness", "Bottom Thickness",
                "Thickness of the prongs at the bottom, to taper them (Thickness is the one at the top). 0 = no taper. Not wired = the peghead keeps its own value.",
                GH_ParamAccess.item);

            pManager.AddNumberParameter(
                "Prong Rotation", "Prong Rotation",
                "Degrees the prongs are turned around the gem, from the positions its shape gives them. Not wired = the peghead keeps its own value.",
                GH_ParamAccess.item);

            pManager.AddBooleanParameter(
                "Seat", "Seat",
                "Cuts the seat of the gem into the prongs (use it with Gem Inside above 0). Not wired = the peghead keeps its own value.",
                GH_ParamAccess.item);

            // The 10 to 80 range appears only in this description; SolveInstance stores the number
            // as read.
            pManager.AddNumberParameter(
                "Seat Angle", "Seat Angle",
                "Angle of the seat below the girdle, 10 to 80 degrees (41 = a brilliant's pavilion). Not wired = the peghead keeps its own value.",
                GH_ParamAccess.item);

            pManager.AddBooleanParameter(
                "Gallery Rail", "Gallery Rail",
                "Adds a rail under the gem that ties the prongs together. Not wired = the peghead keeps its own value.",
                GH_ParamAccess.item);

            pManager.AddNumberParameter(
                "Rail Position", "Rail Position",
                "How far below the girdle the middle of the gallery rail is. 0 = a little above the middle of the body. Not wired = the peghead keeps its own value.",
                GH_ParamAccess.item);

            pManager.AddNumberParameter(
                "Rail Height", "Rail Height",
                "Height of the gallery rail. Not wired = the peghead keeps its own value.",
                GH_ParamAccess.item);

            pManager.AddNumberParameter(
                "Rail Width", "Rail Width",
                "Width of the gallery rail, measured in from the outside. Not wired = the peghead keeps its own value.",
                GH_ParamAccess.item);

            // All params optional — only the canvas wires are emitted to the dict.
            for (int i = 0; i <= 16; i++)
                pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // A single item: the whole dictionary goes out as one GH_ParamsDictionary.
            pManager.AddGenericParameter("Peghead Parameters", "Peghead", "Peghead parameters", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;
            // A new dictionary is built on each solve; with nothing wired it stays empty and is
            // still output.
            var dict = new Dictionary<string, object>();

            // Enable's local starts at true, but that value reaches the dictionary only when
            // GetData fills it from a wired source.
            bool boolValue = true;
            string textValue = null;
            int intValue = 0;
            double doubleValue = 0.0;

            // SourceCount counts wires only, so an Enable value typed into the parameter itself
            // adds no key.
            if (DA.GetData(0, ref boolValue))
                if (Params.Input[0].SourceCount > 0) dict["enable"] = boolValue;

            // Separate locals for inputs 9 to 16, each written only through Wired and GetData.
            double thicknessBottomValue = 0.0;
            double prongRotationValue = 0.0;
            double seatAngleValue = 0.0;
            double galleryPositionValue = 0.0;
            double galleryHeightValue = 0.0;
            double galleryWidthValue = 0.0;
            bool seatValue = false;
            bool galleryRailValue = false;

            // Blank or whitespace-only profile text is skipped with no message; any other text
            // must resolve to a peghead profile asset.
            if (DA.GetData(1, ref textValue))
                if (Params.Input[1].SourceCount > 0
                    && !string.IsNullOrWhiteSpace(textValue))
                {
                    // The resolved Asset, not the text, is stored under asset; an unknown name
                    // gives a warning and no key, and the rest of the dictionary is still built.
                    var profile = ResolvePegheadProfile(textValue);
                    if (profile != null)
                        dict["asset"] = profile;
                    else
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                            "Peghead profile not found: " + textValue
                            + ". Use STRAIGHT, CONCAVE or CONVEX.");
                }

            if (DA.GetData(2, ref intValue))
                if (Params.Input[2].SourceCount > 0) dict["numberOfProngs"] = intValue;

            // doubleValue is shared by inputs 3 to 8, but it is stored right after a successful
            // GetData for that same index, so a leftover value from an earlier input never lands
            // under another key.
            if (DA.GetData(3, ref doubleValue))
                if (Params.Input[3].SourceCount > 0) dict["height"] = doubleValue;

            if (DA.GetData(4, ref doubleValue))
                if (Params.Input[4].SourceCount > 0) dict["width"] = doubleValue;

            if (DA.GetData(5, ref doubleValue))
                if (Params.Input[5].SourceCount > 0) dict["thickness"] = doubleValue;

            if (DA.GetData(6, ref doubleValue))
                if (Params.Input[6].SourceCount > 0) dict["gemInside"] = doubleValue;

            if (DA.GetData(7, ref doubleValue))
                if (Params.Input[7].SourceCount > 0) dict["girdleWidth"] = doubleValue;

            if (DA.GetData(8, ref doubleValue))
                if (Params.Input[8].SourceCount > 0) dict["overGirdleHeight"] = doubleValue;

            // Wired runs first, so GetData is called only for inputs that have a wire.
            if (Wired(9) && DA.GetData(9, ref thicknessBottomValue))
                dict["thicknessBottom"] = thicknessBottomValue;

            if (Wired(10) && DA.GetData(10, ref prongRotationValue))
                dict["prongRotation"] = prongRotationValue;

            if (Wired(11) && DA.GetData(11, ref seatValue))
                dict["seat"] = seatValue;

            if (Wired(12) && DA.GetData(12, ref seatAngleValue))
                dict["seatAngle"] = seatAngleValue;

            if (Wired(13) && DA.GetData(13, ref galleryRailValue))
                dict["galleryRail"] = galleryRailValue;

            if (Wired(14) && DA.GetData(14, ref galleryPositionValue))
                dict["galleryPosition"] = galleryPositionValue;

            if (Wired(15) && DA.GetData(15, ref galleryHeightValue))
                dict["galleryHeight"] = galleryHeightValue;

            if (Wired(16) && DA.GetData(16, ref galleryWidthValue))
                dict["galleryWidth"] = galleryWidthValue;

            // Output 0 is the only output; it holds whichever of the seventeen keys were added
            // above.
            DA.SetData(0, new GH_ParamsDictionary(dict));
        }

        private bool Wired(int index)
        {
            // An index past the end of the input list returns false instead of throwing.
            return index < Params.Input.Count && Params.Input[index].SourceCount > 0;
        }

        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            // Loading from a saved file goes through ReaderIO.Read, which is handed this component
            // and base.Read.
            return ReaderIO.Read(this, reader, base.Read);
        }

        /// <summary>
        /// Resolves through AssetResolver with the PEGHEAD_PROFILE type and
        /// AssetRecord.PegheadProfiles; callers in this class pass only the name, so inline stays
        /// null.
        /// </summary>
        private static Asset ResolvePegheadProfile(string name, string inline = null) =>
            AssetResolver.Resolve(
                TypeOfAssetBackend.PEGHEAD_PROFILE,
                name,
                inline,
                AssetRecord.PegheadProfiles);

        public override GH_Exposure Exposure => GH_Exposure.obscure;
        protected override Bitmap Icon => Resources.PEGHEAD_PROFILE;
        public override Guid ComponentGuid => new("02F2DD3C-3812-4574-AE30-7A56ED7C22FA");
    }
}
