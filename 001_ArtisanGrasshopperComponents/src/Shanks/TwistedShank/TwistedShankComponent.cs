/*
 * Builds a twisted solitaire shank from a JSON record plus optional Band, Twist and Opening
 * section dictionaries. SolveInstance reads the record and rebuilds the three section dictionaries
 * from it through the twisted reader's section builders. It lays each wired section over the one
 * built from the record. It then starts from a TwistedShank deserialized from the JSON text, or
 * from the kernel default, and applies the dictionaries, the diameter and the gemset width.
 * TwistedShankObject turns the validated model into one Brep, which goes out with the section
 * curves, a flattened record, a semantic text and a single metal part.
 */
using ArtisanGrasshopper.Components.Assets;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Components.Util;
using ArtisanGrasshopper.Objects;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rhino.Geometry;
using ShapesKernel.Models;
using ShapesKernel.Objects;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace ArtisanGrasshopper.Components.Shanks.TwistedShank
{
    /// <summary>
    /// Design the twisted shank by wiring section records on top of a JSON record: Twisted Shank -
    /// Band Params (the two strips: Top under the head, Bottom at the back, one profile for both),
    /// Twisted Shank - Twist Params and Twisted Shank - Opening Params. A section input that is not
    /// wired changes nothing of the record's. The whole TwistedShank JSON is also accepted.
    /// </summary>
    public class TwistedShankComponent : GH_Component
    {
        // Inputs.
        private const int InDiameter = 0;
        /// <summary>
        /// These indices must follow the order of the Add calls in RegisterInputParams. The
        /// optional-marking loop there also needs them to run without gaps from InDiameter to
        /// InPartId.
        /// </summary>
        private const int InBand = 1;   // optional - Twisted Shank - Band Params
        private const int InTwist = 2;  // optional - Twisted Shank - Twist Params
        private const int InOpening = 3;  // optional - Twisted Shank - Opening Params
        private const int InGemsetWidth = 4;  // optional - the setting width the opening spans
        private const int InOpeningClearance = 5;  // optional - subtracted from the width
        private const int InJson = 6;
        private const int InMaterial = 7;
        private const int InPartId = 8;

        // Outputs.
        private const int OutBreps = 0;
        /// <summary>
        /// Output indices follow the order of the Add calls in RegisterOutputParams.
        /// </summary>
        private const int OutProfiles = 1;
        private const int OutJson = 2;
        private const int OutSemantic = 3;
        private const int OutScheme = 4;
        private const int OutParts = 5;

        public TwistedShankComponent()
          : base("Twisted Shank", "Twisted",
              "Creates a twisted solitaire shank: plain shoulders under the head, two twisted strands on the sides, a plain back",
              "Shanks", "Shanks")
        {
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Ring Diameter", "Diameter",
                "Finger size diameter (the Diameter output of the reader). Not wired: the diameter of the JSON input, else 20.",
                GH_ParamAccess.item);
            pManager.AddGenericParameter("Band", "Band",
                "Band sections (a Twisted Shank - Band Params). They go on top of the JSON input: only the values they carry change.",
                GH_ParamAccess.item);
            pManager.AddGenericParameter("Twist", "Twist",
                "Strands (a Twisted Shank - Twist Params). They go on top of the JSON input: only the values they carry change.",
                GH_ParamAccess.item);
            pManager.AddGenericParameter("Opening", "Opening",
                "Opening under the head (a Twisted Shank - Opening Params). They go on top of the JSON input: only the values they carry change.",
                GH_ParamAccess.item);
            pManager.AddNumberParameter("Gemset Width", "Gemset Width",
                "Width of the setting along X (the Width output of the Magnets component wired with the gemset). With it wired, the opening dimension the record does not set spans the setting minus the Opening Clearance. The cut length of a CUT opening, the strangle opening of a STRANGLE one.",
                GH_ParamAccess.item);
            // 2.8 is the persistent default an unwired Opening Clearance returns. The local in
            // SolveInstance starts from the same value.
            pManager.AddNumberParameter("Opening Clearance", "Opening Clearance",
                "Subtracted from the Gemset Width to size the opening (default 2.8 mm).",
                GH_ParamAccess.item, 2.8);
            pManager.AddGenericParameter("JSON", "JSON",
                "The shank record of the design: wire the JSON output of the Twisted Shank Reader. It sets the band, the twist and the opening; the section inputs (Band, Twist, Opening) then change only the values they carry. The JSON of a whole TwistedShank model is also accepted.",
                GH_ParamAccess.item);
            pManager.AddTextParameter("Material", "Material",
                "Metal token of the metal parts (the Material output of the reader). Not wired: the material of the JSON input, else GOLD_WHITE_18.",
                GH_ParamAccess.item);
            pManager.AddTextParameter("Part ID", "Part ID",
                "Where this component's parts go in the design, as section.id (for example shank.main). Wire the Part ID output of the reader; leave it empty when the design has a single one (shank.main is used).",
                GH_ParamAccess.item);
            // All nine inputs are optional. With nothing wired, the solve falls back to diameter
            // 20 and the kernel default shank on the default ring profile.
            for (var i = InDiameter; i <= InPartId; i++) pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Breps", "Breps",
                "Shank Brep geometry", GH_ParamAccess.list);
            pManager.AddCurveParameter("Profiles", "Profiles",
                "The Top and Bottom sections in place", GH_ParamAccess.list);
            pManager.AddGenericParameter("JSON", "JSON",
                "The shank record as built: every value of the twisted shank, with the same keys as the JSON input (material, diameter, twisted_shank_...). A Panel shows it as JSON.",
                GH_ParamAccess.item);
            pManager.AddTextParameter("Semantic", "Semantic",
                "Semantic text description of the twisted shank",
                GH_ParamAccess.item);
            pManager.AddTextParameter("Scheme", "Scheme",
                "JSON describing every field a twisted shank record takes and its type (no values): wire into Capsule Info. With a Part ID that carries an instance (shank.side) the keys move under it.",
                GH_ParamAccess.item);
            pManager.AddParameter(new Param_Part(), "Parts", "Parts",
                "The band as a part for Capsule Output (<path>).",
                GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // When the license check fails, the solve returns before any output is set.
            if (!ArtisanLicense.Require(this)) return;

            string partId = null;
            DA.GetData(InPartId, ref partId);

            // Scheme is set before the record is read, so it still appears when reading or
            // building fails further down.
            DA.SetData(OutScheme,
              RecordInput.Scheme(ArtisanGrasshopper.Components.Readers.Primary.ShankSchemes.ForStyle(ArtisanGrasshopper.Components.Readers.Primary.ShankStyle.TwistedShank), "shank", partId));

            JObject over;
            string jsonText;
            // On a false return only Scheme has been set. Otherwise over feeds the section
            // builders, and jsonText feeds the whole-model deserialize.
            if (!RecordInput.Read(this, DA, InJson,
                ArtisanGrasshopper.Components.Readers.Primary.ShankSchemes.KeyPrefix(ArtisanGrasshopper.Components.Readers.Primary.ShankStyle.TwistedShank),
                out over, out jsonText)) return;

            // Default finger size: diameter 20, with Length as the circumference, 20 × π ≈ 62.83.
            var fingerSize = new FingerSize
            {
                RegionId = "CUSTOM",
                Diameter = 20.0,
                Length = 20.0 * Math.PI,
                Size = "20"
            };
            double diameter = 20.0;

            // The diameter input takes over the one of the JSON record.
            // Not wired: the one of the JSON input, else the default of 20.
            bool hasDiameter = DA.GetData(InDiameter, ref diameter) && Params.Input[InDiameter].SourceCount > 0;
            if (!hasDiameter && over?["diameter"] is JValue dj && dj.Type != JTokenType.Null)
            {
                diameter = Convert.ToDouble(dj.Value);
                hasDiameter = true;
            }
            // A zero or negative diameter leaves the size at 20. For example, 17 gives Length 17 ×
            // π ≈ 53.41 and Size "17".
            if (hasDiameter && diameter > 0)
            {
                fingerSize.Diameter = diameter;
                fingerSize.Length = diameter * Math.PI;
                fingerSize.Size = diameter.ToString();
            }

            Dictionary<string, object> bandDict = null, twistDict = null, openingDict = null;
            GH_ObjectWrapper templates = null;
            // An unwired input, or one carrying anything other than a string-keyed dictionary,
            // leaves its section dictionary null.
            if (DA.GetData(InBand, ref templates)) bandDict = (templates?.Value as Dictionary<string, object>);
            // Reset so each input's read starts from null.
            templates = null;
            if (DA.GetData(InTwist, ref templates)) twistDict = (templates?.Value as Dictionary<string, object>);
            templates = null;
            if (DA.GetData(InOpening, ref templates)) openingDict = (templates?.Value as Dictionary<string, object>);

            // Under the record (the targeted instance, or the design's single one).
            Asset profile;
            if (over != null)
            {
                // Indices 0, 1 and 2 are used here as band, twist and opening, so they must match
                // the order of the reader's Sections. The wired dictionary is passed second, on
                // top of the one built from the record.
                var builders = ArtisanGrasshopper.Components.Readers.Primary.ShankTwistedReaderComponent.Sections;
                bandDict = RecordInput.Over(builders[0].Build(over, this) as Dictionary<string, object>, bandDict);
                twistDict = RecordInput.Over(builders[1].Build(over, this) as Dictionary<string, object>, twistDict);
                openingDict = RecordInput.Over(builders[2].Build(over, this) as Dictionary<string, object>, openingDict);
            }
            // The band dictionary's profile is used only when it is an Asset. Otherwise the
            // default ring profile is used, and that can still be null.
            profile = bandDict != null && bandDict.TryGetValue("profile", out var profileOut)
              ? profileOut as Asset : null;
            profile = profile ?? AssetsLocalService.GetDefaultAssetFor(Assets.TypeOfAssetBackend.RING_PROFILE);

            ShapesKernel.Models.TwistedShank shank = null;

            // Non-empty JSON text is also tried as a whole TwistedShank model. A parse exception
            // ends the solve. Text that deserializes to null falls through to the default model.
            if (!string.IsNullOrWhiteSpace(jsonText))
            {
                try
                {
                    shank = JsonConvert.DeserializeObject<ShapesKernel.Models.TwistedShank>(jsonText);
                }
                catch (Exception e)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to parse JSON: " + e.Message);
                    return;
                }
                // The finger size from the inputs replaces the one in the JSON when a diameter is
                // given, so the diameter rule above holds; otherwise the model keeps its own.
                if (shank != null && ((hasDiameter && diameter > 0) || shank.FingerSize == null)) shank.FingerSize = fingerSize;
            }

            if (shank == null)
            {
                // Only the default-model path stops on a missing profile. A JSON model goes on
                // with the profiles it carries.
                if (profile == null)
                {
                    this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "No ring profile asset available.");
                    return;
                }

                // Without JSON: the kernel default, on the finger size.
                shank = new ShapesKernel.Models.TwistedShank(fingerSize, profile);
            }

            // Defensive: a JSON lacking an inner profile, twist or opening.
            if (shank.TopProfile == null) shank.TopProfile = new TwistedShankProfile();
            if (shank.BottomProfile == null) shank.BottomProfile = new TwistedShankProfile();
            if (shank.Twist == null) shank.Twist = new TwistedShankTwist();
            if (shank.Opening == null) shank.Opening = new TwistedShankOpening();

            // The two sections share the one record dictionary: a profile browsed once goes to both
            // strips.
            if (shank.TopProfile.Profile == null) shank.TopProfile.Profile = profile;
            if (shank.BottomProfile.Profile == null) shank.BottomProfile.Profile = profile;

            // A profile in the band dictionary goes to both strips; the other band values are
            // applied to the shank.
            if (bandDict != null)
            {
                // Copied so that removing "profile" leaves the merged or wired dictionary
                // untouched. Apply then sees only section values such as topProfileWidth.
                var sharedProfile = new Dictionary<string, object>(bandDict);
                // Any profile key resets both strips, even one whose value is not an Asset. In
                // that case profile holds the default ring profile, which replaces the profiles a
                // JSON model carried.
                if (sharedProfile.Remove("profile") && profile != null)
                {
                    shank.TopProfile.Profile = profile;
                    shank.BottomProfile.Profile = profile;
                }
                ShankDictionary.Apply(shank, sharedProfile, this);
            }
            ShankDictionary.Apply(shank.Twist, twistDict, this);
            ShankDictionary.Apply(shank.Opening, openingDict, this);

            // The opening type token in upper case.
            if (shank.Opening.OpeningType != null)
                shank.Opening.OpeningType = shank.Opening.OpeningType.Trim().ToUpperInvariant();

            // The gemset width sizes the opening dimension the record does not set: the cut length,
            // or the strangle opening.
            double gemsetWidth = 0;
            double openingClearance = 2.8;
            // The gemset width resizes the opening only when it arrives, since no default is
            // registered for it, and Opening Clearance is read only then. For example, a width of
            // 6.5 and a clearance of 2.8 give 3.7.
            if (DA.GetData(InGemsetWidth, ref gemsetWidth))
            {
                DA.GetData(InOpeningClearance, ref openingClearance);
                // Relies on the upper-casing above, so " strangle" matches as well. NONE and any
                // other type size the cut length instead.
                bool strangle = shank.Opening.OpeningType == "STRANGLE";
                // openingDict is the record's opening with the wired one merged over it. A
                // strangleOpening or cutLength key from either source keeps its value, and the
                // gemset width is then ignored. A null openingDict never blocks resizing.
                bool recorded = openingDict != null && openingDict.ContainsKey(strangle ? "strangleOpening" : "cutLength");
                if (!recorded)
                {
                    if (strangle) shank.Opening.StrangleOpening = gemsetWidth - openingClearance;
                    else shank.Opening.CutLength = gemsetWidth - openingClearance;
                }
            }

            // Build.
            Brep brep = null;
            TwistedShankObject obj;
            try
            {
                // Both ValidateOrDie and the object's construction may throw. The catch turns any
                // exception into an error and returns with no geometry set.
                shank.ValidateOrDie();
                obj = new TwistedShankObject(shank, Plane.WorldXY);
                string errorText = null;
                // A false result and a null Brep both count as failure. The kernel's error text is
                // shown when it gives one.
                if (!obj.Compute(ref brep, ref errorText) || brep == null)
                {
                    this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
                        string.IsNullOrEmpty(errorText) ? "Failed to compute the twisted shank." : errorText);
                    return;
                }
            }
            catch (Exception e)
            {
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, e.Message);
                return;
            }

            DA.SetDataList(OutBreps, new List<Brep> { brep });
            // obj is always assigned here, because every failing path inside the try returns.
            DA.SetDataList(OutProfiles, obj.Profiles);

            // The record flattened for a Panel. The material as given goes over the record's one -
            // an input a user (or the wire of a reader) sets wins.
            string recordMaterial = null;
            // Reached only after a successful build, so a failed solve never sets JSON, Semantic
            // or Parts.
            DA.GetData(InMaterial, ref recordMaterial);
            // An empty or whitespace material falls back to the record's "material" value. Failing
            // that, GOLD_WHITE_18 is written into the flattened record.
            if (string.IsNullOrWhiteSpace(recordMaterial)) recordMaterial = over?.Value<string>("material");
            // Uses the same prefix as the band reader's SchemePrefix. material and diameter are
            // added beside the flattened values.
            var record = ShankDictionary.Flatten(shank, "twisted_shank_");
            record["material"] = string.IsNullOrWhiteSpace(recordMaterial) ? "GOLD_WHITE_18" : recordMaterial;
            // Taken from the model's finger size: the wired or record diameter when one above 0
            // was given, else the JSON model's own value or the default 20.
            record["diameter"] = shank.FingerSize.Diameter;
            DA.SetData(OutJson, new GH_ParamsDictionary(record));

            DA.SetData(OutSemantic, ArtisanGrasshopper.Semantics.GetSemantics(shank));

            // The band: one part, the Brep of Breps.
            var parts = new PartsBuilder(this, partId, "shank.main", recordMaterial);
            parts.Metal(null, null, new[] { brep }, record);
            DA.SetDataList(OutParts, parts.Parts);
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        public override bool Read(GH_IO.Serialization.GH_IReader reader) =>
            ArtisanGrasshopper.Components.Readers.Primary.ReaderIO.Read(this, reader, base.Read);

        protected override System.Drawing.Bitmap Icon => ArtisanGrasshopper.Properties.Resources.RING_TWISTED;

        /// <summary>
        /// Must stay fixed so saved definitions still find this component.
        /// </summary>
        public override Guid ComponentGuid => new Guid("9B2E7C41-5D3A-4F86-A1C8-2E6D9F4B7A10");
    }
}
