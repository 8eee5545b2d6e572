/*
 * Describes the gem, prong, cutter and drill settings of a Bypass shank to the shared
 * section-reader base through two static field tables. The main list is returned by Fields and
 * three further entries by TrailingFields. Each entry pairs a bypass_gems_ key, a display name and
 * nickname, a description and, as its last argument, a connector key such as typeProng or
 * cuttersEnable. AddConnectorDefaults works only on the connector dictionary. When a setting mode
 * is present but no cutter flag has been given, it derives cuttersEnable from that mode, so
 * scalloped settings get cutters unless the caller set the flag.
 */
using System;
using System.Collections.Generic;

namespace ArtisanGrasshopper.Components.Shanks.Bypass
{
    /// <summary>
    /// Reader for the gem, prong, cutter and drill sections of a Bypass shank.
    /// </summary>
    public class BypassGemsReaderComponent : BypassSectionReaderComponent
    {
        /// <summary>
        /// Initializes the Gems reader component.
        /// </summary>
        public BypassGemsReaderComponent()
            : base(
                "Bypass Gems Reader",
                "BypassGems",
                "Reads the gem, prong, cutter and drill parameters of a Bypass shank from its Bypass dictionary."
            )
        {
        }

        /// <summary>
        /// Returns the static Table shared by every instance. All readers of this section see the
        /// same 49 entries in the same order.
        /// </summary>
        internal override BypassField[] Fields => Table;

        /// <inheritdoc />
        protected override string ConnectorTarget => "Bypass - Gems Params";

        /// <summary>
        /// Returns the three entries kept apart from Table: remove channel, automatic prong
        /// distance and prong centre distance. All three concern the SHARED and SCALLOPED modes.
        /// </summary>
        internal override BypassField[] TrailingFields => Trailing;

        /// <inheritdoc />
        protected override void AddConnectorDefaults(Newtonsoft.Json.Linq.JObject obj, Dictionary<string, object> connector)
        {
            // An explicit cuttersEnable is left untouched, even when it disagrees with the setting
            // mode. Nothing is done when typeProng is absent, since there is then no mode to
            // derive the default from.
            if (connector.ContainsKey("cuttersEnable") || !connector.ContainsKey("typeProng"))
                return;
            // The setting mode is trimmed and compared case-insensitively. For example, "
            // scalloped " gives true, while "SHARED", "FLUSH" or "NONE" gives false, so cutters
            // default on only for SCALLOPED. The result is stored as a bool under the same
            // cuttersEnable key that the Cutters Enable field in Table uses.
            connector["cuttersEnable"] = string.Equals(Convert.ToString(connector["typeProng"])?.Trim(), "SCALLOPED", StringComparison.OrdinalIgnoreCase);
        }

        /// <inheritdoc />
        public override Guid ComponentGuid => new Guid("B7C4E2A9-5D18-4F6B-9A3E-2C7D1F8B4E32");

        /// <summary>
        /// Main field list of the section, 49 entries grouped as gem layout, gradient sizes,
        /// prongs, cutters, V cutters and drill. Connector keys mostly echo the field names, but
        /// some differ: Inner Depth uses innerHeight, Gem Vertical uses vertical and Setting Mode
        /// uses typeProng. AddConnectorDefaults reads typeProng and writes cuttersEnable by name,
        /// so renaming either key here breaks that default.
        /// </summary>
        internal static readonly BypassField[] Table =
        {
            BypassField.Boolean("bypass_gems_enable", "Enable", "Enable", "Place gems on the arms.", "enable"),
            BypassField.Number("bypass_gems_angle", "Angle", "Angle", "Arc covered by the gems, degrees.", "angle"),
            BypassField.Number("bypass_gems_gem_size_initial", "Gem Size", "Gem Size", "Gem diameter (no gradient), mm.", "gemSize"),
            BypassField.Number("bypass_gems_min_distance", "Min Distance", "Min Distance", "Minimum spacing between gems, mm.", "minDistance"),
            BypassField.Text("bypass_gems_gem_shape", "Gem Shape", "Gem Shape", "Gem shape (ROUND, PRINCESS...).", "gemShape"),
            BypassField.Number("bypass_gems_gem_vertical", "Gem Vertical", "Gem Vertical", "Vertical adjustment of the gems, mm.", "vertical"),
            BypassField.Number("bypass_gems_inner_width", "Inner Width", "Inner Width", "Seat width, mm.", "innerWidth"),
            BypassField.Number("bypass_gems_inner_depth", "Inner Depth", "Inner Depth", "Seat depth, mm.", "innerHeight"),
            BypassField.Number("bypass_gems_bright_cut", "Bright Cut", "Bright Cut", "Bright cut, mm.", "brightCut"),
            BypassField.Number("bypass_gems_margin", "Margin", "Margin", "Margin at the ends of the run, mm.", "margin"),
            BypassField.Text("bypass_gems_setting_mode", "Setting Mode", "Setting Mode", "FLUSH (no channel), NONE (channel), SHARED (prongs) or SCALLOPED.", "typeProng"),
            BypassField.Boolean("bypass_gems_gradient_enable", "Gem Gradient", "Gem Gradient", "Gem sizes graduated along the run.", "gemGradient"),
            BypassField.Integer("bypass_gems_gradient_points", "Gem Gradient Points", "Gem Gradient Points", "2 or 3 gradient points.", "gemGradientPoints"),
            BypassField.Number("bypass_gems_gem_size_start", "Gem Size Start", "Gem Size Start", "Gradient: size at the start, mm.", "gemSizeStart"),
            BypassField.Number("bypass_gems_gem_size_middle", "Gem Size Middle", "Gem Size Middle", "Gradient: size in the middle, mm.", "gemSizeMiddle"),
            BypassField.Number("bypass_gems_gem_size_end", "Gem Size End", "Gem Size End", "Gradient: size at the end, mm.", "gemSizeEnd"),
            BypassField.Number("bypass_gems_gem_size_middle_position", "Gem Size Middle Position", "Gem Size Middle Position", "Gradient: where the middle size sits (0-1).", "gemSizeMiddlePosition"),
            BypassField.Number("bypass_gems_prong_gem_inside", "Prong Gem Inside", "Prong Gem Inside", "Prong bite into the gem, mm.", "gemInside"),
            BypassField.Number("bypass_gems_prong_diameter", "Prong Diameter", "Prong Diameter", "Prong diameter, mm.", "prongDiameter"),
            BypassField.Number("bypass_gems_prong_height", "Prong Height", "Prong Height", "Prong height, mm.", "prongHeight"),
            BypassField.Number("bypass_gems_prong_extension_for_mfg", "Prong Extension For Mfg", "Prong Extension For Mfg", "Prong extension in MANUFACTURING mode, mm.", "extensionForManufacturing"),
            BypassField.Boolean("bypass_gems_prong_automatic_diameter", "Prong Automatic Diameter", "Prong Automatic Diameter", "Prong diameter from the gem size.", "automaticProngDiameter"),
            BypassField.Number("bypass_gems_prong_grow", "Prong Grow", "Prong Grow", "Prong growth along the run.", "prongGrow"),
            BypassField.Number("bypass_gems_prong_min_diameter", "Prong Min Diameter", "Prong Min Diameter", "Smallest prong diameter, mm.", "prongMinDiameter"),
            BypassField.Integer("bypass_gems_end_prong_count", "End Prong Count", "End Prong Count", "Prongs at the end of the run.", "endProngCount"),
            BypassField.Number("bypass_gems_prong_spacing", "Prong Spacing", "Prong Spacing", "Prong spacing, mm.", "prongSpacing"),
            BypassField.Number("bypass_gems_prong_distance", "Prong Distance", "Prong Distance", "Prong distance, mm.", "prongDistance"),
            BypassField.Boolean("bypass_gems_cutters_enable", "Cutters Enable", "Cutters Enable", "Generate the gem cutters.", "cuttersEnable"),
            BypassField.Number("bypass_gems_cutters_start_height", "Cutters Start Height", "Cutters Start Height", "Cutter start height, mm.", "cuttersStartHeight"),
            BypassField.Number("bypass_gems_cutters_start_width", "Cutters Start Width", "Cutters Start Width", "Cutter start width, mm.", "cuttersStartWidth"),
            BypassField.Number("bypass_gems_cutters_end_height", "Cutters End Height", "Cutters End Height", "Cutter end height, mm.", "cuttersEndHeight"),
            BypassField.Number("bypass_gems_cutters_end_width", "Cutters End Width", "Cutters End Width", "Cutter end width, mm.", "cuttersEndWidth"),
            BypassField.Text("bypass_gems_cutters_shape", "Cutters Shape", "Cutters Shape", "Cutter shape.", "cuttersShape"),
            BypassField.Number("bypass_gems_cutters_length", "Cutters Length", "Cutters Length", "Cutter length, mm.", "cuttersLength"),
            BypassField.Number("bypass_gems_cutters_move_in_z", "Cutters Move In Z", "Cutters Move In Z", "Cutter over girdle, mm.", "cuttersMoveInZ"),
            BypassField.Number("bypass_gems_cutters_move_middle_in_z", "Cutters Move Middle In Z", "Cutters Move Middle In Z", "Cutter over girdle in the middle, mm.", "cuttersMoveMiddleInZ"),
            BypassField.Number("bypass_gems_cutters_shape_scale", "Cutters Shape Scale", "Cutters Shape Scale", "Cutter shape factor.", "cuttersShapeScale"),
            BypassField.Boolean("bypass_gems_vcutters_enable", "VCutters Enable", "VCutters Enable", "Generate the V cutters.", "vCuttersEnable"),
            BypassField.Number("bypass_gems_vcutters_start_height", "VCutters Start Height", "VCutters Start Height", "V cutter start height, mm.", "vCuttersStartHeight"),
            BypassField.Number("bypass_gems_vcutters_start_width", "VCutters Start Width", "VCutters Start Width", "V cutter start width, mm.", "vCuttersStartWidth"),
            BypassField.Number("bypass_gems_vcutters_end_height", "VCutters End Height", "VCutters End Height", "V cutter end height, mm.", "vCuttersEndHeight"),
            BypassField.Number("bypass_gems_vcutters_end_width", "VCutters End Width", "VCutters End Width", "V cutter end width, mm.", "vCuttersEndWidth"),
            BypassField.Number("bypass_gems_vcutters_length", "VCutters Length", "VCutters Length", "V cutter length, mm.", "vCuttersLength"),
            BypassField.Number("bypass_gems_vcutters_move_in_z", "VCutters Move In Z", "VCutters Move In Z", "V cutter over girdle, mm.", "vCuttersMoveInZ"),
            BypassField.Boolean("bypass_gems_drill_enable", "Drill Enable", "Drill Enable", "Drill under the gems.", "drillEnable"),
            BypassField.Text("bypass_gems_drill_shape", "Drill Shape", "Drill Shape", "Drill shape (NONE, ROUND, QUAD...).", "drillShape"),
            BypassField.Number("bypass_gems_drill_width", "Drill Width", "Drill Width", "Drill width, mm.", "drillWidth"),
            BypassField.Number("bypass_gems_drill_height", "Drill Height", "Drill Height", "Drill height, mm.", "drillHeight"),
            BypassField.Boolean("bypass_gems_drill_allow_intersection", "Drill Allow Intersection", "Drill Allow Intersection", "Drills may intersect.", "drillAllowIntersection")
        };

        /// <summary>
        /// Extra fields for the shared-prong and scalloped settings, served through TrailingFields
        /// rather than Table. Per its description, a Prong Center Distance of 0 means a single
        /// prong on the centre line rather than a pair.
        /// </summary>
        internal static readonly BypassField[] Trailing =
        {
            BypassField.Boolean("bypass_gems_remove_channel", "Remove Channel", "Remove Channel", "SHARED and SCALLOPED: the channel under the stones is dropped.", "enableScallopRemoveChannel"),
            BypassField.Boolean("bypass_gems_prong_automatic_distance", "Prong Automatic Distance", "Prong Automatic Distance", "Shared prongs: the pair distance follows the gem size.", "automaticProngDistance"),
            BypassField.Number("bypass_gems_prong_center_distance", "Prong Center Distance", "Prong Center Distance", "Shared prongs: centre-to-centre distance of a pair, mm; 0 = a single prong on the centre line.", "prongCenterDistance")
        };
    }
}
