/*
 * Resolves ring and external profile assets and defines a set of Grasshopper reader components,
 * each reading one group of Two Rows Shank parameters. Every reader derives from
 * TwoRowsSectionReaderComponent and supplies three things: a static field list, a connector target
 * string and a fixed component GUID. In each field entry the first string is a dictionary key and
 * the last is a connector key. TwoRowsProfiles serves as the shared profile lookup. The top reader
 * calls it to fill in a default ring profile under the "asset" connector key when the connector
 * has none.
 */
using System;
using System.Linq;
using ArtisanGrasshopper.Components.Assets;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Newtonsoft.Json.Linq;
using ShapesKernel.Serializers.Backend;
using Asset = ShapesKernel.Models.Asset;

namespace ArtisanGrasshopper.Components.Shanks.TwoRowsShank
{
    /// <summary>
    /// Profile-resolution helpers shared by the Two Rows Shank
    /// components.
    ///
    /// Every shank section (top, mid, bottom, external) needs one ring
    /// or external profile, an <see cref="Asset"/> of type
    /// RING_PROFILE / EXTERNAL_RING_PROFILE.
    /// </summary>
    internal static class TwoRowsProfiles
    {
        /// <summary>
        /// Resolve an explicit ring profile, by name or inline JSON.
        /// </summary>
        public static Asset ResolveRingProfile(string name, string inline = null)
        {
            // Passes the RING_PROFILE type together with AssetRecord.RingProfiles to the shared
            // resolver. How the name and the inline JSON are weighed against each other is decided
            // inside AssetResolver, not here. The external variant below differs only in these two
            // arguments.
            return AssetResolver.Resolve(
                TypeOfAssetBackend.RING_PROFILE,
                name,
                inline,
                AssetRecord.RingProfiles
            );
        }

        /// <summary>
        /// Resolve an explicit external profile, by name or inline JSON.
        /// </summary>
        public static Asset ResolveExternalProfile(string name, string inline = null)
        {
            // Same call shape as ResolveRingProfile, but with the external profile type and the
            // external profile record. A caller that mixes up the two methods gets an asset of the
            // wrong type, not an error raised here.
            return AssetResolver.Resolve(
                TypeOfAssetBackend.EXTERNAL_RING_PROFILE,
                name,
                inline,
                AssetRecord.ExternalProfiles
            );
        }

        /// <summary>
        /// The default ring profile for a section whose param is left
        /// unbound. Picks the profile with id 141, falls back to the
        /// first profile whose semantic mentions "triangular", and
        /// returns <c>null</c> when none matches or no profile has been
        /// loaded at all.
        /// </summary>
        public static Asset DefaultRingProfile()
        {
            // Reads only the locally loaded assets of the ring profile type. Nothing is fetched or
            // resolved through AssetResolver, so the result depends on what has already been
            // loaded.
            Asset[] pool = AssetsLocalService.GetAssetByType(TypeOfAssetBackend.RING_PROFILE);
            // A null or empty pool ends the search at once, so neither lookup below runs against
            // missing data.
            if (pool == null || pool.Length == 0)
                return null;

            // Null entries in the pool are skipped rather than dereferenced. If several entries
            // share the id, the first one in pool order wins.
            Asset valid = pool.FirstOrDefault(a => a != null && a.Id == 141);
            // The fallback runs only when no entry has the preferred id. A null Semantic is
            // treated as an empty string, so it can never match and never throws. The match is a
            // case-insensitive substring test: a semantic of "Triangular comfort" matches, while
            // one without that word does not.
            return valid ?? pool.FirstOrDefault(a => a != null
                && (a.Semantic ?? "").IndexOf("triangular", StringComparison.OrdinalIgnoreCase) >= 0);
        }

        private static Asset Find(Asset[] pool, int id, string name)
        {
            if (pool == null) return null;

            if (id > 0)
            {
                foreach (var a in pool)
                    if (a != null && a.Id == id) return a;
            }

            string needle = Normalize(name);
            foreach (var a in pool)
                if (a != null && Normalize(a.Name) == needle) return a;

            return null;
        }

        private static string Normalize(string s)
        {
            return string.IsNullOrWhiteSpace(s) ? string.Empty : s.Trim().ToUpperInvariant().Replace(" ", "_");
        }
    }

    /// <summary>
    /// Reader for the top shank section. Unlike the mid and bottom readers it has no Enable field.
    /// It is also the only reader shown that overrides AddConnectorDefaults.
    /// </summary>
    public class TwoRowsTopReaderComponent : TwoRowsSectionReaderComponent
    {
        public TwoRowsTopReaderComponent()
            : base("Two Rows Top Reader", "TwoRowsTop",
                   "Reads the top profile of a Two Rows Shank from its Two Rows dictionary.")
        {
        }

        /// <summary>
        /// Returns the shared static array, not a copy. Every instance of this component sees the
        /// same field entries, so changing the array's contents would affect all of them.
        /// </summary>
        internal override TwoRowsField[] Fields => FieldList;

        /// <summary>
        /// Top uses the plain profile target, while mid and bottom use the "With Enable" target.
        /// This lines up with only those two lists carrying an enable field.
        /// </summary>
        protected override string ConnectorTarget => "Classic - Profile";

        /// <summary>
        /// Fills in a default profile for the top section only. The key "asset" is the same
        /// connector key that the top RingProfile field uses in FieldList below.
        /// </summary>
        protected override void AddConnectorDefaults(JObject obj, System.Collections.Generic.Dictionary<string, object> connector)
        {
            // An "asset" entry already in the connector is never overwritten. This applies even if
            // its value is null, because only the key's presence is checked.
            if (connector.ContainsKey("asset")) return;
            var profile = TwoRowsProfiles.DefaultRingProfile();
            // When DefaultRingProfile finds nothing, the key stays absent rather than being set to
            // null. As a result, a later call can still pass the ContainsKey check above and try
            // again.
            if (profile != null) connector["asset"] = profile;
        }

        /// <summary>
        /// Grasshopper identifies a component type by this GUID in saved definitions. Changing it
        /// would make existing documents lose track of this reader. The readers in this file each
        /// return a distinct GUID.
        /// </summary>
        public override Guid ComponentGuid => new Guid("4E7C2A10-9B3D-4F61-8C2E-5A0B7D9E3C01");

        /// <summary>
        /// Static readonly, so it is built once per type before Fields is first read. The field
        /// order in this list is the order handed to the base class. The Type field is read as
        /// text, while the other size and angle values are read as numbers.
        /// </summary>
        private static readonly TwoRowsField[] FieldList =
        {
            TwoRowsField.RingProfile("two_rows_shank_top_profile", "Profile", "Profile", "Top profile.", "asset"),
            TwoRowsField.Number("two_rows_shank_top_height", "Height", "Height", "Top height.", "height"),
            TwoRowsField.Number("two_rows_shank_top_width", "Width", "Width", "Top width.", "width"),
            TwoRowsField.Number("two_rows_shank_top_rotation", "Rotation", "Rotation", "Top rotation.", "rotation"),
            TwoRowsField.Number("two_rows_shank_top_displacement", "Displacement", "Displacement", "Top displacement.", "displacement"),
            TwoRowsField.Text("two_rows_shank_top_type", "Type", "Type", "Top type.", "type"),
            TwoRowsField.Number("two_rows_shank_top_thickness", "Thickness", "Thickness", "Top thickness.", "thickness"),
            TwoRowsField.Number("two_rows_shank_top_comfort", "Comfort", "Comfort", "Top comfort.", "comfort")
        };
    }

    /// <summary>
    /// Reader for the mid section. It has the same fields as the top reader plus a leading Boolean
    /// enable field, and it does not override AddConnectorDefaults. An absent profile therefore
    /// gets no default here.
    /// </summary>
    public class TwoRowsMidReaderComponent : TwoRowsSectionReaderComponent
    {
        public TwoRowsMidReaderComponent()
            : base("Two Rows Mid Reader", "TwoRowsMid",
                   "Reads the mid profile of a Two Rows Shank from its Two Rows dictionary.")
        {
        }

        /// <summary>
        /// Shares the static array across instances in the same way as the top reader.
        /// </summary>
        internal override TwoRowsField[] Fields => FieldList;

        protected override string ConnectorTarget => "Classic - Profile With Enable";

        public override Guid ComponentGuid => new Guid("4E7C2A10-9B3D-4F61-8C2E-5A0B7D9E3C02");

        /// <summary>
        /// Every key follows the two_rows_shank_mid_ prefix. The connector keys are the same ones
        /// the top and bottom lists use, so the three sections fill connectors of the same shape.
        /// </summary>
        private static readonly TwoRowsField[] FieldList =
        {
            TwoRowsField.Boolean("two_rows_shank_mid_enable", "Enable", "Enable", "Mid profile enabled.", "enable"),
            TwoRowsField.RingProfile("two_rows_shank_mid_profile", "Profile", "Profile", "Mid profile.", "asset"),
            TwoRowsField.Number("two_rows_shank_mid_height", "Height", "Height", "Mid height.", "height"),
            TwoRowsField.Number("two_rows_shank_mid_width", "Width", "Width", "Mid width.", "width"),
            TwoRowsField.Number("two_rows_shank_mid_rotation", "Rotation", "Rotation", "Mid rotation.", "rotation"),
            TwoRowsField.Number("two_rows_shank_mid_displacement", "Displacement", "Displacement", "Mid displacement.", "displacement"),
            TwoRowsField.Text("two_rows_shank_mid_type", "Type", "Type", "Mid type.", "type"),
            TwoRowsField.Number("two_rows_shank_mid_thickness", "Thickness", "Thickness", "Mid thickness.", "thickness"),
            TwoRowsField.Number("two_rows_shank_mid_comfort", "Comfort", "Comfort", "Mid comfort.", "comfort")
        };
    }

    /// <summary>
    /// Reader for the bottom section. It mirrors the mid reader field for field, differing only in
    /// its key prefix, description texts and GUID.
    /// </summary>
    public class TwoRowsBottomReaderComponent : TwoRowsSectionReaderComponent
    {
        public TwoRowsBottomReaderComponent()
            : base("Two Rows Bottom Reader", "TwoRowsBottom",
                   "Reads the bottom profile of a Two Rows Shank from its Two Rows dictionary.")
        {
        }

        internal override TwoRowsField[] Fields => FieldList;

        /// <summary>
        /// Same target as the mid reader, since both lists start with an enable field.
        /// </summary>
        protected override string ConnectorTarget => "Classic - Profile With Enable";

        public override Guid ComponentGuid => new Guid("4E7C2A10-9B3D-4F61-8C2E-5A0B7D9E3C03");

        /// <summary>
        /// The connector keys match the mid list one to one. Any change to one of these lists has
        /// to be made to the other to keep the two sections in step.
        /// </summary>
        private static readonly TwoRowsField[] FieldList =
        {
            TwoRowsField.Boolean("two_rows_shank_bottom_enable", "Enable", "Enable", "Bottom profile enabled.", "enable"),
            TwoRowsField.RingProfile("two_rows_shank_bottom_profile", "Profile", "Profile", "Bottom profile.", "asset"),
            TwoRowsField.Number("two_rows_shank_bottom_height", "Height", "Height", "Bottom height.", "height"),
            TwoRowsField.Number("two_rows_shank_bottom_width", "Width", "Width", "Bottom width.", "width"),
            TwoRowsField.Number("two_rows_shank_bottom_rotation", "Rotation", "Rotation", "Bottom rotation.", "rotation"),
            TwoRowsField.Number("two_rows_shank_bottom_displacement", "Displacement", "Displacement", "Bottom displacement.", "displacement"),
            TwoRowsField.Text("two_rows_shank_bottom_type", "Type", "Type", "Bottom type.", "type"),
            TwoRowsField.Number("two_rows_shank_bottom_thickness", "Thickness", "Thickness", "Bottom thickness.", "thickness"),
            TwoRowsField.Number("two_rows_shank_bottom_comfort", "Comfort", "Comfort", "Bottom comfort.", "comfort")
        };
    }

    /// <summary>
    /// Reader for the external profile. Its profile field is an ExternalProfile entry rather than a
    /// RingProfile entry.
    /// </summary>
    public class TwoRowsExternalReaderComponent : TwoRowsSectionReaderComponent
    {
        public TwoRowsExternalReaderComponent()
            : base("Two Rows External Reader", "TwoRowsExternal",
                   "Reads the external profile of a Two Rows Shank from its Two Rows dictionary.")
        {
        }

        internal override TwoRowsField[] Fields => FieldList;

        /// <summary>
        /// Targets the external profile connector instead of one of the ring profile targets.
        /// </summary>
        protected override string ConnectorTarget => "Classic - External Profile";

        public override Guid ComponentGuid => new Guid("4E7C2A10-9B3D-4F61-8C2E-5A0B7D9E3C04");

        /// <summary>
        /// Here the profile's connector key is "profile", not "asset". The three numeric entries
        /// use the keys top, mid and bot, with "bot" abbreviated while the display name reads
        /// Bottom.
        /// </summary>
        private static readonly TwoRowsField[] FieldList =
        {
            TwoRowsField.Boolean("two_rows_shank_external_enable", "Enable", "Enable", "External profile enabled.", "enable"),
            TwoRowsField.ExternalProfile("two_rows_shank_external_profile", "Profile", "Profile", "External profile.", "profile"),
            TwoRowsField.Number("two_rows_shank_external_top", "Top", "Top", "External top.", "top"),
            TwoRowsField.Number("two_rows_shank_external_mid", "Mid", "Mid", "External mid.", "mid"),
            TwoRowsField.Number("two_rows_shank_external_bot", "Bottom", "Bottom", "External bottom.", "bot")
        };
    }

    /// <summary>
    /// Reader for the opening parameters of the shank. It holds one text field for the opening type
    /// and six numeric fields.
    /// </summary>
    public class TwoRowsAdvancedReaderComponent : TwoRowsSectionReaderComponent
    {
        public TwoRowsAdvancedReaderComponent()
            : base("Two Rows Adv Reader", "TwoRowsAdv",
                   "Reads the opening (advanced) parameters of a Two Rows Shank from its Two Rows dictionary.")
        {
        }

        internal override TwoRowsField[] Fields => FieldList;

        protected override string ConnectorTarget => "Classic - Advanced Parameters";

        public override Guid ComponentGuid => new Guid("4E7C2A10-9B3D-4F61-8C2E-5A0B7D9E3C05");

        /// <summary>
        /// The opening type is read as free text, and its description names NONE, CUT and STRANGLE.
        /// The two cut entries and the four strangle entries are listed side by side regardless of
        /// which type is chosen. These values use camelCase connector keys.
        /// </summary>
        private static readonly TwoRowsField[] FieldList =
        {
            TwoRowsField.Text("two_rows_shank_opening_type", "Opening Type", "OpeningType", "Opening type (NONE, CUT, STRANGLE).", "openingType"),
            TwoRowsField.Number("two_rows_shank_cut_length", "Cut Length", "CutLength", "Cut length.", "cutLength"),
            TwoRowsField.Number("two_rows_shank_cut_bumping", "Cut Bumping", "CutBumping", "Cut bumping.", "cutBumping"),
            TwoRowsField.Number("two_rows_shank_strangle_opening", "Strangle Opening", "StrangleOpening", "Strangle opening.", "strangleOpening"),
            TwoRowsField.Number("two_rows_shank_strangle_base_x", "Strangle Base X", "StrangleBaseX", "Strangle base X.", "strangleBaseX"),
            TwoRowsField.Number("two_rows_shank_strangle_base_y", "Strangle Base Y", "StrangleBaseY", "Strangle base Y.", "strangleBaseY"),
            TwoRowsField.Number("two_rows_shank_strangle_base_z", "Strangle Base Z", "StrangleBaseZ", "Strangle base Z.", "strangleBaseZ")
        };
    }

    /// <summary>
    /// Reader for the rail and channel parameters. Unlike the section readers, its target belongs
    /// to the Two Rows Shank group rather than the Classic group.
    /// </summary>
    public class TwoRowsRailReaderComponent : TwoRowsSectionReaderComponent
    {
        public TwoRowsRailReaderComponent()
            : base("Two Rows Rail Reader", "TwoRowsRail",
                   "Reads the rail / channel parameters of a Two Rows Shank from its Two Rows dictionary.")
        {
        }

        internal override TwoRowsField[] Fields => FieldList;

        protected override string ConnectorTarget => "Two Rows Shank - Rail Params";

        public override Guid ComponentGuid => new Guid("4E7C2A10-9B3D-4F61-8C2E-5A0B7D9E3C06");

        /// <summary>
        /// The mode-like values (layout mode, rail mode, cut orientation) are read as text. Their
        /// allowed words appear only in the descriptions. The three angles are described in degrees
        /// and the lengths in millimetres. The last entry reuses the connector key "rotation", but
        /// for this rail target rather than the section profiles.
        /// </summary>
        private static readonly TwoRowsField[] FieldList =
        {
            TwoRowsField.Text("two_rows_rail_layout_mode", "Layout Mode", "Layout Mode", "FULL, SIDE_ANGLE or TOP_ANGLE.", "layoutMode"),
            TwoRowsField.Number("two_rows_rail_start_angle", "Start Angle", "Start Angle", "SIDE_ANGLE start angle, in degrees.", "startAngle"),
            TwoRowsField.Number("two_rows_rail_end_angle", "End Angle", "End Angle", "SIDE_ANGLE end angle, in degrees.", "endAngle"),
            TwoRowsField.Number("two_rows_rail_top_angle", "Top Angle", "Top Angle", "TOP_ANGLE aperture, in degrees.", "topAngle"),
            TwoRowsField.Text("two_rows_rail_mode", "Rail Mode", "Rail Mode", "SINGLE or DOUBLE.", "railMode"),
            TwoRowsField.Text("two_rows_rail_cut_orientation", "Cut Orientation", "Cut Orientation", "ANGLED or HORIZONTAL.", "cutOrientation"),
            TwoRowsField.Number("two_rows_rail_width", "Width", "Width", "Channel width, in mm.", "railWidth"),
            TwoRowsField.Number("two_rows_rail_offset", "Offset", "Offset", "Channel depth into the band, in mm.", "railOffset"),
            TwoRowsField.Number("two_rows_rail_central_wall", "Central Wall", "Central Wall", "Metal wall between the rows, in mm.", "centralWall"),
            TwoRowsField.Number("two_rows_rail_outer_border", "Outer Border", "Outer Border", "Outer metal rim per side, in mm.", "outerBorder"),
            TwoRowsField.Number("two_rows_rail_row_spacing", "Row Spacing", "Row Spacing", "Gap between the gem rows, in mm.", "rowSpacing"),
            TwoRowsField.Number("two_rows_rail_end_margin", "End Margin", "End Margin", "Gap between a channel end and the nearest gem, in mm.", "endMargin"),
            TwoRowsField.Number("two_rows_rail_fit_tolerance", "Fit Tolerance", "Fit Tolerance", "Spine rebuild fit tolerance, in mm.", "fitTolerance"),
            TwoRowsField.Number("two_rows_rail_rotation", "Rotation", "Rotation", "Gem direction rotation around the rail tangent, in degrees.", "rotation")
        };
    }

    /// <summary>
    /// Reader for the gem placement parameters, with one Boolean enable field, one text field for
    /// the shape and three numeric fields.
    /// </summary>
    public class TwoRowsGemsReaderComponent : TwoRowsSectionReaderComponent
    {
        public TwoRowsGemsReaderComponent()
            : base("Two Rows Gems Reader", "TwoRowsGems",
                   "Reads the gem parameters of a Two Rows Shank from its Two Rows dictionary.")
        {
        }

        internal override TwoRowsField[] Fields => FieldList;

        protected override string ConnectorTarget => "Two Rows Shank - Gems Params";

        public override Guid ComponentGuid => new Guid("4E7C2A10-9B3D-4F61-8C2E-5A0B7D9E3C07");

        /// <summary>
        /// The gem shape is read as text, while the size, spacing and vertical move are described
        /// in millimetres.
        /// </summary>
        private static readonly TwoRowsField[] FieldList =
        {
            TwoRowsField.Boolean("two_rows_gems_enable", "Enable", "Enable", "Place gems on the rails.", "enable"),
            TwoRowsField.Text("two_rows_gems_gem_shape", "Gem Shape", "Gem Shape", "Gem shape.", "gemShape"),
            TwoRowsField.Number("two_rows_gems_gem_size", "Gem Size", "Gem Size", "Gem diameter, in mm.", "gemSize"),
            TwoRowsField.Number("two_rows_gems_min_distance", "Min Distance", "Min Distance", "Minimum spacing between gems, in mm.", "minDistance"),
            TwoRowsField.Number("two_rows_gems_move_z", "Move In Z", "Move In Z", "Vertical adjustment of the gems, in mm.", "moveZ")
        };
    }

    /// <summary>
    /// Reader for the prong parameters. It mixes text, number, integer and Boolean fields in one
    /// list.
    /// </summary>
    public class TwoRowsProngsReaderComponent : TwoRowsSectionReaderComponent
    {
        public TwoRowsProngsReaderComponent()
            : base("Two Rows Prongs Reader", "TwoRowsProngs",
                   "Reads the prong parameters of a Two Rows Shank from its Two Rows dictionary.")
        {
        }

        internal override TwoRowsField[] Fields => FieldList;

        protected override string ConnectorTarget => "Two Rows Shank - Prongs Params";

        public override Guid ComponentGuid => new Guid("4E7C2A10-9B3D-4F61-8C2E-5A0B7D9E3C08");

        /// <summary>
        /// The setting mode field writes to the connector key "typeProng", so the key does not
        /// follow the field name. End Prong Count is read as an integer, and its description names
        /// 1 or 2. Automatic Diameter is a Boolean that comes after the two diameter numbers.
        /// </summary>
        private static readonly TwoRowsField[] FieldList =
        {
            TwoRowsField.Text("two_rows_prongs_setting_mode", "Setting Mode", "Setting Mode", "NONE or SHARED.", "typeProng"),
            TwoRowsField.Number("two_rows_prongs_external_diameter", "External Diameter", "External Diameter", "Outer prong diameter, in mm.", "externalDiameter"),
            TwoRowsField.Number("two_rows_prongs_internal_diameter", "Internal Diameter", "Internal Diameter", "Shared central prong diameter, in mm.", "internalDiameter"),
            TwoRowsField.Number("two_rows_prongs_distance", "Distance", "Distance", "Transverse prong separation, in mm.", "distance"),
            TwoRowsField.Integer("two_rows_prongs_end_count", "End Prong Count", "End Prong Count", "Rail end finish: 1 or 2 prongs.", "endProngCount"),
            TwoRowsField.Number("two_rows_prongs_height", "Height", "Height", "Length of the prong bead, in mm.", "prongHeight"),
            TwoRowsField.Number("two_rows_prongs_gem_inside", "Gem Inside", "Gem Inside", "Prong lateral bite into the gem, in mm.", "gemInside"),
            TwoRowsField.Number("two_rows_prongs_move_in_z", "Over Girdle", "Over Girdle", "How far the top of the prong bead sits above the gem girdle, in mm.", "prongMoveInZ"),
            TwoRowsField.Number("two_rows_prongs_extension_for_mfg", "Extension For Manufacturing", "Extension Mfg.", "Prong extension in MANUFACTURING mode, in mm.", "extensionForManufacturing"),
            TwoRowsField.Boolean("two_rows_prongs_automatic_diameter", "Automatic Diameter", "Automatic Diameter", "Derive the prong diameter from the gem size.", "automaticProngDiameter")
        };
    }

    /// <summary>
    /// Reader for the drill cutter parameters, led by a Boolean enable field.
    /// </summary>
    public class TwoRowsCuttersReaderComponent : TwoRowsSectionReaderComponent
    {
        public TwoRowsCuttersReaderComponent()
            : base("Two Rows Cutters Reader", "TwoRowsCutters",
                   "Reads the gem drill-cutter parameters of a Two Rows Shank from its Two Rows dictionary.")
        {
        }

        internal override TwoRowsField[] Fields => FieldList;

        protected override string ConnectorTarget => "Two Rows Shank - Cutters Params";

        public override Guid ComponentGuid => new Guid("4E7C2A10-9B3D-4F61-8C2E-5A0B7D9E3C09");

        /// <summary>
        /// The height and size pairs are read as numbers. Drill Type is read as an integer, and its
        /// description gives a range of 0 to 3. The connector key "gemInside" also appears in the
        /// prongs list, but it goes to a different connector target there.
        /// </summary>
        private static readonly TwoRowsField[] FieldList =
        {
            TwoRowsField.Boolean("two_rows_cutters_enable", "Enable", "Enable", "Generate the gem drill cutters.", "enable"),
            TwoRowsField.Number("two_rows_cutters_height_top", "Height Top", "Height Top", "Cutter top height.", "heightTop"),
            TwoRowsField.Number("two_rows_cutters_size_top", "Size Top", "Size Top", "Cutter top size.", "sizeTop"),
            TwoRowsField.Number("two_rows_cutters_height_crown", "Height Crown", "Height Crown", "Cutter crown height.", "heightCrown"),
            TwoRowsField.Number("two_rows_cutters_gem_inside", "Gem Inside", "Gem Inside", "How much the cutter bites into the gem.", "gemInside"),
            TwoRowsField.Number("two_rows_cutters_height_girdle", "Height Girdle", "Height Girdle", "Cutter girdle height.", "heightGirdle"),
            TwoRowsField.Number("two_rows_cutters_size_drill", "Size Drill", "Size Drill", "Cutter drill size.", "sizeDrill"),
            TwoRowsField.Number("two_rows_cutters_height_pavilion", "Height Pavilion", "Height Pavilion", "Cutter pavilion height.", "heightPavilion"),
            TwoRowsField.Number("two_rows_cutters_size_bottom", "Size Bottom", "Size Bottom", "Cutter bottom size.", "sizeBottom"),
            TwoRowsField.Number("two_rows_cutters_height_drill", "Height Drill", "Height Drill", "Cutter drill height.", "heightDrill"),
            TwoRowsField.Integer("two_rows_cutters_drill_type", "Drill Type", "Drill Type", "Drill shape index (0-3).", "drillType")
        };
    }
}
