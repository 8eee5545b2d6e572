/*
 * Grasshopper reader components, one per ring shank style, turn a design's shank JSON into the
 * values a shank-building component needs. The abstract base registers three optional inputs and
 * four outputs and runs the solve in this order: license check, instance id, Part ID path, JSON
 * parse, selection of the "shank" section for that id, merge of defaults, then the record,
 * material and diameter outputs. Each subclass fixes only its ShankStyle, icon and GUID. Most also
 * expose a static Sections table that pairs a label and description with a connector builder taken
 * from a per-section reader component.
 */
using ArtisanGrasshopper.Components.Util;
using ArtisanGrasshopper.Objects;
using Grasshopper.Kernel;
using GH_IO.Serialization;
using Newtonsoft.Json.Linq;
using System;
using System.Drawing;

namespace ArtisanGrasshopper.Components.Readers.Primary
{
    /// <summary>
    /// Subclasses pass their style to the constructor and also return it from Style. The
    /// constructor builds the names and description from the argument, while parameter registration
    /// reads Style, so the two must name the same style or the labels and the JSON help text will
    /// disagree.
    /// </summary>
    public abstract class ShankStyleReaderComponent : GH_Component
    {
        /// <summary>
        /// RegisterInputParams and RegisterOutputParams query this property. Every subclass returns
        /// a constant, so the value does not depend on any instance state.
        /// </summary>
        protected abstract ShankStyle Style { get; }

        /// <summary>
        /// Three styles get a fixed label here, and every other style falls back to
        /// ShankSchemes.Label. For example, MultiRow gives "Pave Shank", so the component is named
        /// "Pave Shank Reader", nicknamed "PaveShankReader", and its description speaks of the
        /// "pave shank record".
        /// </summary>
        internal static string DisplayName(ShankStyle style) => style switch
            {
              ShankStyle.MultiRow => "Pave Shank",
              ShankStyle.SplitShank => "Split Shank",
              ShankStyle.TwistedShank => "Twisted Shank",
              _ => ShankSchemes.Label(style),
            };

        /// <summary>
        /// Name, nickname and description all derive from DisplayName. The nickname drops every
        /// space and appends "Reader", and the description lowercases the label with the invariant
        /// culture. Every style lands in the same Readers / Global tab, so only these strings and
        /// the icon tell the readers apart.
        /// </summary>
        protected ShankStyleReaderComponent(ShankStyle style) : base($"{DisplayName(style)} Reader", $"{DisplayName(style).Replace(" ", "")}Reader", $"Reads a shank JSON and outputs the {DisplayName(style).ToLowerInvariant()} record (JSON), the material, the diameter and the Part ID, for the {DisplayName(style)} component.", "Readers", "Global") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // The help text quotes this style's key prefix from ShankSchemes.KeyPrefix, so each
            // reader documents the field names its own style uses.
            pManager.AddTextParameter("JSON", "JSON",
              $"Shank JSON: a flat record with material, diameter and {ShankSchemes.KeyPrefix(Style)}... fields (a legacy 'shank' wrapper is also accepted).", GH_ParamAccess.item);
            // All three inputs are optional, so the component still solves with nothing wired. It
            // then works from an empty record plus defaults and the fixed fallbacks in
            // SolveInstance.
            pManager[0].Optional = true;
            // ID is registered at index 1 and Defaults at index 2. SolveInstance reads JSON, ID
            // and Defaults by these positions, so reordering the registrations would feed the
            // wrong values.
            pManager.AddTextParameter("ID", "ID", "Instance id when the record holds several of this section (gemset.center, gemset.side): the reader then takes <section>.<id> and its Scheme keys move under it. Empty for the single, default instance.", GH_ParamAccess.item);
            pManager[1].Optional = true;
            pManager.AddTextParameter("Defaults", "Defaults", "Capsule defaults for this section as flat JSON, e.g. {\"basket_prong_height\": 5.25}: the values used when the record does not set them. Wire a panel to keep them visible on the canvas. The record always wins.", GH_ParamAccess.item);
            pManager[2].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // Computed once so the JSON output's help text names the matching builder component,
            // e.g. "Split Shank" for SplitShank.
            string name = DisplayName(Style);
            // This is a generic parameter because SolveInstance emits a GH_ParamsDictionary here
            // rather than plain text.
            pManager.AddGenericParameter("JSON", "JSON", $"The shank record of the design, whole: wire into the JSON input of the {name} component. A Panel shows it as JSON.", GH_ParamAccess.item);
            pManager.AddTextParameter("Material", "Material", "Shank material: wire into the Material input of the component.", GH_ParamAccess.item);
            // This is output index 2, and SolveInstance emits 16.92 when neither the record nor
            // the defaults carry a diameter.
            pManager.AddNumberParameter("Diameter", "Diameter", "Ring diameter.", GH_ParamAccess.item);
            // This is output index 3. It is filled before any JSON is parsed, so it is present
            // even when the JSON input is empty or cannot be parsed.
            pManager.AddTextParameter("Part ID", "Part ID", "This reader's record prefix (<section> or <section>.<id>), to wire into the Part ID input of the component that builds it (or of a Part component).", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Returning here leaves every output unset for this iteration.
            if (!ArtisanLicense.Require(this)) return;
            // A false result from TryReadId also stops the solve before any output, the Part ID
            // included, is written.
            if (!ReaderJson.TryReadId(this, DA, 1, out string id)) return;
            // The path is built from the section name and the id alone, with no dependence on the
            // JSON. Downstream Part ID inputs therefore keep a value while the record is missing.
            DA.SetData(3, ReaderJson.Path("shank", id));
            // The input is read as an object so ReaderJson.TryParse receives whatever the wire
            // delivers. obj stays null when the optional input is unwired.
            object obj = null; DA.GetData(0, ref obj);
            // When TryParse returns false, an empty JObject is used instead, so the defaults and
            // the fixed fallbacks below still produce material and diameter. On success, Section
            // picks the "shank" part of the root, placed under the id when one is given.
            JToken token = ReaderJson.TryParse(this, obj, out JObject root)
              ? ReaderJson.Section(root, "shank", id)
              : new JObject();
            // defaultsText stays null when the Defaults input is unwired, and WithDefaults
            // receives it as is.
            string defaultsText = null; DA.GetData(2, ref defaultsText);
            // Per the Defaults input's help text, keys already in the record win over the
            // defaults. The merged object t feeds all three data outputs, so a default material or
            // diameter reaches the outputs just as a recorded one does.
            JObject t = ReaderJson.WithDefaults(this, token, defaultsText, "shank");
            // RecordInput.ToDictionary converts the merged record, with a null second argument.
            // The result is wrapped so it travels as one item on the generic output.
            DA.SetData(0, new GH_ParamsDictionary(RecordInput.ToDictionary(t, null)));
            // The fallback applies only when the key is absent from the merged record. For
            // example, a record holding only {"diameter": 17} with no defaults yields
            // "GOLD_WHITE_18" here and 17 below.
            DA.SetData(1, t["material"] != null ? t.Value<string>("material") : "GOLD_WHITE_18");
            // This follows the same pattern as material: an absent key gives 16.92, and otherwise
            // the stored value is read as a double.
            DA.SetData(2, t["diameter"] != null ? t.Value<double>("diameter") : 16.92);
        }

        /// <summary>
        /// Deserialization is routed through ReaderIO.Read, which is handed this component and
        /// base.Read as a delegate.
        /// </summary>
        public override bool Read(GH_IReader reader)
          => ReaderIO.Read(this, reader, base.Read);

        /// <summary>
        /// All outputs are text, numbers or a dictionary, so there is no geometry to preview.
        /// </summary>
        public override bool IsPreviewCapable => false;
        /// <summary>
        /// Places every shank reader in the secondary group of its panel.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.secondary;
    }

    /// <summary>The one Classic shank reader: the record feeds its seven section inputs through assembling output pins.</summary>
    public class ShankClassicReaderComponent : ShankStyleReaderComponent
    {
        /// <summary>
        /// The style passed here must match Style below; see the base class.
        /// </summary>
        public ShankClassicReaderComponent() : base(ShankStyle.Classic) { }

        protected override ShankStyle Style => ShankStyle.Classic;

        /// <summary>
        /// The property is expression-bodied, so every access builds a fresh array and fresh
        /// connectors. The seven entries keep a fixed order, and each holds a label, a help text
        /// and a builder method group taken from that section's reader component.
        /// </summary>
        internal static SectionConnector[] Sections => new[]
        {
            new SectionConnector("Top Profile", "Builds the Top Profile input of the Classic from the record.",
                ArtisanGrasshopper.Components.Shanks.Classic.ClassicProfileTopReaderComponent.BuildConnector),
            new SectionConnector("Mid Profile", "Builds the Mid Profile input of the Classic from the record.",
                ArtisanGrasshopper.Components.Shanks.Classic.ClassicProfileMiddleReaderComponent.BuildConnector),
            new SectionConnector("Bottom Profile", "Builds the Bottom Profile input of the Classic from the record.",
                ArtisanGrasshopper.Components.Shanks.Classic.ClassicProfileBottomReaderComponent.BuildConnector),
            new SectionConnector("External Profile", "Builds the External Profile input of the Classic from the record.",
                ArtisanGrasshopper.Components.Shanks.Classic.ShankClassicExternalReaderComponent.BuildConnector),
            new SectionConnector("Advanced", "Builds the Advanced input of the Classic from the record.",
                ArtisanGrasshopper.Components.Readers.Shanks.ClassicAdvancedReaderComponent.BuildConnector),
            new SectionConnector("Gems", "Builds the Gems input of the Classic from the record.",
                ArtisanGrasshopper.Components.Shanks.Classic.ClassicGemsReaderComponent.BuildConnector),
            new SectionConnector("Mounting", "Builds the Mounting input of the Classic from the record.",
                ArtisanGrasshopper.Components.Shanks.Classic.ClassicMountingReaderComponent.BuildConnector),
        };

        protected override Bitmap Icon => Properties.Resources.SHANK_CLASSIC;

        /// <summary>
        /// Grasshopper identifies saved instances by this GUID, so it must not change, and each
        /// reader class needs its own.
        /// </summary>
        public override Guid ComponentGuid => new Guid("2B7E5C90-4D1A-4F8B-9E36-A1C7D3F5B802");
    }

    /// <summary>The one Cathedral shank reader: the record feeds its three section inputs through assembling output pins.</summary>
    public class ShankCathedralReaderComponent : ShankStyleReaderComponent
    {
        public ShankCathedralReaderComponent() : base(ShankStyle.Cathedral) { }

        protected override ShankStyle Style => ShankStyle.Cathedral;

        /// <summary>
        /// The Bridge Gems entry adapts the shared
        /// CathedralGemsReaderComponent.BuildBridgeConnector. It ignores host, substitutes an empty
        /// JObject when obj is null, and passes the "cathedral_bridge_gems_" key prefix.
        /// </summary>
        internal static SectionConnector[] Sections => new[]
        {
            new SectionConnector("Shank", "Builds the Shank input of the Cathedral from the record.",
                ArtisanGrasshopper.Components.Shanks.Cathedral.CathedralShankReaderComponent.BuildConnector),
            new SectionConnector("Gems", "Builds the Gems input of the Cathedral from the record.",
                ArtisanGrasshopper.Components.Shanks.Cathedral.CathedralGemsReaderComponent.BuildConnector),
            new SectionConnector("Bridge Gems", "Builds the Bridge Gems input of the Cathedral from the record. Off unless the record enables them.",
                (obj, host) => ArtisanGrasshopper.Components.Shanks.Cathedral.CathedralGemsReaderComponent.BuildBridgeConnector(obj ?? new JObject(), "cathedral_bridge_gems_")),
        };

        protected override Bitmap Icon => Properties.Resources.SHANK_CATHEDRAL;

        public override Guid ComponentGuid => new Guid("2B7E5C90-4D1A-4F8B-9E36-A1C7D3F5B803");
    }

    /// <summary>The one Advanced Cathedral shank reader.</summary>
    public class ShankAdvancedCathedralReaderComponent : ShankStyleReaderComponent
    {
        public ShankAdvancedCathedralReaderComponent() : base(ShankStyle.AdvancedCathedral) { }

        protected override ShankStyle Style => ShankStyle.AdvancedCathedral;

        /// <summary>
        /// Shank and Gems come from the Advanced Cathedral readers, but Bridge Gems reuses the
        /// Cathedral bridge builder with the "advanced_cathedral_bridge_gems_" prefix. Only that
        /// key prefix separates the two styles' bridge gems.
        /// </summary>
        internal static SectionConnector[] Sections => new[]
        {
            new SectionConnector("Shank", "Builds the Shank input of the Advanced Cathedral from the record.",
                ArtisanGrasshopper.Components.Shanks.AdvancedCathedral.AdvancedCathedralShankReaderComponent.BuildConnector),
            new SectionConnector("Gems", "Builds the Gems input of the Advanced Cathedral from the record.",
                ArtisanGrasshopper.Components.Shanks.AdvancedCathedral.AdvancedCathedralGemsReaderComponent.BuildConnector),
            new SectionConnector("Bridge Gems", "Builds the Bridge Gems input of the Advanced Cathedral from the record. Off unless the record enables them.",
                (obj, host) => ArtisanGrasshopper.Components.Shanks.Cathedral.CathedralGemsReaderComponent.BuildBridgeConnector(obj ?? new JObject(), "advanced_cathedral_bridge_gems_")),
        };

        /// <summary>
        /// This reader shares the Cathedral icon, so the component name is what tells the two apart
        /// on the canvas.
        /// </summary>
        protected override Bitmap Icon => Properties.Resources.SHANK_CATHEDRAL;

        public override Guid ComponentGuid => new Guid("2B7E5C90-4D1A-4F8B-9E36-A1C7D3F5B804");
    }

    /// <summary>The one Two Rows shank reader: the record feeds its nine section inputs through assembling output pins.</summary>
    public class ShankTwoRowsReaderComponent : ShankStyleReaderComponent
    {
        public ShankTwoRowsReaderComponent() : base(ShankStyle.TwoRows) { }

        protected override ShankStyle Style => ShankStyle.TwoRows;

        /// <summary>
        /// Every entry closes the generic TwoRowsSectionReaderComponent.Connector over one section
        /// reader type. Adding a section means adding a reader type and one line here; there are
        /// nine entries, in this order.
        /// </summary>
        internal static SectionConnector[] Sections => new[]
        {
            new SectionConnector("Top Profile", "Builds the Top Profile input of the Two Rows Shank from the record.",
                ArtisanGrasshopper.Components.Shanks.TwoRowsShank.TwoRowsSectionReaderComponent.Connector<ArtisanGrasshopper.Components.Shanks.TwoRowsShank.TwoRowsTopReaderComponent>),
            new SectionConnector("Mid Profile", "Builds the Mid Profile input of the Two Rows Shank from the record.",
                ArtisanGrasshopper.Components.Shanks.TwoRowsShank.TwoRowsSectionReaderComponent.Connector<ArtisanGrasshopper.Components.Shanks.TwoRowsShank.TwoRowsMidReaderComponent>),
            new SectionConnector("Bottom Profile", "Builds the Bottom Profile input of the Two Rows Shank from the record.",
                ArtisanGrasshopper.Components.Shanks.TwoRowsShank.TwoRowsSectionReaderComponent.Connector<ArtisanGrasshopper.Components.Shanks.TwoRowsShank.TwoRowsBottomReaderComponent>),
            new SectionConnector("External Profile", "Builds the External Profile input of the Two Rows Shank from the record.",
                ArtisanGrasshopper.Components.Shanks.TwoRowsShank.TwoRowsSectionReaderComponent.Connector<ArtisanGrasshopper.Components.Shanks.TwoRowsShank.TwoRowsExternalReaderComponent>),
            new SectionConnector("Advanced", "Builds the Advanced input of the Two Rows Shank from the record.",
                ArtisanGrasshopper.Components.Shanks.TwoRowsShank.TwoRowsSectionReaderComponent.Connector<ArtisanGrasshopper.Components.Shanks.TwoRowsShank.TwoRowsAdvancedReaderComponent>),
            new SectionConnector("Rail", "Builds the Rail input of the Two Rows Shank from the record.",
                ArtisanGrasshopper.Components.Shanks.TwoRowsShank.TwoRowsSectionReaderComponent.Connector<ArtisanGrasshopper.Components.Shanks.TwoRowsShank.TwoRowsRailReaderComponent>),
            new SectionConnector("Gems", "Builds the Gems input of the Two Rows Shank from the record.",
                ArtisanGrasshopper.Components.Shanks.TwoRowsShank.TwoRowsSectionReaderComponent.Connector<ArtisanGrasshopper.Components.Shanks.TwoRowsShank.TwoRowsGemsReaderComponent>),
            new SectionConnector("Prongs", "Builds the Prongs input of the Two Rows Shank from the record.",
                ArtisanGrasshopper.Components.Shanks.TwoRowsShank.TwoRowsSectionReaderComponent.Connector<ArtisanGrasshopper.Components.Shanks.TwoRowsShank.TwoRowsProngsReaderComponent>),
            new SectionConnector("Cutters", "Builds the Cutters input of the Two Rows Shank from the record.",
                ArtisanGrasshopper.Components.Shanks.TwoRowsShank.TwoRowsSectionReaderComponent.Connector<ArtisanGrasshopper.Components.Shanks.TwoRowsShank.TwoRowsCuttersReaderComponent>),
        };

        protected override Bitmap Icon => Properties.Resources.RING_TWOROWS;

        public override Guid ComponentGuid => new Guid("2B7E5C90-4D1A-4F8B-9E36-A1C7D3F5B805");
    }

    /// <summary>The one Pave (Multi Row) shank reader: the record feeds its six section inputs through assembling output pins.</summary>
    public class ShankMultiRowReaderComponent : ShankStyleReaderComponent
    {
        public ShankMultiRowReaderComponent() : base(ShankStyle.MultiRow) { }

        protected override ShankStyle Style => ShankStyle.MultiRow;

        /// <summary>
        /// This follows the same generic Connector pattern as Two Rows, using the MultiRow section
        /// reader types, with six entries.
        /// </summary>
        internal static SectionConnector[] Sections => new[]
        {
            new SectionConnector("Top Profile", "Builds the Top Profile input of the Pave Shank from the record.",
                ArtisanGrasshopper.Components.Shanks.MultiRowShank.MultiRowSectionReaderComponent.Connector<ArtisanGrasshopper.Components.Shanks.MultiRowShank.MultiRowTopReaderComponent>),
            new SectionConnector("Advanced", "Builds the Advanced input of the Pave Shank from the record.",
                ArtisanGrasshopper.Components.Shanks.MultiRowShank.MultiRowSectionReaderComponent.Connector<ArtisanGrasshopper.Components.Shanks.MultiRowShank.MultiRowAdvancedReaderComponent>),
            new SectionConnector("Rows", "Builds the Rows input of the Pave Shank from the record.",
                ArtisanGrasshopper.Components.Shanks.MultiRowShank.MultiRowSectionReaderComponent.Connector<ArtisanGrasshopper.Components.Shanks.MultiRowShank.MultiRowRowsReaderComponent>),
            new SectionConnector("Gems", "Builds the Gems input of the Pave Shank from the record.",
                ArtisanGrasshopper.Components.Shanks.MultiRowShank.MultiRowSectionReaderComponent.Connector<ArtisanGrasshopper.Components.Shanks.MultiRowShank.MultiRowGemsReaderComponent>),
            new SectionConnector("Prongs", "Builds the Prongs input of the Pave Shank from the record.",
                ArtisanGrasshopper.Components.Shanks.MultiRowShank.MultiRowSectionReaderComponent.Connector<ArtisanGrasshopper.Components.Shanks.MultiRowShank.MultiRowProngsReaderComponent>),
            new SectionConnector("Cutters", "Builds the Cutters input of the Pave Shank from the record.",
                ArtisanGrasshopper.Components.Shanks.MultiRowShank.MultiRowSectionReaderComponent.Connector<ArtisanGrasshopper.Components.Shanks.MultiRowShank.MultiRowCuttersReaderComponent>),
        };

        protected override Bitmap Icon => Properties.Resources.RING_MULTIROW;

        public override Guid ComponentGuid => new Guid("6C81DE21-46AD-4535-9F31-441AF1BC95AE");
    }

    /// <summary>The one Split shank reader: the record feeds its two section inputs through assembling output pins.</summary>
    public class ShankSplitReaderComponent : ShankStyleReaderComponent
    {
        public ShankSplitReaderComponent() : base(ShankStyle.SplitShank) { }

        protected override ShankStyle Style => ShankStyle.SplitShank;

        /// <summary>
        /// Split, Twisted, Anniversary and Graduated use the shared
        /// ParamsDictionaryReaderComponent.Connector rather than a style-specific section base.
        /// </summary>
        internal static SectionConnector[] Sections => new[]
        {
            new SectionConnector("Curve", "Builds the Curve input of the Split Shank from the record.",
                ArtisanGrasshopper.Components.Shanks.ParamsDictionaryReaderComponent.Connector<ArtisanGrasshopper.Components.Readers.Shanks.SplitShankCurveReaderComponent>),
            new SectionConnector("Gems", "Builds the Gems input of the Split Shank from the record.",
                ArtisanGrasshopper.Components.Shanks.ParamsDictionaryReaderComponent.Connector<ArtisanGrasshopper.Components.Readers.Shanks.SplitShankGemsReaderComponent>),
        };

        protected override Bitmap Icon => Properties.Resources.SHANK_SPLIT;

        public override Guid ComponentGuid => new Guid("A4D27F13-9B6E-4C58-8E2A-5F1C3D7B9A21");
    }

    /// <summary>The one Twisted shank reader: the record feeds its three section inputs through assembling output pins.</summary>
    public class ShankTwistedReaderComponent : ShankStyleReaderComponent
    {
        public ShankTwistedReaderComponent() : base(ShankStyle.TwistedShank) { }

        protected override ShankStyle Style => ShankStyle.TwistedShank;

        /// <summary>
        /// There are three entries, each closing the shared Connector over a TwistedShank reader
        /// type.
        /// </summary>
        internal static SectionConnector[] Sections => new[]
        {
            new SectionConnector("Band", "Builds the Band input of the Twisted Shank from the record.",
                ArtisanGrasshopper.Components.Shanks.ParamsDictionaryReaderComponent.Connector<ArtisanGrasshopper.Components.Shanks.TwistedShank.TwistedShankBandReaderComponent>),
            new SectionConnector("Twist", "Builds the Twist input of the Twisted Shank from the record.",
                ArtisanGrasshopper.Components.Shanks.ParamsDictionaryReaderComponent.Connector<ArtisanGrasshopper.Components.Shanks.TwistedShank.TwistedShankTwistReaderComponent>),
            new SectionConnector("Opening", "Builds the Opening input of the Twisted Shank from the record.",
                ArtisanGrasshopper.Components.Shanks.ParamsDictionaryReaderComponent.Connector<ArtisanGrasshopper.Components.Shanks.TwistedShank.TwistedShankOpeningReaderComponent>),
        };

        protected override Bitmap Icon => Properties.Resources.RING_TWISTED;

        public override Guid ComponentGuid => new Guid("A4D27F13-9B6E-4C58-8E2A-5F1C3D7B9A22");
    }

    /// <summary>The one Anniversary shank reader: the record feeds its three section inputs through assembling output pins.</summary>
    public class ShankAnniversaryReaderComponent : ShankStyleReaderComponent
    {
        public ShankAnniversaryReaderComponent() : base(ShankStyle.Anniversary) { }

        protected override ShankStyle Style => ShankStyle.Anniversary;

        /// <summary>
        /// The entries are Band, Stones and Bezels in this order, each from an Anniversary reader
        /// type.
        /// </summary>
        internal static SectionConnector[] Sections => new[]
        {
            new SectionConnector("Band", "Builds the Band input of the Anniversary from the record.",
                ArtisanGrasshopper.Components.Shanks.ParamsDictionaryReaderComponent.Connector<ArtisanGrasshopper.Components.Shanks.Anniversary.AnniversaryBandReaderComponent>),
            new SectionConnector("Stones", "Builds the Stones input of the Anniversary from the record.",
                ArtisanGrasshopper.Components.Shanks.ParamsDictionaryReaderComponent.Connector<ArtisanGrasshopper.Components.Shanks.Anniversary.AnniversaryStonesReaderComponent>),
            new SectionConnector("Bezels", "Builds the Bezels input of the Anniversary from the record.",
                ArtisanGrasshopper.Components.Shanks.ParamsDictionaryReaderComponent.Connector<ArtisanGrasshopper.Components.Shanks.Anniversary.AnniversaryBezelsReaderComponent>),
        };

        protected override Bitmap Icon => Properties.Resources.RING_ANNIVERSARY;

        public override Guid ComponentGuid => new Guid("A4D27F13-9B6E-4C58-8E2A-5F1C3D7B9A23");
    }

    /// <summary>
    /// The plain band, signet and advanced signet readers declare no Sections table. They only fix
    /// the style, icon and GUID, and still get the full inputs, outputs and solve from the base.
    /// </summary>
    public class ShankPlainBandReaderComponent : ShankStyleReaderComponent
    {
        public ShankPlainBandReaderComponent() : base(ShankStyle.PlainBand) { }

        protected override ShankStyle Style => ShankStyle.PlainBand;

        protected override Bitmap Icon => Properties.Resources.SHANK_WEDDING;

        public override Guid ComponentGuid => new Guid("A4D27F13-9B6E-4C58-8E2A-5F1C3D7B9A25");
    }

    /// <summary>
    /// This has the same shape as the plain band reader, with the Signet style and its own icon.
    /// </summary>
    public class ShankSignetReaderComponent : ShankStyleReaderComponent
    {
        public ShankSignetReaderComponent() : base(ShankStyle.Signet) { }

        protected override ShankStyle Style => ShankStyle.Signet;

        protected override Bitmap Icon => Properties.Resources.SHANK_SIGNET;

        public override Guid ComponentGuid => new Guid("A4D27F13-9B6E-4C58-8E2A-5F1C3D7B9A26");
    }

    /// <summary>
    /// This is the advanced signet counterpart, with its own style, icon and GUID.
    /// </summary>
    public class ShankAdvancedSignetReaderComponent : ShankStyleReaderComponent
    {
        public ShankAdvancedSignetReaderComponent() : base(ShankStyle.AdvancedSignet) { }

        protected override ShankStyle Style => ShankStyle.AdvancedSignet;

        protected override Bitmap Icon => Properties.Resources.SHANK_SIGNET_ADVANCED;

        public override Guid ComponentGuid => new Guid("A4D27F13-9B6E-4C58-8E2A-5F1C3D7B9A27");
    }

    /// <summary>The one Bypass shank reader: the record feeds its two section inputs through assembling output pins.</summary>
    public class ShankBypassReaderComponent : ShankStyleReaderComponent
    {
        public ShankBypassReaderComponent() : base(ShankStyle.Bypass) { }

        protected override ShankStyle Style => ShankStyle.Bypass;

        /// <summary>
        /// Both entries use the Bypass section base's generic Connector, with Shank first, then
        /// Gems.
        /// </summary>
        internal static SectionConnector[] Sections => new[]
        {
            new SectionConnector("Shank", "Builds the Shank input of the Bypass from the record.",
                ArtisanGrasshopper.Components.Shanks.Bypass.BypassSectionReaderComponent.Connector<ArtisanGrasshopper.Components.Shanks.Bypass.BypassShankReaderComponent>),
            new SectionConnector("Gems", "Builds the Gems input of the Bypass from the record.",
                ArtisanGrasshopper.Components.Shanks.Bypass.BypassSectionReaderComponent.Connector<ArtisanGrasshopper.Components.Shanks.Bypass.BypassGemsReaderComponent>),
        };

        protected override Bitmap Icon => Properties.Resources.SHANK_BYPASS;

        public override Guid ComponentGuid => new Guid("A4D27F13-9B6E-4C58-8E2A-5F1C3D7B9A24");
    }

    /// <summary>The one Graduated shank reader: the record feeds the Shank and Gems section inputs through assembling output pins.</summary>
    public class ShankGraduatedReaderComponent : ShankStyleReaderComponent
    {
        public ShankGraduatedReaderComponent() : base(ShankStyle.Graduated) { }

        protected override ShankStyle Style => ShankStyle.Graduated;

        /// <summary>
        /// Both entries come from reader types in the Readers.Shanks namespace through the shared
        /// ParamsDictionaryReaderComponent.Connector.
        /// </summary>
        internal static SectionConnector[] Sections => new[]
        {
            new SectionConnector("Shank", "Builds the Shank input of the Graduated from the record.",
                ArtisanGrasshopper.Components.Shanks.ParamsDictionaryReaderComponent.Connector<ArtisanGrasshopper.Components.Readers.Shanks.GraduatedShankReaderComponent>),
            new SectionConnector("Gems", "Builds the Gems input of the Graduated from the record.",
                ArtisanGrasshopper.Components.Shanks.ParamsDictionaryReaderComponent.Connector<ArtisanGrasshopper.Components.Readers.Shanks.GraduatedGemsReaderComponent>),
        };

        protected override Bitmap Icon => Properties.Resources.SHANK_GRADUATED;

        /// <summary>
        /// This GUID is distinct from every other GUID in this file, and changing it would break
        /// saved definitions that use this reader.
        /// </summary>
        public override Guid ComponentGuid => new Guid("2B7E5C90-4D1A-4F8B-9E36-A1C7D3F5B806");
    }
}
