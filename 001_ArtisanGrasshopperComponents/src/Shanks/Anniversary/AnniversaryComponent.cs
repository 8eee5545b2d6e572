/*
 * Builds an anniversary band in one solve. It reads an optional shank record and three optional
 * section dictionaries; when the record is present, each section built from it is combined with
 * the wired section. Finger size and material fall back from the wired input to the record, then
 * to a default, and profile assets fall back from the sections to defaults. The Anniversary model
 * is deserialized from the record or constructed from the profiles, patched with the sections,
 * validated and computed by AnniversaryObject. Its geometry, gems and profiles go out with a
 * flattened record, semantics, a scheme and parts.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Drawing;
using ArtisanGrasshopper.Components.Assets;
using ArtisanGrasshopper.Objects;
using ArtisanGrasshopper.Properties;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ShapesKernel.Models;
using ShapesKernel.Objects;
using Rhino.Geometry;
using Dict = System.Collections.Generic.Dictionary<string, object>;
using ShapesKernel;

namespace ArtisanGrasshopper.Components.Shanks.Anniversary
{
    /// <summary>
    /// The anniversary band as one component: JSON in, breps out.
    /// </summary>
    public class AnniversaryComponent : GH_Component
    {
        /// <summary>
        /// Input indices. They must follow the order of the Add calls in RegisterInputParams, and
        /// InPartId must stay the last one because the Optional loop runs up to it.
        /// </summary>
        private const int InDiameter = 0;
        private const int InBand = 1, InStones = 2, InBezels = 3, InJson = 4, InMaterial = 5, InPartId = 6;
        /// <summary>
        /// Output indices matching the order of RegisterOutputParams; an inserted or moved output
        /// needs these shifted with it.
        /// </summary>
        private const int OutBreps = 0, OutCutters = 1, OutGems = 2, OutGemMeshes = 3, OutProfiles = 4;
        private const int OutJson = 5, OutSemantic = 6, OutScheme = 7, OutParts = 8;
        
        public AnniversaryComponent()
            : base("Anniversary", "Anniversary", "Creates an anniversary band: a plain band with a row of touching bezel-set stones along the top (half eternity by default), uniform or graduated", "Shanks", "Shanks") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Ring Diameter", "Diameter", "Finger size diameter (the Diameter output of the reader). Not wired: the diameter of the JSON input, else 20.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Band", "Band", "Band sections (an Anniversary - Band Params). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Stones", "Stones", "Stones (an Anniversary - Stones Params). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Bezels", "Bezels", "Bezel cups (an Anniversary - Bezels Params). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
            pManager.AddGenericParameter("JSON", "JSON", "The shank record of the design: wire the JSON output of the Anniversary Reader. It sets the band, the stones and the bezels; the section inputs (Band, Stones, Bezels) then change only the values they carry. The JSON of a whole Anniversary model is also accepted.", GH_ParamAccess.item);
            pManager.AddTextParameter("Material", "Material", "Metal token of the metal parts (the Material output of the reader). Not wired: the material of the JSON input, else GOLD_WHITE_18.", GH_ParamAccess.item);
            pManager.AddTextParameter("Part ID", "Part ID", "Where this component's parts go in the design, as section.id (for example shank.main). Wire the Part ID output of the reader; leave it empty when the design has a single one (shank.main is used).", GH_ParamAccess.item);
            // Every input from index 0 to InPartId is optional, so the component solves with
            // nothing wired and falls back to the record or to defaults.
            for (var i = 0; i <= InPartId; i++)
                pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Breps", "Breps", "Band and bezels, one Brep", GH_ParamAccess.list);
            pManager.AddBrepParameter("Cutters", "Cutters", "The seat drills under the stones", GH_ParamAccess.list);
            pManager.AddGenericParameter("Gems", "Gems", "Gem objects", GH_ParamAccess.list);
            pManager.AddMeshParameter("Gem Meshes", "Gem Meshes", "Gem meshes", GH_ParamAccess.list);
            pManager.AddCurveParameter("Profiles", "Profiles", "The Top and Bottom sections in place", GH_ParamAccess.list);
            pManager.AddGenericParameter("JSON", "JSON", "The shank record as built: every value of the anniversary band, with the same keys as the JSON input (material, diameter, anniversary_...). A Panel shows it as JSON.", GH_ParamAccess.item);
            pManager.AddTextParameter("Semantic", "Semantic", "Semantic text description of the anniversary band", GH_ParamAccess.item);
            pManager.AddTextParameter("Scheme", "Scheme", "JSON describing every field an anniversary record takes and its type (no values): wire into Capsule Info. With a Part ID that carries an instance (shank.side) the keys move under it.", GH_ParamAccess.item);
            pManager.AddParameter(new Param_Part(), "Parts", "Parts", "The parts of this band for Capsule Output: the band (<path>) and its stones (<path>.anniversary_stones, bezel set).", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Without a license the solve stops before anything is set, so every output stays
            // empty.
            if (!ArtisanLicense.Require(this))
                return;

            string partId = null;
            DA.GetData(InPartId, ref partId);
            // The scheme is set before the record is read, so it is output even when reading the
            // record ends the solve.
            DA.SetData(OutScheme, Components.Util.RecordInput.Scheme(Readers.Primary.ShankSchemes.ForStyle(Readers.Primary.ShankStyle.Anniversary), "shank", partId));

            // Read yields jAnn, the record as a JSON token used for fallbacks, and jsonInput, the
            // raw text deserialized below; both are treated as possibly empty, and a false result
            // ends the solve.
            if (!Components.Util.RecordInput.Read(this, DA, InJson, Readers.Primary.ShankSchemes.KeyPrefix(Readers.Primary.ShankStyle.Anniversary), out var jAnn, out var jsonInput))
                return;

            // Ring size used when no positive diameter arrives: 20 mm across, circumference π × 20
            // ≈ 62.83 mm.
            var ringSize = new FingerSize { RegionId = "CUSTOM", Diameter = 20.0, Length = System.Math.PI * 20.0, Size = "20" };
            var diameter = 20.0;
            // A diameter counts only when a wire feeds the input; an unwired value is ignored and
            // the record's diameter is tried instead.
            var hasDiameter = DA.GetData(InDiameter, ref diameter) && Params.Input[InDiameter].SourceCount > 0;
            // Record fallback: a non-null "diameter" value is converted to double and treated as
            // given.
            if (!hasDiameter && jAnn?["diameter"] is JValue gDiam && gDiam.Type != JTokenType.Null)
            {
                diameter = Convert.ToDouble(gDiam.Value);
                hasDiameter = true;
            }
            // A zero or negative diameter leaves the 20 mm defaults in place. Example: 18 gives
            // Diameter 18, Length 18 × π ≈ 56.55 and Size "18".
            if (hasDiameter && diameter > 0)
            {
                ringSize.Diameter = diameter;
                ringSize.Length = diameter * System.Math.PI;
                ringSize.Size = diameter.ToString();
            }

            Dict bandParams = null, stoneDistorParams = null, bezelsParams = null;
            GH_ObjectWrapper wrapper = null;
            if (DA.GetData(InBand, ref wrapper))
                bandParams = wrapper?.Value as Dict;
            // The wrapper is reset between reads so a failed GetData cannot pass the previous
            // section on; a value that is not a Dictionary<string, object> becomes null.
            wrapper = null;
            if (DA.GetData(InStones, ref wrapper))
                stoneDistorParams = wrapper?.Value as Dict;
            wrapper = null;
            if (DA.GetData(InBezels, ref wrapper))
                bezelsParams = wrapper?.Value as Dict;

            // The reader's Sections are built from the record in the order band, stones, bezels,
            // so indices 0 to 2 must keep that order. Each is passed to RecordInput.Over with the
            // wired dictionary, and the result replaces that dictionary.
            if (jAnn != null)
            {
                var sections = Readers.Primary.ShankAnniversaryReaderComponent.Sections;
                bandParams  = Components.Util.RecordInput.Over(sections[0].Build(jAnn, this) as System.Collections.Generic.Dictionary<string, object>, bandParams);
                stoneDistorParams = Components.Util.RecordInput.Over(sections[1].Build(jAnn, this) as System.Collections.Generic.Dictionary<string, object>, stoneDistorParams);
                bezelsParams = Components.Util.RecordInput.Over(sections[2].Build(jAnn, this) as System.Collections.Generic.Dictionary<string, object>, bezelsParams);
            }

            // Profile assets: the Band and Bezels sections carry theirs under "profile",
            // else the default ring and bezel profiles are used
            Asset topProfile = bandParams?.TryGetValue("profile", out var bt) == true ? bt as Asset : null;
            // A "profile" entry that is missing or not an Asset gives the default ring profile;
            // bezelProfile follows the same rule. Either default may still be null, which is
            // checked only when the shank has to be built.
            topProfile ??= AssetsLocalService.GetDefaultAssetFor(TypeOfAssetBackend.RING_PROFILE);
            Asset bezelProfile = bezelsParams?.TryGetValue("profile", out var bp) == true ? bp as Asset : null;
            bezelProfile ??= AssetsLocalService.GetDefaultAssetFor(TypeOfAssetBackend.BEZEL_PROFILE);

            // The shank as the JSON input holds it,
            // else it is built from the ring and bezel profiles and its defaults
            ShapesKernel.Models.Anniversary shank = null;
            // Malformed text ends the solve with an error. Text that parses to null leaves shank
            // null, and the model is then built from the profiles instead.
            if (!string.IsNullOrWhiteSpace(jsonInput))
            {
                try
                {
                    shank = JsonConvert.DeserializeObject<ShapesKernel.Models.Anniversary>(jsonInput);
                }
                catch (Exception ex)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Failed to parse JSON: {ex.Message}");
                    return;
                }

                // The resolved ring size replaces the parsed shank's own only when a diameter was
                // given, or when the shank carries none.
                if (shank != null && ((hasDiameter && diameter > 0) || shank.FingerSize == null))
                    shank.FingerSize = ringSize;
            }

            if (shank == null)
            {
                // Building needs both profile assets; without either the solve stops with an error
                // and no geometry.
                if (topProfile == null || bezelProfile == null)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "No ring or bezel profile asset available.");
                    return;
                }

                shank = new ShapesKernel.Models.Anniversary(ringSize, topProfile, bezelProfile);
            }

            // top and bottom share one profile asset
            if (shank.TopProfile == null)    shank.TopProfile    = new AnniversaryProfile();
            // Sub-objects missing from a parsed record are created so the assignments and Apply
            // calls below have targets; Bottom takes the same asset as Top.
            if (shank.BottomProfile == null) shank.BottomProfile = new AnniversaryProfile();
            if (shank.Stones == null)        shank.Stones        = new AnniversaryStones();
            if (shank.Bezels == null)        shank.Bezels        = new AnniversaryBezels();
            if (shank.TopProfile.Profile == null)    shank.TopProfile.Profile    = topProfile;
            if (shank.BottomProfile.Profile == null) shank.BottomProfile.Profile = topProfile;
            if (shank.Bezels.Profile == null)        shank.Bezels.Profile        = bezelProfile;

            // the shank dictionary dressing: only the keys someone set over what it is bound to
            if (bandParams != null)
            {
                // Copied so removing "profile" leaves the incoming dictionary untouched. A
                // "profile" key puts topProfile on both sections, overriding a profile the record
                // deserialized, and the remaining keys go to the shank itself.
                var rest = new Dict(bandParams);
                if (rest.Remove("profile") && topProfile != null)
                {
                    shank.TopProfile.Profile    = topProfile;
                    shank.BottomProfile.Profile = topProfile;
                }
                ShankDictionary.Apply(shank, rest, this);
            }

            ShankDictionary.Apply(shank.Stones, stoneDistorParams, this);

            if (bezelsParams != null)
            {
                // Same copy-and-remove as the band: a "profile" key sets bezelProfile on the cups
                // before the other keys are applied to the bezels model.
                var rest = new Dict(bezelsParams);
                if (rest.Remove("profile") && bezelProfile != null)
                    shank.Bezels.Profile = bezelProfile;

                ShankDictionary.Apply(shank.Bezels, rest, this);
            }

            // the size distribution is matched in upper case, no matter the case the string comes in (e.g. 'uniform', 'graduated')
            if (shank.Stones.StoneSizeDistribution != null)
                shank.Stones.StoneSizeDistribution = shank.Stones.StoneSizeDistribution.Trim().ToUpperInvariant();

            // The shank: band under the stones, bezels around them, seat drills underneath
            Brep shankBrep = null;
            var messages = string.Empty;
            AnniversaryObject obj;

            try
            {
                // Validation runs inside the try, so a thrown rule violation becomes a component
                // error instead of escaping the solve.
                shank.ValidateOrDie();

                obj = new AnniversaryObject(shank, Plane.WorldXY);
                // Failure is a false result or a null Brep. The computed messages become the error
                // when there are any, otherwise a generic text is shown.
                if (!obj.Compute(ComputationMode.Standard, ref shankBrep, ref messages) || shankBrep == null)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, string.IsNullOrEmpty(messages) ? "Failed to compute the anniversary band." : messages);
                    return;
                }
            }
            catch (Exception ex)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, ex.Message);
                return;
            }

            // The band and bezels leave as one Brep in a one-item list.
            DA.SetDataList(OutBreps, new List<Brep> { shankBrep });
            DA.SetDataList(OutCutters, obj.CutterBreps);

            var gems      = new List<GH_GemObject>();
            var gemMeshes = new List<Mesh>();
            // Null gems are skipped. A gem whose mesh throws or is null still goes to Gems, so
            // Gems and Gem Meshes may differ in count and index.
            foreach (var gem in obj.Gems)
            {
                if (gem == null) continue;
                gems.Add(new GH_GemObject(gem));
                Mesh m = null;
                try { m = gem.GetMesh(); } catch { }
                if (m != null) gemMeshes.Add(m);
            }

            DA.SetDataList(OutGems, gems);
            DA.SetDataList(OutGemMeshes, gemMeshes);
            DA.SetDataList(OutProfiles, obj.Profiles);

            // Material is the wired text, else the record's "material". The GOLD_WHITE_18 default
            // is applied only to the JSON output, so PartsBuilder receives the value before that
            // default and may get null.
            var material = (string)null;
            DA.GetData(InMaterial, ref material);
            if (string.IsNullOrWhiteSpace(material))
                material = jAnn?.Value<string>("material");

            // the built shank as a flat dictionary (anniversary_*), one key
            // per file field, plus the scalars a file carries on the shank object
            var outProps = ShankDictionary.Flatten(shank, "anniversary_");
            outProps["material"] = string.IsNullOrWhiteSpace(material) ? "GOLD_WHITE_18" : material;
            // The diameter written back is ringSize's, which stays 20 when no positive diameter
            // came in, even if a parsed shank kept its own finger size.
            outProps["diameter"] = ringSize.Diameter;
            DA.SetData(OutJson, new GH_ParamsDictionary(outProps));
            DA.SetData(OutSemantic, Semantics.GetSemantics(shank));

            // Parts go under the wired Part ID, else "shank.main". The metal part carries the
            // shank Brep with the flattened properties, and the stones go under
            // "anniversary_stones" as bezel-set gems.
            var pb = new PartsBuilder(this, partId, "shank.main", material);
            pb.Metal(null, null, new[] { shankBrep }, outProps);
            pb.Gems("anniversary_stones", null, obj.Gems, "BEZEL", null);
            DA.SetDataList(OutParts, pb.Parts);
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;
        /// <summary>
        /// Loading goes through ReaderIO.Read, which receives base.Read as a delegate.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader) => Readers.Primary.ReaderIO.Read(this, reader, base.Read);
        protected override Bitmap Icon => Resources.RING_ANNIVERSARY;
        public override Guid ComponentGuid => new Guid("5C1F8A27-3E94-4B6D-9A72-1D8E4F6C2B10");
    }
}
