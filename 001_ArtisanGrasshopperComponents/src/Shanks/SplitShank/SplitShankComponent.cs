/*
 * Builds a split shank ring from an optional JSON record, the Curve and Gems dictionaries, section
 * profiles and direct inputs, and outputs its Brep, gems, meshes, a flattened record, a semantic
 * text, a field scheme and parts. SolveInstance first resolves the finger size. It then lays the
 * wired dictionaries over the record's own sections and takes the ring model from the parsed JSON,
 * or builds a new one on the profile. Next it applies the dictionaries and the Gemset Width
 * opening, and can swap in section profiles. SplitShankObject then computes the geometry. A
 * failure at any step adds an error message and returns before the geometry outputs are set.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ArtisanGrasshopper.Components.Assets;
using ArtisanGrasshopper.Components.Readers;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Components.Util;
using ArtisanGrasshopper.Objects;
using ArtisanGrasshopper.Properties;
using Rhino.Geometry;
using ShapesKernel.Gems;
using ShapesKernel.Models;
using ShapesKernel.Objects;

namespace ArtisanGrasshopper.Components.Shanks.SplitShank
{
    public class SplitShankComponent : GH_Component
    {
        /// <summary>
        /// Input port indices, which must follow the order of the Add calls in RegisterInputParams
        /// because SolveInstance reads every port by these numbers.
        /// </summary>
        const int InDiameter = 0, InProfile = 1, InCurve = 2, InGems = 3, InSections = 4, InGemsetWidth = 5, InOpeningClearance = 6, InJson = 7, InMaterial = 8, InPartId = 9;
        /// <summary>
        /// Output port indices, in the same order as RegisterOutputParams.
        /// </summary>
        const int OutBreps = 0, OutGems = 1, OutMeshes = 2, OutJson = 3, OutSemantic = 4, OutScheme = 5, OutParts = 6;

        public SplitShankComponent()
            : base("Split Shank", "Split Shank", "Creates a split shank (forked arms) with optional gems", "Shanks", "Shanks") { }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Ring Diameter", "Diameter", "Finger size diameter (the Diameter output of the reader). Not wired: the diameter of the JSON input, else 20.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Profile", "Profile", "Ring profile Asset for the sections. Default: the default ring profile", GH_ParamAccess.item);
            pManager.AddGenericParameter("Curve", "Curve", "Curve parameters (a Split Shank - Curve Params). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Gems", "Gems", "Gems parameters (a Split Shank - Gems Params). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Sections", "Sections", "Section profiles along the shank (Advanced - Profile Parameters, one per section). Default: three sections at t = 0, 0.5 and 1", GH_ParamAccess.list);
            // The opening dimension of the shank: the window between the arm tips.
            pManager.AddNumberParameter("Gemset Width", "Gemset Width", "Width of the setting along X (the Width output of the Magnets component wired with the gemset). With it wired, the opening dimension the record does not set spans the setting minus the Opening Clearance. Here the opening length between the arm tips.", GH_ParamAccess.item);
            // Registered with a persistent default of 2.8, the same value SolveInstance starts its
            // clearance from.
            pManager.AddNumberParameter("Opening Clearance", "Opening Clearance", "Subtracted from the Gemset Width to size the opening (default 2.8 mm).", GH_ParamAccess.item, 2.8);
            pManager.AddGenericParameter("JSON", "JSON", "The shank record of the design: wire the JSON output of the Split Shank Reader. It sets the curve and the gems; the section inputs (Curve, Gems) then change only the values they carry. The JSON of a whole SplitShank model is also accepted.", GH_ParamAccess.item);
            pManager.AddTextParameter("Material", "Material", "Metal token of the metal parts (the Material output of the reader). Not wired: the material of the JSON input, else GOLD_WHITE_18.", GH_ParamAccess.item);
            pManager.AddTextParameter("Part ID", "Part ID", "Where this component's parts go in the design, as section.id (for example shank.main). Wire the Part ID output of the reader; leave it empty when the design has a single one (shank.main is used).", GH_ParamAccess.item);
            // All of them are optional.
            for (int i = 0; i < 10; i++) pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Breps", "Breps", "Ring Brep geometry", GH_ParamAccess.list);
            pManager.AddGenericParameter("Gems", "Gems", "Gem geometries", GH_ParamAccess.list);
            pManager.AddGeometryParameter("Meshes", "Meshes", "Gem Meshes", GH_ParamAccess.list);
            pManager.AddGenericParameter("JSON", "JSON", "The shank record as built: every value of the split shank, with the same keys as the JSON input (material, diameter, split_shank_...). A Panel shows it as JSON.", GH_ParamAccess.item);
            pManager.AddTextParameter("Semantic", "Semantic", "Semantic text description of the split shank", GH_ParamAccess.item);
            pManager.AddTextParameter("Scheme", "Scheme", "JSON describing every field a split shank record takes and its type (no values): wire into Capsule Info. With a Part ID that carries an instance (shank.side) the keys move under it.", GH_ParamAccess.item);
            pManager.AddParameter(new Param_Part(), "Parts", "Parts", "The parts of this shank for Capsule Output: the band (<path>) and the gems (<path>.split_shank_gems).", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // A failed license check returns before any output is set.
            if (!ArtisanLicense.Require(this)) return;

            string partId = null;
            DA.GetData(InPartId, ref partId);
            // The scheme is set before the JSON is read, so it still reaches its output when a
            // later step returns early.
            DA.SetData(OutScheme, RecordInput.Scheme(ShankSchemes.ForStyle(ShankStyle.SplitShank), "shank", partId));

            // The JSON record first, if wired: it carries the whole shank. A wired section input goes on top of it
            // so only the values wired change what the design carries.
            if (!RecordInput.Read(this, DA, InJson, ShankSchemes.KeyPrefix(ShankStyle.SplitShank), out var json, out var jsonText)) return;

            // Fallback finger size of 20 mm: Length is the circumference 20π ≈ 62.83 and Size is
            // the text "20".
            var dia = new FingerSize { RegionId = "CUSTOM", Diameter = 20, Length = 20 * Math.PI, Size = "20" };

            // Diameter: the input wins; else the JSON one.
            double diaInput = 20;
            // A diameter counts as given only when GetData succeeds and the port also has at least
            // one source wire.
            var dInputWired = DA.GetData(InDiameter, ref diaInput) && Params.Input[InDiameter].SourceCount > 0;
            // With no wired diameter, a non-null JSON "diameter" value takes its place and is then
            // treated as given.
            if (!dInputWired && json?["diameter"] is JValue dVal && dVal.Type != JTokenType.Null)
            {
                diaInput = Convert.ToDouble(dVal.Value);
                dInputWired = true;
            }

            // A zero or negative diameter leaves the 20 mm fallback in place; 17.5, for example,
            // gives Length ≈ 54.98 and Size "17.5".
            if (dInputWired && diaInput > 0)
            {
                dia.Diameter = diaInput;
                dia.Length = diaInput * Math.PI;
                dia.Size = diaInput.ToString();
            }

            GH_ObjectWrapper goo = null;
            // A value on the Profile port that is not an Asset counts as no value. The default
            // ring profile can still be null, and that is checked only when a new model must be
            // built.
            var profile = DA.GetData(InProfile, ref goo) ? goo?.Value as Asset : null;
            profile = profile ?? AssetsLocalService.GetDefaultAssetFor(TypeOfAssetBackend.RING_PROFILE);

            Dictionary<string, object> curveParams = null, gemsParams = null;
            goo = null;
            // Anything other than a string-keyed dictionary leaves curveParams null; the same
            // holds for gemsParams below.
            if (DA.GetData(InCurve, ref goo)) curveParams = goo?.Value as Dictionary<string, object>;

            goo = null;
            if (DA.GetData(InGems, ref goo)) gemsParams = goo?.Value as Dictionary<string, object>;

            // The curve and gems sections of the JSON record, with the wired inputs on top.
            if (json != null)
            {
                // The reader's section builders: index 0 builds the curve dictionary from the
                // record and index 1 the gems dictionary.
                var sections = ShankSplitReaderComponent.Sections;
                curveParams = RecordInput.Over(sections[0].Build(json, this) as Dictionary<string, object>, curveParams);
                gemsParams = RecordInput.Over(sections[1].Build(json, this) as Dictionary<string, object>, gemsParams);
            }

            // Section profiles along the shank (Advanced - Profile Parameters components, one per section).
            var sectionGoos = new List<GH_ObjectWrapper>();
            DA.GetDataList(InSections, sectionGoos);

            // The ring: the JSON record when it parses to one, else a new one on the profile.
            ShapesKernel.Models.SplitShank ring = null;

            // jsonText is the raw record text from RecordInput.Read; blank text skips
            // deserialization and leaves ring null.
            if (!string.IsNullOrWhiteSpace(jsonText))
            {
                try
                {
                    ring = JsonConvert.DeserializeObject<ShapesKernel.Models.SplitShank>(jsonText);
                }
                catch (Exception ex)
                {
                    // A parse error stops the solution instead of falling back to a new model on
                    // the profile.
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to parse JSON: " + ex.Message);
                    return;
                }

                // The diameter resolved above replaces the one the parsed model carries when one was
                // given, or when the model carries none.
                if (ring != null && ((dInputWired && diaInput > 0) || ring.FingerSize == null)) ring.FingerSize = dia;
            }

            // Reached when no JSON text is wired or it deserialized to null.
            if (ring == null)
            {
                // The profile is required only on this path; a parsed record needs no Profile.
                if (profile == null)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "No ring profile asset available: connect a Profile.");
                    return;
                }

                ring = new ShapesKernel.Models.SplitShank(dia, profile);
            }

            // The params components apply each only the dictionary entries it carries.
            ShankDictionary.Apply(ring.Curve, curveParams, this);
            // The opening dimension: with a gemset setting wired (Gemset Width), the opening spans the setting minus the Opening
            // Clearance when the record left it unset (a record value always wins).
            double width = 0, clearance = 2.8;
            // Runs after the Curve dictionary is applied, so Apply cannot overwrite it, and only
            // when that dictionary has no "openingLength" key. Example: width 6 and clearance 2.8
            // give an OpeningLength of 3.2.
            if (DA.GetData(InGemsetWidth, ref width) && (curveParams == null || !curveParams.ContainsKey("openingLength")))
            {
                // The clearance is read only when a Gemset Width arrives; otherwise it is never
                // used.
                DA.GetData(InOpeningClearance, ref clearance);
                ring.Curve.OpeningLength = width - clearance;
            }

            ShankDictionary.Apply(ring.Gems, gemsParams, this);

            // Wired section items replace ring.Sections only when at least one of them is a
            // dictionary; otherwise the model keeps its own sections.
            if (sectionGoos.Count > 0)
            {
                // The section builder shares dia with the ring, so the sections follow the same
                // finger size.
                var sections = new ShapesKernel.Models.RingBySection(dia);
                int count = 0;
                foreach (var sectionGoo in sectionGoos)
                {
                    if (!(sectionGoo?.Value is Dictionary<string, object> section)) continue;
                    // A section with no "t" entry is placed at t = 0.
                    double t = section.ContainsKey("t") ? Convert.ToDouble(section["t"]) : 0;
                    // Each section starts from the resolved profile asset and is enabled before
                    // its own dictionary values are applied.
                    var columns = new BySectionProfile(t, profile) { Enable = true };

                    // The params components' dictionary also carries the "label" meta, which is not a section value.
                    var details = new Dictionary<string, object>(section);
                    details.Remove("label");
                    ShankDictionary.Apply(columns, details, this);
                    sections.AddSection(columns);
                    count++;
                }

                if (count > 0) ring.Sections = sections;
            }

            Brep brep = null;
            string error = null;
            GemObject[] gems;

            try
            {
                var obj = new SplitShankObject(ring, Plane.WorldXY);

                // Either a false result or a null Brep counts as failure; the error text from
                // Compute is shown when it gives one.
                if (!obj.Compute(ref brep, ref error) || brep == null)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, string.IsNullOrEmpty(error) ? "Failed to compute the split shank." : error);
                    return;
                }

                // The gem objects are read only after a successful Compute.
                gems = obj.GemObjects;
            }
            catch (Exception ex)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, ex.Message);
                return;
            }

            DA.SetDataList(OutBreps, new List<Brep> { brep });

            var gemObjects = new List<GH_GemObject>();
            var meshes = new List<Mesh>();

            foreach (var gem in gems)
            {
                // Null gems are left out of both the Gems and the Meshes outputs.
                if (gem == null) continue;
                gemObjects.Add(new GH_GemObject(gem));
                Mesh m = null;
                // A failed mesh drops only that mesh and the gem stays in Gems, so the two lists
                // can differ in length.
                try { m = gem.GetMesh(); } catch { }
                if (m != null) meshes.Add(m);
            }

            DA.SetDataList(OutGems, gemObjects);
            DA.SetDataList(OutMeshes, meshes);
            // The record as built, with the same keys as the JSON input; Material wins over the JSON one.
            string materialOut = null;
            DA.GetData(InMaterial, ref materialOut);
            // A blank or unwired Material falls back to the record's "material" text.
            if (string.IsNullOrWhiteSpace(materialOut)) materialOut = json?.Value<string>("material");
            var built = ShankDictionary.Flatten(ring.Curve, "split_shank_");
            // Gem values are merged over the curve values, so on a clashing key the gem value is
            // kept.
            foreach (var kv in ShankDictionary.Flatten(ring.Gems, "split_shank_gems_")) built[kv.Key] = kv.Value;
            // material and diameter are written last, so they win over any flattened key of the
            // same name.
            built["material"] = string.IsNullOrWhiteSpace(materialOut) ? "GOLD_WHITE_18" : materialOut;
            built["diameter"] = dia.Diameter;
            DA.SetData(OutJson, new GH_ParamsDictionary(built));
            DA.SetData(OutSemantic, Semantics.GetSemantics(ring));
            // The parts: the band (<path>) and the gems (<path>.split_shank_gems).
            var parts = new PartsBuilder(this, partId, "shank.main", materialOut);
            // The band is a single metal part holding the one Brep and carrying the built record.
            parts.Metal(null, null, new[] { brep }, built);
            // The gems go under the split_shank_gems sub-path, tagged CHANNEL.
            parts.Gems("split_shank_gems", null, gems, "CHANNEL", null);
            DA.SetDataList(OutParts, parts.Parts);
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        /// <summary>
        /// Loading a saved definition goes through ReaderIO, which is handed base.Read to call.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader) => ReaderIO.Read(this, reader, base.Read);

        protected override System.Drawing.Bitmap Icon => Resources.SHANK_SPLIT;

        /// <summary>
        /// Identifies the component in saved definitions; the Curve and Gems params components use
        /// the next two GUIDs.
        /// </summary>
        public override System.Guid ComponentGuid => new System.Guid("4F7A2C91-6D3B-4E85-B1A9-8C2E5F0D7B20");
    }
}
