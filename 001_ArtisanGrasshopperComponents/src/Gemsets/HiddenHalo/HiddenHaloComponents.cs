using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using GH_IO.Serialization;
using ArtisanGrasshopper.Components.Assets;
using ArtisanGrasshopper.Components.Shanks;
using ShapesKernel.Models;
using Resources = ArtisanGrasshopper.Properties.Resources;

namespace ArtisanGrasshopper.Components.Gemsets.HiddenHalo
{
    // The hidden halo has four parameter components:
    //   - Channel Params    -> the channel, with a Profile asset
    //   - Channel 2 Params  -> an optional second channel, gated by Enable
    //   - Gems Params       -> the stones, their setting mode and the shared prongs / scalloped cutters
    //   - Prongs Params     -> the centre-gem prongs (the basket-prong parameter block)
    //
    // They are dictionary components: any input the user does not wire falls back to the kernel
    // default, and the key order of the output comes from the spec list, not from the order the user
    // wired the inputs in.

    // ----------------------------------------------------------------- channel

    /// <summary>Channel parameters of a hidden halo, with a Profile asset.</summary>
    public class HiddenHaloChannelParamsComponent : ParamsDictionaryComponent
    {
        /// <summary>
        /// The defaults are read from a parameter set built with no profile asset, so the Profile
        /// spec carries no default value of its own and every number default comes from this
        /// instance.
        /// </summary>
        private static readonly HiddenHaloChannelParameters D = new HiddenHaloChannelParameters((ShapesKernel.Models.Asset)null);

        // The Profile sits first, where the asset key does.
        internal static readonly ParamSpec[] SpecList = SpecsFor(D);

        /// <summary>The channel parameter set with a Profile asset. Shared with the channel reader, which
        /// must accept the same keys.</summary>
        internal static ParamSpec[] SpecsFor(HiddenHaloChannelParameters d) => new[]
        {
            // A profile is an asset, not a number, found under CHANNEL_PROFILE.
            ParamSpec.Asset("profile", "Profile", "Profile", "Channel profile Asset (CHANNEL_PROFILE). Default: the 014 profile"),
            ParamSpec.Number("height", "Height", "Height", "Channel section height", d.Height),
            ParamSpec.Number("width", "Width", "Width", "Channel section width", d.Width),
            ParamSpec.Number("innerHeight", "Inner Height", "InnerH", "Depth of the groove the stones sit in", d.InnerHeight),
            ParamSpec.Number("innerWidth", "Inner Width", "InnerW", "Width of the groove the stones sit in", d.InnerWidth),
            ParamSpec.Number("brightCut", "Bright Cut", "BrightCut", "Bright cut around the stones", d.BrightCut),
            ParamSpec.Number("distanceToGem", "Distance To Gem", "Distance", "Radial gap between the centre gem girdle and the channel", d.DistanceToGem),
            ParamSpec.Number("rotation", "Rotation", "Rotation", "Section rotation in degrees; 90 is the hidden halo orientation", d.Rotation),
            ParamSpec.Number("positionZ", "Position Z", "PosZ", "How far below the girdle the channel sits; positive lowers it", d.PositionZ),
            ParamSpec.Number("filletFactor", "Fillet Factor", "Fillet", "Rounding of the channel corners (0-1)", d.FilletFactor),
        };

        /// <summary>
        /// The category and subcategory strings decide where the component appears on the ribbon.
        /// </summary>
        public HiddenHaloChannelParamsComponent()
            : base("Hidden Halo - Channel Params", "Hidden Halo Channel", "Channel parameters of a hidden halo", "Diamonds", "Gemsets") { }
        internal override ParamSpec[] Specs => SpecList;
        protected override string OutputName => "Channel Params";
        protected override string OutputNick => "Channel";
        public override GH_Exposure Exposure => GH_Exposure.obscure;
        protected override System.Drawing.Bitmap Icon => Resources.HALO_METAL;
        /// <summary>
        /// Grasshopper uses this GUID to find the component in saved documents, so it must never
        /// change once files have been saved with it.
        /// </summary>
        public override Guid ComponentGuid => new Guid("3B8E2D47-6A1C-4F59-9D2E-7C4B1A0F8E63");
    }

    /// <summary>Second channel of a double hidden halo: the same channel values as the first, plus an
    /// Enable switch.</summary>
    public class HiddenHaloChannel2ParamsComponent : ParamsDictionaryComponent
    {
        /// <summary>
        /// The second channel takes its defaults from the kernel's second-channel set rather than
        /// the first channel's. Unwired inputs on Channel 2 can therefore fall back to different
        /// values than on Channel 1.
        /// </summary>
        private static readonly HiddenHaloChannelParameters D = ShapesKernel.Models.HiddenHalo.DefaultSecondChannel((ShapesKernel.Models.Asset)null);

        // "enable" comes first; everything else is the channel spec set, shared with channel 1.
        internal static readonly ParamSpec[] SpecList = Channel2Specs();

        /// <summary>
        /// Enable is placed ahead of the shared specs. Moving it elsewhere would change the key
        /// order of the output and of the Channel 2 reader, which reads this same list.
        /// </summary>
        private static ParamSpec[] Channel2Specs()
        {
            var list = new List<ParamSpec>
            {
                ParamSpec.Boolean("enable", "Enable", "Enable", "Build the second channel; false keeps a single hidden halo", true),
            };
            list.AddRange(HiddenHaloChannelParamsComponent.SpecsFor(D));
            return list.ToArray();
        }

        public HiddenHaloChannel2ParamsComponent()
            : base("Hidden Halo - Channel 2 Params", "Hidden Halo Channel 2", "Second channel of a double hidden halo: Enable plus the channel parameters", "Diamonds", "Gemsets") { }
        internal override ParamSpec[] Specs => SpecList;
        protected override string OutputName => "Channel 2 Params";
        protected override string OutputNick => "Channel 2";
        public override GH_Exposure Exposure => GH_Exposure.obscure;
        protected override System.Drawing.Bitmap Icon => Resources.HALO_METAL;
        /// <summary>
        /// Must stay distinct from the first channel's GUID and unchanged once saved files use it.
        /// </summary>
        public override Guid ComponentGuid => new Guid("D4A7F1C3-9B2E-4E68-8C15-3F6A0D7B2E49");
    }

    // -------------------------------------------------------------------- gems

    /// <summary>The small stones of a hidden halo and, for SHARED and SCALLOPED, everything around them.
    /// Stones, setting mode, then the shared prongs, the scalloped cutters and the V-cutters (with their
    /// own Enable gate). Unwired, every value keeps the kernel default.</summary>
    public class HiddenHaloGemsParamsComponent : ParamsDictionaryComponent
    {
        /// <summary>
        /// Only used as the source of defaults. Shape and the cutter shape are turned into text
        /// with ToString, so their defaults appear as enum names.
        /// </summary>
        private static readonly HiddenHaloGemsParameters D = new HiddenHaloGemsParameters();

        /// <summary>
        /// This order is the output key order and is shared with the gems reader. The groups are
        /// stones, setting mode, SHARED, SCALLOPED and V-cutters; a new key belongs in its group.
        /// </summary>
        internal static readonly ParamSpec[] SpecList = new[]
        {
            // The shape of the small stones in the halo: round, or a princess (square).
            ParamSpec.Text("shape", "Shape", "Shape", "Small stone shape: ROUND or PRINCESS", D.Shape.ToString()),
            ParamSpec.Number("gemSize", "Gem Size", "Size", "Small stone size", D.GemSize),
            ParamSpec.Number("minDistance", "Min Distance", "MinDist", "Minimum gap between adjacent stones", D.MinDistance),
            ParamSpec.Number("vertical", "Vertical", "Vertical", "Vertical offset of the stones in the channel", D.Vertical),
            ParamSpec.Boolean("forceEvenNumber", "Force Even Number", "Even", "Keep the stone count even", D.ForceEvenNumber),
            ParamSpec.Boolean("removeGemsOnProngs", "Remove Gems On Prongs", "RemoveOnProngs", "Drop the stones a centre prong runs through and leave their slot solid (default true on the Hidden Halo component)", true),
            ParamSpec.Text("typeProng", "Setting Mode", "Setting", "How the stones are held: NONE (channel), SHARED (prongs) or SCALLOPED", D.TypeProng),

            // SHARED only.
            ParamSpec.Number("gemInside", "Gem Inside", "GemIn", "Shared prongs: how far they bite into the stones", D.GemInside),
            ParamSpec.Number("prongHeight", "Prong Height", "ProngH", "Shared prongs: height", D.ProngHeight),
            ParamSpec.Number("extensionForManufacturing", "Extension For Manufacturing", "Extension", "Shared prongs: extra length in manufacturing mode", D.ExtensionForManufacturing),
            ParamSpec.Number("prongDistance", "Prong Distance", "ProngDist", "Shared prongs: distance between the pair", D.ProngDistance),
            ParamSpec.Boolean("automaticProngSize", "Automatic Prong Size", "AutoProng", "Shared prongs: size them from the stones", D.AutomaticProngSize),
            ParamSpec.Number("prongExternalDiameter", "Prong External Diameter", "ProngExtD", "Shared prongs: outer diameter when not automatic", D.ProngExternalDiameter),
            ParamSpec.Number("prongInternalDiameter", "Prong Internal Diameter", "ProngIntD", "Shared prongs: inner diameter when not automatic", D.ProngInternalDiameter),

            // SCALLOPED only.
            ParamSpec.Boolean("booleanCutters", "Boolean Cutters", "Boolean", "Scalloped: carve the cutters out of the channel", D.BooleanCutters),
            ParamSpec.Boolean("enableScallopRemoveChannel", "Remove Channel", "RemoveChannel", "Scalloped: strip the channel groove", D.EnableScallopRemoveChannel),
            ParamSpec.Number("cuttersStartHeight", "Cutters Start Height", "CutStartH", "Scalloped cutters: start height", D.Cutters.StartHeight),
            ParamSpec.Number("cuttersStartWidth", "Cutters Start Width", "CutStartW", "Scalloped cutters: start width", D.Cutters.StartWidth),
            ParamSpec.Number("cuttersEndHeight", "Cutters End Height", "CutEndH", "Scalloped cutters: end height", D.Cutters.EndHeight),
            ParamSpec.Number("cuttersEndWidth", "Cutters End Width", "CutEndW", "Scalloped cutters: end width", D.Cutters.EndWidth),
            ParamSpec.Number("cuttersLength", "Cutters Length", "CutLength", "Scalloped cutters: length", D.Cutters.Length),
            ParamSpec.Number("cuttersOverGirdle", "Cutters Over Girdle", "CutOverG", "Scalloped cutters: move in Z", D.Cutters.OverGirdle),
            ParamSpec.Number("cuttersOverGirdleMiddle", "Cutters Over Girdle Middle", "CutOverGMid", "Scalloped cutters: move the middle in Z", D.Cutters.OverGirdleMiddle),
            ParamSpec.Text("cuttersShape", "Cutters Shape", "CutShape", "Scalloped cutters: U_SHAPE or V_SHAPE", D.Cutters.Shape.ToString()),
            ParamSpec.Number("cuttersShapeFactor", "Cutters Shape Factor", "CutFactor", "Scalloped cutters: shape scale", D.Cutters.ShapeFactor),

            // The V-cutters; the Enable gate is their own on and off switch, so the Gems Params
            // component carries the V-cutters without needing a second component.
            ParamSpec.Boolean("vcuttersEnable", "V-Cutters Enable", "VCutOn", "Scalloped: add the V-cutters", D.VCutters.Enable),
            ParamSpec.Number("vcuttersStartHeight", "V-Cutters Start Height", "VCutStartH", "Scalloped V-cutters: start height", D.VCutters.StartHeight),
            ParamSpec.Number("vcuttersStartWidth", "V-Cutters Start Width", "VCutStartW", "Scalloped V-cutters: start width", D.VCutters.StartWidth),
            ParamSpec.Number("vcuttersEndHeight", "V-Cutters End Height", "VCutEndH", "Scalloped V-cutters: end height", D.VCutters.EndHeight),
            ParamSpec.Number("vcuttersEndWidth", "V-Cutters End Width", "VCutEndW", "Scalloped V-cutters: end width", D.VCutters.EndWidth),
            ParamSpec.Number("vcuttersLength", "V-Cutters Length", "VCutLength", "Scalloped V-cutters: length", D.VCutters.Length),
            ParamSpec.Number("vcuttersOverGirdle", "V-Cutters Over Girdle", "VCutOverG", "Scalloped V-cutters: move in Z", D.VCutters.OverGirdle),
        };

        /// <summary>
        /// All inputs are shown whatever the setting mode, and the mode-specific groups only matter
        /// when typeProng selects them.
        /// </summary>
        public HiddenHaloGemsParamsComponent()
            : base("Hidden Halo - Gems Params", "Hidden Halo Gems", "Small stone parameters of a hidden halo: stones, setting mode, shared prongs and scalloped cutters", "Diamonds", "Gemsets") { }
        internal override ParamSpec[] Specs => SpecList;
        protected override string OutputName => "Gems Params";
        protected override string OutputNick => "Gems";
        public override GH_Exposure Exposure => GH_Exposure.obscure;
        protected override System.Drawing.Bitmap Icon => Resources.HALO_GEMS;
        /// <summary>
        /// Grasshopper uses this GUID to find the component in saved documents, so keep it stable.
        /// </summary>
        public override Guid ComponentGuid => new Guid("5D1F7A92-8C3E-4B06-A7F1-2E9D6C4B8A15");
    }

    // ------------------------------------------------------------------ prongs

    /// <summary>The centre-gem prongs of a hidden halo: the basket-prong parameter block, which the hidden
    /// halo applies to its own centre gem.</summary>
    public class HiddenHaloProngsParamsComponent : ParamsDictionaryComponent
    {
        /// <summary>
        /// The defaults come from the hidden halo's own prong set, not from a generic basket-prong
        /// default, so they match what the halo builds when nothing is wired.
        /// </summary>
        private static readonly ElementGemsetBasketProngParameters D = ShapesKernel.Models.HiddenHalo.DefaultProng((ShapesKernel.Models.Asset)null);

        /// <summary>
        /// Mode, style and offset take literal defaults ("CIRCLE", "BEND", 0.0) rather than values
        /// read from the kernel set. Every other default follows the kernel. The prongs reader uses
        /// this same list.
        /// </summary>
        internal static readonly ParamSpec[] SpecList = new[]
        {
            // 3, 4, 5 or 6 prongs around the gem. Negative rotates the set; 0 builds none.
            ParamSpec.Integer("number", "Number", "Number", "Prongs around the gem: 3, 4, 5 or 6 (negative rotates the set, 0 for none)", D.Number),

            // Circle - a round section; Claw - a tip bent over the gem, shaped by the Claw inputs below.
            ParamSpec.Text("mode", "Mode", "Mode", "CIRCLE for a round section, CLAW for a tip bent over the gem", "CIRCLE"),

            // The section's diameters: tip and bottom.
            ParamSpec.Number("diameterTop", "Diameter", "Diameter", "Section diameter at the tip", D.DiameterTop),
            ParamSpec.Number("diameterBottom", "Bottom Diameter", "BottomD", "Section diameter at the bottom", D.DiameterBottom),

            // The prong's vertical extent.
            ParamSpec.Number("height", "Height", "Height", "Whole prong, tip to bottom; Height - Over Girdle lies under the girdle", D.Height),
            ParamSpec.Number("heightOverGirdle", "Over Girdle", "OverGirdle", "How far the tip rises above the girdle", D.HeightOverGirdle),

            // How far the tip reaches into the stone.
            ParamSpec.Number("gemInside", "Gem Inside", "GemIn", "How far the tip bites into the gem", D.GemInside),

            // How close the bottoms of the prongs come to each other; 0 brings them together.
            ParamSpec.Number("offset", "Offset", "Offset", "Radius the prong bottoms stop at around the gem centre; 0 brings them together", 0.0),

            // Circle ----------------------------------------------------------
            // Section rotation in degrees.
            ParamSpec.Number("rotation", "Rotation", "Rotation", "Section rotation in degrees (CIRCLE)", D.Rotation),
            // The dome of the tip's end.
            ParamSpec.Number("capBump", "Cap Bump", "CapBump", "Dome of the tip (CIRCLE)", D.CapBump),
            ParamSpec.Number("extensionForManufacturing", "Extension For Manufacturing", "Extension", "Extra tip length in manufacturing mode", D.ExtensionForManufacturing),

            // Claw ------------------------------------------------------------
            // STRAIGHT, BEND (a curve into the gem) or STEPPED (a jog over the stone).
            ParamSpec.Text("style", "Style", "Style", "STRAIGHT, BEND (curved) or STEPPED", "BEND"),
            ParamSpec.Number("stepDepth", "Step", "Step", "STEPPED: vertical run under the girdle before the jog", D.StepDepth),
            // How gently the jog bends, 0-100.
            ParamSpec.Number("stepSmoothness", "Step Smoothness", "StepSmooth", "STEPPED: how gently the jog bends, 0-100", D.StepSmoothness),
            // Claw: how far the tip sits over the gem.
            ParamSpec.Number("capClawGemInside", "Claw Gem Inside", "ClawGemIn", "CLAW: how far the tip reaches over the gem", D.CapClawGemInside),
            // Claw: the tip's vertical offset.
            ParamSpec.Number("capClawHeight", "Claw Height", "ClawH", "CLAW: vertical offset of the tip", D.CapClawHeight),
            // Claw: the tip direction, 10-60.
            ParamSpec.Number("capClawTension", "Claw Tip Direction", "ClawTip", "CLAW: tip direction, 10-60", D.CapClawTension),
            // Claw: how late the hook starts bending, as a percent of the shaft.
            ParamSpec.Integer("capClawOnCurve", "Claw Smoothness", "ClawSmooth", "CLAW: where the hook starts, as a percent of the shaft, 1-30", D.CapClawOnCurve),

            // Post support between the prong bottoms.
            ParamSpec.Text("support", "Support", "Support", "Post support between the prong bottoms: NONE, SINGLE or DOUBLE", D.Support),
            ParamSpec.Number("supportWidth", "Support Width", "SupportW", "Post support width", D.SupportWidth),
            ParamSpec.Number("supportThickness", "Support Height", "SupportH", "Post support height", D.SupportThickness),
        };

        /// <summary>
        /// The category and subcategory strings decide where the component appears on the ribbon.
        /// </summary>
        public HiddenHaloProngsParamsComponent()
            : base("Hidden Halo - Prongs Params", "Hidden Halo Prongs", "Centre-gem prong parameters of a hidden halo (Basket prongs on the halo)", "Diamonds", "Gemsets") { }
        internal override ParamSpec[] Specs => SpecList;
        protected override string OutputName => "Prongs Params";
        protected override string OutputNick => "Prongs";
        public override GH_Exposure Exposure => GH_Exposure.obscure;
        protected override System.Drawing.Bitmap Icon => Resources.BASKET_PRONGS;
        /// <summary>
        /// Grasshopper uses this GUID to find the component in saved documents, so keep it stable.
        /// </summary>
        public override Guid ComponentGuid => new Guid("9A4C6E18-2B7D-4F3A-8E5C-1D0F9B7A6C24");
    }

    // --- Readers ------------------------------------------------------------

    /// <summary>Reads the channel values of a hidden halo from a scheme dictionary; the Profile asset is
    /// looked up by name among the channel profile assets.</summary>
    public class HiddenHaloChannelReaderComponent : ParamsDictionaryReaderComponent
    {
        public HiddenHaloChannelReaderComponent()
            : base("Hidden Halo Channel Reader", "HiddenHaloChannelReader", "Reads the channel values of a hidden halo from a scheme dictionary or JSON.", "Readers", "Gemsets") { }
        /// <summary>
        /// The reader reuses the channel's SpecList, so it accepts exactly the keys that the
        /// Channel Params component emits.
        /// </summary>
        internal override ParamSpec[] Specs => HiddenHaloChannelParamsComponent.SpecList;
        /// <summary>
        /// This prefix separates the channel's keys from those of the other readers, so each prefix
        /// must stay distinct from the others.
        /// </summary>
        protected override string SchemePrefix => "hidden_halo_channel_";

        /// <summary>
        /// The saved profile is a name. It is resolved only among the CHANNEL_PROFILE assets, so a
        /// name belonging to another asset type is not found here.
        /// </summary>
        protected override ShapesKernel.Models.Asset ResolveAsset(string key, string name) =>
            ArtisanGrasshopper.Components.Shanks.ParamsDictionaryReaderComponent.AssetByName(
                ArtisanGrasshopper.Components.Assets.AssetsLocalService.GetAssetByType(
                    ArtisanGrasshopper.Components.Assets.TypeOfAssetBackend.CHANNEL_PROFILE), name);
        public override GH_Exposure Exposure => GH_Exposure.hidden;
        protected override System.Drawing.Bitmap Icon => Resources.HALO_METAL;
        public override Guid ComponentGuid => new Guid("6E2A9C53-4D8B-4A17-B3F6-8C1E5D7A9B40");
    }

    /// <summary>Reads the second channel of a hidden halo - its Enable gate and channel values - from a
    /// scheme dictionary.</summary>
    public class HiddenHaloChannel2ReaderComponent : ParamsDictionaryReaderComponent
    {
        public HiddenHaloChannel2ReaderComponent()
            : base("Hidden Halo Channel 2 Reader", "HiddenHaloChannel2Reader", "Reads the second channel of a hidden halo (enable and channel values) from a scheme dictionary or JSON.", "Readers", "Gemsets") { }
        /// <summary>
        /// Reading Channel 2's list means "enable" is accepted as well as the channel keys.
        /// </summary>
        internal override ParamSpec[] Specs => HiddenHaloChannel2ParamsComponent.SpecList;
        /// <summary>
        /// Distinct from "hidden_halo_channel_", so values from the first and second channel do not
        /// collide in one scheme.
        /// </summary>
        protected override string SchemePrefix => "hidden_halo_channel2_";

        /// <summary>
        /// The same CHANNEL_PROFILE lookup as the first channel reader, since both channels share
        /// the profile key.
        /// </summary>
        protected override ShapesKernel.Models.Asset ResolveAsset(string key, string name) =>
            ArtisanGrasshopper.Components.Shanks.ParamsDictionaryReaderComponent.AssetByName(
                ArtisanGrasshopper.Components.Assets.AssetsLocalService.GetAssetByType(
                    ArtisanGrasshopper.Components.Assets.TypeOfAssetBackend.CHANNEL_PROFILE), name);
        public override GH_Exposure Exposure => GH_Exposure.hidden;
        protected override System.Drawing.Bitmap Icon => Resources.HALO_METAL;
        public override Guid ComponentGuid => new Guid("7B3E9D25-1F6C-4A84-92D7-5E0C8B4A6F13");
    }

    /// <summary>Reads the small stone values of a hidden halo from a scheme dictionary.</summary>
    public class HiddenHaloGemsReaderComponent : ParamsDictionaryReaderComponent
    {
        /// <summary>
        /// No ResolveAsset override appears here because the gems spec list holds no asset entries.
        /// </summary>
        public HiddenHaloGemsReaderComponent()
            : base("Hidden Halo Gems Reader", "HiddenHaloGemsReader", "Reads the small stone values of a hidden halo from a scheme dictionary or JSON.", "Readers", "Gemsets") { }
        internal override ParamSpec[] Specs => HiddenHaloGemsParamsComponent.SpecList;
        protected override string SchemePrefix => "hidden_halo_gems_";
        public override GH_Exposure Exposure => GH_Exposure.hidden;
        protected override System.Drawing.Bitmap Icon => Resources.HALO_GEMS;
        public override Guid ComponentGuid => new Guid("1C7B3F86-9E2D-4C58-A6B4-3F0D8E2C7A91");
    }

    /// <summary>Reads the centre-gem prong values of a hidden halo from a scheme dictionary.</summary>
    public class HiddenHaloProngsReaderComponent : ParamsDictionaryReaderComponent
    {
        /// <summary>
        /// No ResolveAsset override appears here because the prongs spec list holds no asset
        /// entries.
        /// </summary>
        public HiddenHaloProngsReaderComponent()
            : base("Hidden Halo Prongs Reader", "HiddenHaloProngsReader", "Reads the centre-gem prong values of a hidden halo from a scheme dictionary or JSON.", "Readers", "Gemsets") { }
        internal override ParamSpec[] Specs => HiddenHaloProngsParamsComponent.SpecList;
        protected override string SchemePrefix => "hidden_halo_prongs_";
        public override GH_Exposure Exposure => GH_Exposure.hidden;
        protected override System.Drawing.Bitmap Icon => Resources.BASKET_PRONGS;
        public override Guid ComponentGuid => new Guid("8F5D2B61-3C9A-4E07-9B1D-6A4F2C8E3D57");
    }
}
