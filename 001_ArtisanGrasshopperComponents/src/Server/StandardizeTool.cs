using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ShapesKernel.Enums;
using ShapesKernel.Gems;
using ShapesKernel.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;

namespace ArtisanGrasshopper.Components.Server;

/// <summary>
/// Server tool that opens an uploaded .3dm headless in its own temporary document, explodes its
/// visible blocks and sorts the remaining geometry into metal, gem and pearl parts.
/// </summary>
internal sealed class StandardizeTool
{
    /// <summary>Gem type names accepted as technical output (certified GemObjects).</summary>
    private static readonly HashSet<string> GemTypes = new(StringComparer.Ordinal)
    {
        "DiamondCertified", "DiamondNonCertified", "DiamondWithoutReference",
        "Gemstone", "GemstoneUnlisted", "CustomGem"
    };

    /// <summary>
    /// Every 3DM file begins with these ASCII bytes; anything shorter or different is rejected
    /// before it is written to disk.
    /// </summary>
    private static readonly byte[] Signature = System.Text.Encoding.ASCII.GetBytes("3D Geometry File Format ");
    private static readonly Regex CutterLayer = new(@"^(cutting objects?|cutters?( \d+)?)$",
        RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
    private static readonly Regex MetalLayer = new(@"^Metal 0?([123])$",
        RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

    /// <summary>Gems at 0.30 ct and above go to gem_01; the rest to gem_02.</summary>
    private const double CertifiedCarat = 0.30;
    /// <summary>Range accepted as a ring finger (inner diameter).</summary>
    private const double MinFingerDiameter = 10.0;
    private const double MaxFingerDiameter = 30.0;

    public int BlocksExploded { get; private set; }
    public int GemsRecovered { get; private set; }
    public int PearlCount { get; private set; }

    /// <summary>Technical parts: the metal parts and the gem parts.</summary>
    public List<Part> TechParts { get; } = new();
    /// <summary>Parts sent to the viewer GLB: the technical parts plus the pearls.</summary>
    public List<Part> GlbParts { get; } = new();
    /// <summary>Human-readable notes.</summary>
    public List<string> Warnings { get; } = new();
    /// <summary>Ring size of the visible body, or JSON null when it cannot be estimated safely.</summary>
    public JToken RingSize { get; private set; } = JValue.CreateNull();

    public static StandardizeTool Run(byte[] file, Metal fallbackMetal, string region)
    {
        // A file shorter than the signature fails here, so the version read below always has at
        // least zero bytes to work with.
        if (file.Length < Signature.Length ||
            !Signature.SequenceEqual(file.Take(Signature.Length)))
            throw new ServerToolException("The file is not a readable 3DM.", false);

        // The version field after the signature: 50, 60, 70 or 80 for Rhino 5 to 8.
        string tail = System.Text.Encoding.ASCII.GetString(file, Signature.Length,
            Math.Min(8, file.Length - Signature.Length)).Trim();
        // Only a file from a newer major version is refused: a tail of 80 on a server whose major
        // version is 7 gives 80 / 10 = 8 > 7. Values below 50 or an unparsable tail let the file
        // through to the open attempt.
        if (int.TryParse(tail, out int rhinoEnd) && rhinoEnd >= 50 && rhinoEnd / 10 > RhinoApp.Version.Major)
            throw new ServerToolException(
                $"The file was saved with Rhino {rhinoEnd / 10} and the server runs Rhino {RhinoApp.Version.Major}: " +
                $"save it as Rhino {RhinoApp.Version.Major} (File > Save As) and upload it again.", false);

        var tool = new StandardizeTool();
        // A unique name per call keeps concurrent uploads from overwriting each other's temporary
        // file.
        string tempPath = Path.Combine(Path.GetTempPath(), "artisan-drive-" + Guid.NewGuid().ToString("N") + ".3dm");
        RhinoDoc doc = null;
        try
        {
            File.WriteAllBytes(tempPath, file);
            // Any exception from the headless open is treated like a null document, so both cases
            // give the same user message.
            try { doc = RhinoDoc.OpenHeadless(tempPath); } catch (Exception) { doc = null; }
            if (doc == null)
                throw new ServerToolException("The file is not a readable 3DM.", false);
            tool.Standardize(doc, fallbackMetal, region);
        }
        finally
        {
            // The document is disposed before the file is deleted, so the file is no longer held
            // open when the delete runs. A failed delete is ignored and never hides the result or
            // the original exception.
            doc?.Dispose();
            try { File.Delete(tempPath); } catch (Exception) { }
        }
        return tool;
    }

    private void Standardize(RhinoDoc doc, Metal fallbackMetal, string region)
    {
        // A unitless model is taken to be in millimetres already. Any other unit is scaled, so the
        // ring diameter compared against 10–30 mm below is in millimetres.
        if (doc.ModelUnitSystem != UnitSystem.Millimeters && doc.ModelUnitSystem != UnitSystem.None)
        {
            Warnings.Add($"The file is in {doc.ModelUnitSystem}: scaled to millimetres.");
            doc.AdjustModelUnitSystem(UnitSystem.Millimeters, true);
        }

        // Step 1: every visible, unlocked block is exploded, nested blocks included.
        foreach (var instance in doc.Objects.GetObjectList(ObjectType.InstanceReference).OfType<InstanceObject>().ToArray())
        {
            // Hidden or locked blocks stay whole and are counted later with the hidden objects.
            // Definition geometry is skipped because it is not placed in the model.
            if (!instance.Visible || instance.IsLocked || instance.IsInstanceDefinitionGeometry) continue;
            // The pieces are added to the document, so the second pass below sees them as ordinary
            // objects.
            Guid[] ids = doc.Objects.AddExplodedInstancePieces(instance, true, true);
            if (ids == null || ids.Length == 0) Warnings.Add("A block could not be exploded and was left out.");
            else BlocksExploded++;
        }

        // Step 2: gems and metal of what remains. A metal part is created for each metal layer in use.
        Metal[] metals = DocumentMetals(doc) ?? new[] { fallbackMetal };
        // Index 0 to 2 stands for metal_01 to metal_03. Geometry on a layer that is not a metal
        // layer falls into index 0.
        var byToken = new Part[3];
        var gemParts = new Dictionary<string, Part>(StringComparer.Ordinal); // gem parts accumulate
        var pearlPart = new Part("gem_03") { Label = "Gem 03", Material = "PEARL" };
        var recovery = new GemRecovery();
        var metalFeatures = new List<GeometryBase>();
        int hidden = 0, unreadable = 0, unclosed = 0, meshes = 0, cutters = 0;

        // Hidden and locked objects are enumerated on purpose, so they can be counted in the
        // warning instead of silently vanishing. ToArray takes a snapshot of the list.
        foreach (var rhinoObject in doc.Objects.GetObjectList(new ObjectEnumeratorSettings
        { HiddenObjects = true, LockedObjects = true }).ToArray())
        {
            if (rhinoObject.IsInstanceDefinitionGeometry || rhinoObject.Geometry == null) continue;
            GeometryBase geometry = rhinoObject.Geometry;
            bool supported = geometry is Brep or Extrusion or Surface or Mesh or SubD;

            // Only supported geometry types add to the hidden count; hidden curves or points are
            // not reported.
            if (!rhinoObject.Visible || rhinoObject.IsLocked)
            {
                if (supported) hidden++;
                continue;
            }
            if (!supported) continue; // points, annotation, curves: irrelevant to the piece

            string type = geometry.UserDictionary != null &&
                geometry.UserDictionary.TryGetString("ObjectType", out var t) ? t : null;

            if (type != null && GemTypes.Contains(type))
            {
                var gem = StoredGem(geometry);
                // The object is not guessed as a gem, and it does not fall through to the metal
                // branch either.
                if (gem == null) unreadable++;  // unreadable: left out and counted, never guessed
                else AddGem(gemParts, gem);
            }
            else if (type == "Pearl" || type == "Cabochon")
            {
                pearlPart.Metal.Add(geometry.Duplicate());
                PearlCount++;
            }
            else if (type == null && recovery.TryRecover(doc, rhinoObject, out var recovered))
            {
                AddGem(gemParts, recovered);
                GemsRecovered++;
            }
            else
            {
                // Not a gem or a pearl: read by the layer it lives on.
                string layer = doc.Layers[rhinoObject.Attributes.LayerIndex]?.Name ?? string.Empty;
                // Cutters are detected by type or by layer name, such as "Cutters 2" or "cutting
                // object". They are dropped before they can count as metal.
                if (type == "Cutter" || CutterLayer.IsMatch(layer)) { cutters++; continue; }
                int part = 0;
                var match = MetalLayer.Match(layer);
                // The regex accepts only 1 to 3, so the part index is always 0 to 2.
                if (match.Success) part = int.Parse(match.Groups[1].Value) - 1;
                // When the document names fewer metals than the part index, the last one is
                // reused. For example, metal_03 with two metals takes metals[1].
                byToken[part] ??= new Part("metal_0" + (part + 1)) { Label = "Metal 0" + (part + 1), Material = metals[Math.Min(part, metals.Length - 1)].ToString() };
                // Surfaces and SubDs are turned into Breps so the section code below can intersect
                // them; Sections has no Surface or SubD case. When a SubD cannot be converted, the
                // duplicate is kept and is later skipped by the sections.
                GeometryBase body = geometry is Surface surface ? surface.ToBrep()
                    : geometry is SubD subD ? (subD.ToBrep() ?? subD.Duplicate())
                    : geometry.Duplicate();
                byToken[part].Metal.Add(body);
                metalFeatures.Add(body);
                // A mesh is counted as closed or not from the mesh itself. Other bodies are
                // checked after conversion, and a SubD that stays a SubD is never counted as
                // unclosed.
                if (geometry is Mesh mesh) { meshes++; if (!mesh.IsClosed) unclosed++; }
                else if (body is Brep brep && !brep.IsSolid) unclosed++;
                else if (body is Extrusion extrusion && !extrusion.IsSolid) unclosed++;
            }
        }

        // Metal parts come first in token order, then gem parts sorted by key, so the output order
        // does not depend on the order of objects in the file.
        TechParts.AddRange(byToken.Where(p => p != null));
        TechParts.AddRange(gemParts.OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => p.Value));
        GlbParts.AddRange(TechParts);
        if (PearlCount > 0) GlbParts.Add(pearlPart);

        if (hidden > 0) Warnings.Add($"{hidden} hidden or locked object{(hidden == 1 ? "" : "s")} left out.");
        if (cutters > 0) Warnings.Add($"{cutters} cutter{(cutters == 1 ? "" : "s")} left out: not part of the piece.");
        if (unreadable > 0) Warnings.Add($"{unreadable} gem{(unreadable == 1 ? "" : "s")} could not be read and {(unreadable == 1 ? "is" : "are")} not counted.");
        if (meshes > 0) Warnings.Add($"{meshes} mesh{(meshes == 1 ? "" : "es")} not recognised as gems: counted as metal.");
        if (unclosed > 0) Warnings.Add($"{unclosed} metal object{(unclosed == 1 ? " is" : "s are")} not closed: the metal weight is approximate.");
        if (PearlCount > 0) Warnings.Add($"{PearlCount} pearl{(PearlCount == 1 ? "" : "s")} or cabochon{(PearlCount == 1 ? "" : "s")} not in the chart (no carat weight).");

        // A failed ring-size estimate, including a missing regions.json, becomes a warning and
        // leaves RingSize as JSON null.
        try { RingSize = EstimateRingSize(doc, metalFeatures, region, Warnings); }
        catch (Exception error) { Warnings.Add("The ring size could not be estimated (" + error.Message + ")."); }
    }

    /// <summary>
    /// Adds a gem to its chart part. Gems of 0.30 ct and above go to gem_01, the rest to gem_02,
    /// grouped by their compound token.
    /// </summary>
    private static void AddGem(Dictionary<string, Part> parts, GemObject gem)
    {
        // Exactly 0.30 ct goes to gem_01.
        string number = gem.Gem.Carat >= CertifiedCarat ? "01" : "02";
        var probe = new Part("gem");
        probe.Gems.Add(gem);
        // A one-gem probe part gives the compound token for this gem alone. Characters outside
        // a-z, 0-9, _ and - become "_" so the key is usable as a part name.
        string token = probe.GemCompoundToken ?? "DIAMOND"; // one shape and one compound per part
        string key = "gem_" + number + "." +
            Regex.Replace(token.ToLowerInvariant(), @"[^a-z0-9_\-]", "_");
        if (!parts.TryGetValue(key, out Part part)) parts[key] = part = new Part(key) { Label = "Gem " + number };
        part.Gems.Add(gem);
    }

    /// <summary>
    /// The GemObject a geometry stores under "GemObject" as JSON.
    /// Null when absent or unreadable.
    /// </summary>
    private static GemObject StoredGem(GeometryBase geometry)
    {
        var dictionary = geometry.UserDictionary;
        if (dictionary == null || !dictionary.TryGetString("GemObject", out var raw) ||
            string.IsNullOrWhiteSpace(raw)) return null;
        try
        {
            var gem = JsonConvert.DeserializeObject<GemObject>(raw);
            if (gem?.Gem == null) return null;
            // The plane is stored beside the JSON and overrides any plane the JSON carries.
            if (dictionary.TryGetPlane("Plane", out Plane plane)) gem.Plane = plane;
            return gem;
        }
        catch (Exception) { return null; }
    }

    /// <summary>Metal materials of the piece, in order, from the document Outliner; null when not saved.</summary>
    private static Metal[] DocumentMetals(RhinoDoc doc)
    {
        try
        {
            string raw = doc.Strings.GetValue("TorteLor", "Outliner");
            if (string.IsNullOrWhiteSpace(raw)) return null;
            var metals = new List<Metal>();
            foreach (JToken token in (JObject.Parse(raw)["Metals"] as JArray ?? new JArray()))
            {
                // A metal may be stored as an enum number or as a case-insensitive name. Other
                // entries are skipped silently.
                if (token.Type == JTokenType.Integer && Enum.IsDefined(typeof(Metal), token.Value<int>())) metals.Add((Metal)token.Value<int>());
                else if (token.Type == JTokenType.String && Enum.TryParse(token.Value<string>(), true, out Metal named)) metals.Add(named);
            }
            // Only the first three metals are kept, one for each metal layer. An empty list
            // returns null, so the fallback metal is used.
            return metals.Count > 0 ? metals.Take(3).ToArray() : null;
        }
        catch (Exception) { return null; }
    }

    /// <summary>
    /// Estimates the ring size of the visible body from plane sections that approximate the inner
    /// band diameter. A RingCurve in the document sets the region. Returns JSON null when the
    /// diameter is outside the finger range or the sections are inconclusive.
    /// </summary>
    private static JToken EstimateRingSize(RhinoDoc doc, List<GeometryBase> geometry, string region, List<string> warnings)
    {
        double tolerance = doc.ModelAbsoluteTolerance;
        var plane = Plane.WorldXY;
        // The origin is shifted 0.001 along X, so a wall lying exactly on the YZ plane still sorts
        // cleanly to one side of the centre.
        plane.Origin = new Point3d(0.001, 0, 0);
        double positiveWall = double.MinValue, negativeWall = double.MaxValue;
        foreach (BoundingBox box in Sections(geometry, plane, tolerance))
        {
            // The names are swapped against the signs: positiveWall gathers the inner edge of
            // sections left of the origin. The diameter is the gap between the two sides, for
            // example |9 - (-8.5)| = 17.5.
            if (box.Center.X < 0) positiveWall = Math.Max(positiveWall, box.Max.X);
            else if (box.Center.X > 0) negativeWall = Math.Min(negativeWall, box.Min.X);
        }
        // Without material on both sides of the origin there is no band to measure.
        if (positiveWall == double.MinValue || negativeWall == double.MaxValue) return JValue.CreateNull();

        // Height sections on the YZ plane
        double topWall = double.MinValue, bottomWall = double.MaxValue;
        foreach (BoundingBox box in Sections(geometry, Plane.WorldYZ, tolerance))
        {
            if (box.Center.Z < 0) topWall = Math.Max(topWall, box.Max.Z);
            else if (box.Center.Z > 0) bottomWall = Math.Min(bottomWall, box.Min.Z);
        }

        double diameter = Math.Abs(negativeWall - positiveWall);
        // Because this check already returns outside 10–30, the 15 points below are always added.
        // The 8–35 branch is never reached.
        if (diameter < MinFingerDiameter || diameter > MaxFingerDiameter) return JValue.CreateNull();

        // probability: base 40 + height section 30 + diameter in range 15 (10 when only
        // plausible) + wall agreement 10 (ratio > 0.9) or 5 (ratio > 0.7) + both height walls 5
        int probability = 40;
        if (topWall > double.MinValue) probability += 30;
        if (diameter >= MinFingerDiameter && diameter <= MaxFingerDiameter) probability += 15;
        else if (diameter >= 8 && diameter <= 35) probability += 10;
        double larger = Math.Max(Math.Abs(positiveWall), Math.Abs(negativeWall));
        // This ratio shows how centred the ring is. Walls at -8 and 9 give 8 / 9 ≈ 0.89, which is
        // worth 5 points.
        double imbalance = larger > 0 ? Math.Min(Math.Abs(positiveWall), Math.Abs(negativeWall)) / larger : 0;
        if (imbalance > 0.9) probability += 10; else if (imbalance > 0.7) probability += 5;
        if (topWall > double.MinValue && bottomWall < double.MaxValue) probability += 5;

        // A RingCurve of the document (its region stored in "Parameters") overrides the region.
        foreach (var curveObject in doc.Objects.GetObjectList(ObjectType.Curve))
        {
            var dictionary = curveObject.Geometry?.UserDictionary;
            if (dictionary == null || !dictionary.TryGetString("ObjectType", out var owner) ||
                owner != "RingCurve") continue;
            if (!dictionary.TryGetString("Parameters", out var raw)) continue;
            string regionId = JObject.Parse(raw)["FingerSize"]?["RegionId"]?.Value<string>();
            if (string.IsNullOrWhiteSpace(regionId)) continue;
            // The first RingCurve with a region wins. Malformed Parameters JSON throws and is
            // caught by the caller.
            region = regionId;
            break;
        }

        // regions.json is looked up next to the kernel assembly first, then next to this assembly.
        // An empty Location is skipped.
        string file = new[] { typeof(RegionA).Assembly.Location, typeof(StandardizeTool).Assembly.Location }
            .Where(location => !string.IsNullOrEmpty(location))
            .Select(location => Path.Combine(Path.GetDirectoryName(location), "regions.json"))
            .FirstOrDefault(File.Exists);
        if (file == null) throw new InvalidOperationException("regions.json not found");
        var regions = JsonConvert.DeserializeObject<RegionA[]>(File.ReadAllText(file));
        RegionA electronic = regions?.FirstOrDefault(r => string.Equals(r.Id, region, StringComparison.OrdinalIgnoreCase));
        if (electronic == null && regions != null)
        {
            warnings.Add($"Unknown ring size region \"{region}\": USA used. Known: {string.Join(", ", regions.Select(r => r.Id))}.");
            region = "USA";
            electronic = regions.FirstOrDefault(r => r.Id == region);
        }
        // The nearest size by absolute diameter difference is chosen. On a tie, OrderBy keeps the
        // earlier size in the file.
        RegionSize closest = electronic?.Sizes?.OrderBy(s => Math.Abs(s.Diameter - diameter)).FirstOrDefault()
            ?? throw new InvalidOperationException($"unknown ring size region \"{region}\"");

        return new JObject
        {
            ["region"] = electronic.Id,
            ["size"] = closest.Size,
            ["diameter"] = closest.Diameter,
            ["measuredDiameter"] = Math.Round(diameter, 3),
            ["probability"] = probability
        };
    }

    /// <summary>Intersection curves of the geometry with a plane, as 3D bounding boxes.</summary>
    private static List<BoundingBox> Sections(IEnumerable<GeometryBase> geometry, Plane plane, double tolerance)
    {
        var boxes = new List<BoundingBox>();
        foreach (GeometryBase item in geometry)
        {
            // An empty box would give corners from an invalid box, and the length check guards the
            // All calls.
            double[] distances = item.GetBoundingBox(true).GetCorners().Select(plane.DistanceTo).ToArray();
            if (distances.Length != 0 && (distances.All(d => d > tolerance) || distances.All(d => d < -tolerance)))
                continue; // the plane cannot cross the object's box: skip the costly intersection
            Curve[] curves = null;
            switch (item)
            {
                case Brep brep: Intersection.BrepPlane(brep, plane, tolerance, out curves, out _); break;
                case Extrusion extrusion:
                    // The temporary Brep is disposed after the intersection. Only Breps,
                    // Extrusions and Meshes give sections.
                    using (Brep brep = extrusion.ToBrep())
                        if (brep != null) Intersection.BrepPlane(brep, plane, tolerance, out curves, out _);
                    break;
                case Mesh mesh:
                    var meshCurves = Intersection.MeshPlane(mesh, plane);
                    // Polylines with fewer than two points cannot form a curve.
                    curves = meshCurves?.Where(p => p != null && p.Count > 1)
                        .Select(p => (Curve)new PolylineCurve(p)).ToArray();
                    break;
            }
            if (curves == null) continue;
            foreach (Curve curve in curves)
            {
                if (curve == null) continue;
                boxes.Add(curve.GetBoundingBox(true));
                curve.Dispose();
            }
        }
        return boxes;
    }
}
