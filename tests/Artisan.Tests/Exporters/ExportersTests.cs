/*
 * Runs Grasshopper definitions through the exporter, part and capsule components and checks the
 * files and strings they produce. Each test builds a JSON definition whose components refer to
 * each other's outputs as '@id.Output' and solves it with Gh.Solve. The result is indexed by
 * component id and then by output name. The checks read the results back by decoding binary STL
 * bytes, parsing GLB with SharpGLTF, opening 3DM files headlessly in Rhino, or parsing the JSON
 * manifests with Newtonsoft. Tests that write to disk use a fresh folder from NewFolder, so a file
 * found there was written by the same test.
 */
using System;
using System.IO;
using System.Linq;
using Artisan.Tests.Grasshopper;
using static Artisan.Tests.Grasshopper.Gh;
using Grasshopper.Kernel;
using Newtonsoft.Json.Linq;
using Rhino;
using SharpGLTF.Schema2;
using Xunit;

namespace Artisan.Tests.Exporters
{
  public class ExportersTests
  {
    /// <summary>
    /// A 10 × 20 × 30 box given by two opposite corners, and a one-face mesh; the STL tests count
    /// triangles from these, 12 for the box and 1 for the triangle.
    /// </summary>
    private const string Box = "{box:[[0,0,0],[10,20,30]]}";
    private const string Triangle = "{mesh:[[0,0,0],[1,0,0],[0,1,0]], faces:[[0,1,2]]}";

    /// <summary>
    /// Doubles each backslash so that a Windows folder spliced into a JSON string literal keeps its
    /// separators instead of being read as escape sequences.
    /// </summary>
    private static string Json(string text) => text.Replace("\\", "\\\\");

    /// <summary>
    /// Decodes a Base64 output and parses the bytes as a binary GLB, so in-memory exports can be
    /// checked the same way as files on disk.
    /// </summary>
    private static ModelRoot Glb(object base64) => ModelRoot.ParseGLB(new ArraySegment<byte>(Convert.FromBase64String((string)base64)), null);

    [Fact]
    public void ManufacturingStl_WritesOneTrianglePerFace_KeepsAnExistingFile_Base64IsTheSameBytes()
    {
      // The exporter places its file in a "variants" subfolder of Path and names it after the Long
      // Geometric SKU plus the format extension.
      string dir = NewFolder(), file = Path.Combine(dir, "variants", "R-1.stl");
      // Both exporters get the same metal inputs, so the Base64 exporter's bytes can be compared
      // with the written file; the bool is lowercased to form a JSON literal.
      string Definition(bool overwrite, string metal) => Json(@"{components:[
        {id:'stl', type:'Exporter Manufacturing STL', inputs:{Enabled:true, 'Long Geometric SKU':'R-1', Path:'" + dir + "', 'Metal 01':" + metal + ", 'Metal 03':" + Triangle + ", Overwrite:" + overwrite.ToString().ToLower() + @"}},
        {id:'b64', type:'Exporter STL Base64', inputs:{'Metal 01':" + metal + ", 'Metal 03':" + Triangle + "}}]}");

      var r = Gh.Solve(Definition(false, Box));
      Assert.Equal(file, r["stl"]["File Paths"].Single());
      var bytes = File.ReadAllBytes(file);
      // Binary STL is an 80-byte header plus a 4-byte triangle count, then 50 bytes per triangle:
      // box 12 + triangle 1 = 13, so 84 + 650 = 734 bytes.
      Assert.Equal(84 + 13 * 50, bytes.Length);               // 6 quads → 12 triangles, + 1 triangle
      // The little-endian triangle count sits right after the 80-byte header.
      Assert.Equal(13u, BitConverter.ToUInt32(bytes, 80));
      Assert.Equal(bytes, Convert.FromBase64String((string)r["b64"]["Base64"].Single()));

      r = Gh.Solve(Definition(false, Triangle));               // the file is there and Overwrite is off
      Assert.Empty(r["stl"]["File Paths"]);
      Assert.Contains("already exists", r["stl"].Messages.Single().Value);
      // The bytes still match the box-plus-triangle export, which shows that the refused run did
      // not touch the file.
      Assert.Equal(bytes, File.ReadAllBytes(file));
      // With Overwrite on, both inputs now hold the one-face triangle, so the file shrinks to 84 +
      // 2 × 50 = 184 bytes.
      r = Gh.Solve(Definition(true, Triangle));
      Assert.Equal(84 + 2 * 50, File.ReadAllBytes(file).Length);
    }

    [Fact]
    public void GlbFilesAndBase64_OneMeshPerFilledInput_InMetres_YUp()
    {
      string dir = NewFolder();
      // The metal box is lifted to z = 5..35, so the Y = 0 check below can only pass if the
      // exporter shifts the model down.
      string metal = "{box:[[0,0,5],[10,20,35]]}";
      var r = Gh.Solve(Json(@"{components:[
        {id:'gem', type:'Gem by Carat', inputs:{Carat:0.5}},
        {id:'glb', type:'Exporter GLB Files', inputs:{Enabled:true, 'Long Geometric SKU':'R-2', Path:'" + dir + "', 'Metal 02':" + metal + @", 'Gem 01':'@gem.Gem'}},
        {id:'b64', type:'Exporter GLB Base64', inputs:{'Metal 02':" + metal + @", 'Gem 01':'@gem.Gem'}}]}"));
      string file = (string)r["glb"]["File Paths"].Single();
      Assert.Equal(Path.Combine(dir, "variants", "R-2.glb"), file);
      // The file on disk and the Base64 output go through the same assertions.
      foreach (var model in new[] { ModelRoot.Load(file, null), Glb(r["b64"]["Base64"].Single()) })
      {
        // Meshes are named after the inputs that hold geometry, in this order; unfilled inputs
        // produce no mesh.
        Assert.Equal(new[] { "Metal 02", "Gem 01" }, model.LogicalMeshes.Select(m => m.Name));
        var points = model.LogicalMeshes.Select(m => m.Primitives.Single().GetVertexAccessor("POSITION").AsVector3Array().ToList()).ToList();
        Assert.Equal(0, points.SelectMany(p => p).Min(p => p.Y), 5);   // the lowest point sits on Y = 0
        // points[0] is the Metal 02 box: X 0..10 mm becomes a 0.010 m span, the 30 mm Z span
        // becomes Y, and Rhino Y 0..20 becomes Z −0.020..0.
        var box = points[0];
        Assert.Equal(0.010, box.Max(p => p.X) - box.Min(p => p.X), 5);  // mm → m
        Assert.Equal(0.030, box.Max(p => p.Y) - box.Min(p => p.Y), 5);  // Z became Y
        Assert.Equal(-0.020, box.Min(p => p.Z), 5);                      // Y became -Z
      }
    }

    [Fact]
    public void RhinoFiles_WritesA3dmFileRhinoReadsBackWithItsLayers()
    {
      string dir = NewFolder();
      var r = Gh.Solve(Json(@"{components:[
        {id:'gem', type:'Gem by Carat', inputs:{Carat:0.5}},
        {id:'3dm', type:'Exporter 3DM Files', inputs:{Enabled:true, 'Long Geometric SKU':'R-3', Path:'" + dir + "', 'Metal 01':[" + Box + "," + Triangle + @"], 'Gem 02':'@gem.Gem'}}]}"));
      string file = (string)r["3dm"]["File Paths"].Single();
      Assert.Equal(Path.Combine(dir, "variants", "R-3.3dm"), file);
      // Reopening the file in a headless Rhino document checks that Rhino itself reads it, not
      // just that bytes were written.
      var doc = RhinoDoc.OpenHeadless(file);
      Assert.Equal(new[] { "Metal 01", "Gem 02" }, doc.Layers.Select(l => l.Name));
      // Metal 01 got a list of two geometries, so its layer holds two objects, while Gem 02's
      // layer holds one gem.
      Assert.Equal(new[] { 2, 1 }, doc.Layers.Select(l => doc.Objects.FindByLayer(l).Length));
    }

    [Fact]
    public void PartAndPartGeometry_ByPathOrSuffix_GlbPartsNodesAndManifest()
    {
      // Nothing is written to disk here, so no folder path is spliced in and the text needs no
      // Json() escaping.
      var r = Gh.Solve(@"{components:[
        {id:'gem', type:'Gem by Carat', inputs:{Carat:0.5}},
        {id:'rail', type:'PartComponent', inputs:{'Part ID':' shank.upper_rail. ', Geometry:[" + Box + @"], Material:' PLATINUM ', Label:'Upper rail'}},
        {id:'stones', type:'PartComponent', inputs:{'Part ID':'gemset.main', Geometry:['@gem.Gem','@gem.Gem'], Setting:'pave'}},
        {id:'bySuffix', type:'Part Geometry', inputs:{Parts:['@rail.Part','@stones.Part'], Path:'upper_rail'}},
        {id:'byPath', type:'Part Geometry', inputs:{Parts:['@rail.Part','@stones.Part'], Path:'gemset.main'}},
        {id:'bezel', type:'Bezel', inputs:{Gem:'@gem.Gem'}},
        {id:'bezelMetal', type:'Part Geometry', inputs:{Parts:['@bezel.Parts'], Path:'main'}},
        {id:'glb', type:'Exporter GLB Parts', inputs:{Parts:['@rail.Part','@stones.Part']}}]}");
      Assert.Equal("gemset.main · 2 gems", r["stones"].Message);
      // Path 'upper_rail' matches the rail by the last segment of its ID, whose surrounding spaces
      // and trailing dot were dropped; a metal box lands in Metal and nothing in Gems.
      Assert.Single(r["bySuffix"]["Metal"]);
      Assert.Empty(r["bySuffix"]["Gems"]);
      // Material and label come out trimmed of the spaces they were given.
      Assert.Equal(new object[] { "PLATINUM", "Upper rail" }, new[] { r["bySuffix"]["Material"].Single(), r["bySuffix"]["Label"].Single() });
      Assert.Equal(2, r["byPath"]["Gems"].Count);
      Assert.IsType<global::Rhino.Geometry.Brep>(r["bezelMetal"]["Metal"].First());   // the bezel's Breps come out

      var model = Glb(r["glb"]["Base64"].Single());
      // GLB node names swap the ID's dots for dashes and keep the input order, while the node
      // extras keep the dotted part ID.
      Assert.Equal(new[] { "shank-upper_rail", "gemset-main" }, model.DefaultScene.VisualChildren.Select(n => n.Name));
      Assert.Equal("gemset.main", (string)model.DefaultScene.VisualChildren.Last().Extras["part"]);
      var manifest = (JArray)JObject.Parse((string)r["glb"]["Parts"].Single())["parts"];
      // The gem part had no Material input and is reported as DIAMOND; the setting 'pave' comes
      // back uppercased.
      Assert.Equal(new[] { "PLATINUM", "DIAMOND" }, manifest.Select(p => (string)p["material"]));
      Assert.Equal("PAVE", (string)manifest[1]["setting"]);
      Assert.Equal(1, (int)manifest[0]["piece_count"]);
    }

    [Fact]
    public void CapsuleOutput_GlbTechResolvedSemantic_StlInManufacturing_HandMadePartWins()
    {
      // The 'cap' capsule gets two stone parts, a hand-made part reusing the side stone's ID, and
      // a shank box, in manufacturing mode; 'render' gets only the shank, with no mode.
      var r = Gh.Solve(@"{components:[
        {id:'main', type:'Center Stone for Solitaire Rings', inputs:{'Size (ct)':1.0}},
        {id:'side', type:'Center Stone for Solitaire Rings', inputs:{'Size (ct)':0.5, 'Part ID':'center_stone.side'}},
        {id:'small', type:'Gem by Carat', inputs:{Carat:0.2}},
        {id:'hand', type:'PartComponent', inputs:{'Part ID':'center_stone.side', Geometry:'@small.Gem'}},
        {id:'shank', type:'PartComponent', inputs:{'Part ID':'shank', Geometry:{box:[[0,0,0],[10,2,2]]}, Material:'GOLD_YELLOW_18'}},
        {id:'cap', type:'Capsule Output', inputs:{Parts:['@main.Parts','@side.Parts','@hand.Part','@shank.Part'], Semantic:['A ring ',' with a stone'], 'Computation Mode':'manufacturing'}},
        {id:'render', type:'Capsule Output', inputs:{Parts:'@shank.Part'}}]}");
      var cap = r["cap"];
      // Each semantic piece is trimmed and the pieces are joined with a single space.
      Assert.Equal("A ring with a stone", cap["SEMANTIC"].Single());
      // center_stone.side shows up as a single node even though two components supplied a part
      // with that ID.
      Assert.Equal(new[] { "center_stone-main", "center_stone-side", "shank" }, Glb(cap["GLB"].Single()).DefaultScene.VisualChildren.Select(n => n.Name));

      var tech = JObject.Parse((string)cap["TECH"].Single());
      // The 1.0 ct centre stone is reported under gems_certified, while the 0.2 ct stone is under
      // gems_melee.
      Assert.Equal(1.0, (double)tech["gems_certified"].Single()["carat"], 3);
      Assert.Equal("center_stone.side", (string)tech["gems_melee"].Single()["part"]);  // the hand-made 0.2 ct, not the 0.5 ct
      Assert.Equal(0.2, (double)tech["gems_melee"].Single()["carat"], 3);
      var metal = tech["metals"].Single();
      // The shank box is 10 × 2 × 2 = 40 in volume; its weight is that volume divided by 1000
      // times the reported density.
      Assert.Equal(40, (double)metal["volume"], 3);
      Assert.Equal(40 / 1000.0 * (double)metal["density"], (double)metal["weight"], 4);

      var resolved = JObject.Parse((string)cap["RESOLVED"].Single());
      // Resolved keys are prefixed by part ID; the side stone's generated keys are gone because
      // the hand-made part took its place.
      Assert.Contains(resolved.Properties(), p => p.Name.StartsWith("center_stone.main."));
      Assert.DoesNotContain(resolved.Properties(), p => p.Name.StartsWith("center_stone.side."));
      // The manufacturing STL holds only the 12 triangles of the shank box, with no gem triangles.
      Assert.Equal(84 + 12 * 50, Convert.FromBase64String((string)cap["STL"].Single()).Length);
      // Without manufacturing mode, the STL output is an empty string rather than no item.
      Assert.Equal("", r["render"]["STL"].Single());
    }
      [Fact]
    public void Part_RefusesMixedGeometryAndInvalidPaths_CapsuleWithOnlyEmptyPartsStillSaysItsSemantic()
    {
      // A part given both a gem and a mesh, a part whose ID has an empty segment, and a part with
      // no geometry are all fed to one capsule.
      var r = Gh.Solve(@"{components:[
        {id:'gem', type:'Gem by Carat', inputs:{Carat:0.5}},
        {id:'mixed', type:'PartComponent', inputs:{'Part ID':'shank', Geometry:['@gem.Gem','@gem.Gem Mesh']}},
        {id:'invalid', type:'PartComponent', inputs:{'Part ID':'shank..rail', Geometry:" + Triangle + @"}},
        {id:'empty', type:'PartComponent', inputs:{'Part ID':'bail'}},
        {id:'cap', type:'Capsule Output', inputs:{Parts:['@mixed.Part','@invalid.Part','@empty.Part'], Semantic:'A ring'}}]}");
      Assert.Empty(r["mixed"]["Part"]);
      Assert.Contains("received both", r["mixed"].Messages.Single().Value);
      Assert.Empty(r["invalid"]["Part"]);
      Assert.Contains("is not valid", r["invalid"].Messages.Single().Value);
      Assert.Equal("A ring", r["cap"]["SEMANTIC"].Single());
      // With every part refused or empty there is no GLB item, but SEMANTIC is still filled.
      Assert.Empty(r["cap"]["GLB"]);
      // The capsule reports exactly these two messages, in this order, and names the skipped empty
      // part.
      Assert.Equal(new[] { "No parts to export.", "Skipped parts without geometry: bail." }, r["cap"].Messages.Select(m => m.Value));
    }
  }
}
