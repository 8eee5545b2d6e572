/*
 * Tests the gem components: gems by carat, width or XYZ, center stones, baguette and cabochon,
 * three-stone and toi-et-moi layouts, the gem utilities and the semantic text built from gems.
 * Each test solves a JSON definition with Gh.Solve and reads the outputs back as GemObject, Mesh,
 * Curve, Brep, dictionary or text. Checks compare sizes, placements and bounding boxes against
 * worked numbers. They also check the warning or error a component reports when given a bad value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Rhino.Geometry;
using ShapesKernel.Enums;
using ShapesKernel.Gems;
using Xunit;

using Artisan.Tests.Grasshopper;

namespace Artisan.Tests.Gems
{
  public class GemsTests
  {
    /// <summary>
    /// X extent of the tight bounding box, used as a gem's width along X.
    /// </summary>
    private static double Width(object geometry) => ((GeometryBase)geometry).GetBoundingBox(true).Diagonal.X;

    [Fact]
    public void GemByCarat_SizeMeshCurveDictionarySemantic_ShapeByIndexOrName()
    {
      // a is placed at z = 5; b picks the shape by index and the compound by a lowercase name; c
      // gives an unknown shape name.
      var r = Gh.Solve(@"{ ""components"": [
        { ""id"": ""a"", ""type"": ""Gem by Carat"", ""inputs"": { ""Carat"": 1.0, ""Shape"": ""ROUND"", ""Plane"": { ""origin"": [0, 0, 5] } } },
        { ""id"": ""b"", ""type"": ""Gem by Carat"", ""inputs"": { ""Carat"": 1.0, ""Shape"": 1, ""Compound"": ""ruby"" } },
        { ""id"": ""c"", ""type"": ""Gem by Carat"", ""inputs"": { ""Shape"": ""blob"" } } ] }");
      var gem = (GemObject)r["a"]["Gem"].Single();
      // A 1 ct round comes out between 6.4 and 6.5 mm wide, the 6.45 mm shown in the semantic
      // text.
      Assert.InRange(gem.Gem.SizeX, 6.4, 6.5);
      Assert.Equal(gem.Gem.SizeX, Width(r["a"]["Gem Mesh"].Single()), 3);
      var box = ((Mesh)r["a"]["Gem Mesh"].Single()).GetBoundingBox(true);
      // The mesh dips below the plane at z = 5 but stays above z = 1.
      Assert.InRange(box.Min.Z, 1, 5);
      var curve = (Curve)r["a"]["Curve"].Single();
      // The girdle curve's length is 99–100 % of the circumference π × SizeX, so it is not longer
      // than a true circle of that width.
      Assert.InRange(curve.GetLength() / (Math.PI * gem.Gem.SizeX), 0.99, 1);
      // The curve starts on the gem's plane, at z = 5.
      Assert.Equal(5, curve.PointAt(0).Z, 9);
      Assert.Equal(gem.Gem.SizeX, ((Dictionary<string, object>)r["a"]["Dictionary"].Single())["size_x"]);
      Assert.Contains("6.45 mm x 6.45 mm", (string)r["a"]["Semantic"].Single());
      var oval = (GemObject)r["b"]["Gem"].Single();
      // Shape index 1 selects Oval, and "ruby" is matched to GemCompound.Ruby despite the case.
      Assert.Equal((GemShape.Oval, GemCompound.Ruby), (oval.Gem.Shape, oval.Gem.Compound));
      // At the same carat the oval is longer in Y and narrower in X than the round.
      Assert.True(oval.Gem.SizeY > oval.Gem.SizeX && oval.Gem.SizeX < gem.Gem.SizeX);
      // An unknown shape name gives a warning that quotes the name, and a Round gem is still
      // output.
      Assert.Contains(r["c"].Messages, m => m.Key == GH_RuntimeMessageLevel.Warning && m.Value.Contains("blob"));
      Assert.Equal(GemShape.Round, ((GemObject)r["c"]["Gem"].Single()).Gem.Shape);
    }
  
    [Fact]
    public void GemByWidth_GemByXYZ_SolitaireOnTheFingerCircle()
    {
      var r = Gh.Solve(@"{ ""components"": [
        { ""id"": ""w"", ""type"": ""Gem"", ""inputs"": { ""Width"": 5.0, ""Shape"": ""EMERALD"" } },
        { ""id"": ""x"", ""type"": ""Gem by XYZ"", ""inputs"": { ""Shape"": 2, ""Width"": 4.0, ""Height"": 6.0, ""Depth"": 3.0 } },
        { ""id"": ""s"", ""type"": ""Gem by Carat for Solitaire Rings"", ""inputs"": { ""Diameter"": 16.92, ""Distance"": 0.5, ""Carat"": 0.5 } },
        { ""id"": ""bad"", ""type"": ""Gem"", ""inputs"": { ""Width"": 0.05 } } ] }");
      var w = ((GemObject)r["w"]["Gem"].Single()).Gem;
      // A 5 mm emerald gets a SizeY of 7.0, 1.4 times its width.
      Assert.Equal((GemShape.Emerald, 5.0, 7.0), (w.Shape, w.SizeX, Math.Round(w.SizeY, 9)));
      var x = (GemObject)r["x"]["Gem"].Single();
      // Shape index 2 selects Pear, and the three sizes are taken as given; the mesh box below
      // matches them exactly.
      Assert.Equal((GemShape.Pear, 4.0, 6.0, 3.0), (x.Gem.Shape, x.Gem.SizeX, x.Gem.SizeY, x.Gem.SizeZ));
      var box = ((Mesh)r["x"]["Gem Mesh"].Single()).GetBoundingBox(true);
      Assert.Equal((4.0, 6.0, 3.0), (Math.Round(box.Diagonal.X, 6), Math.Round(box.Diagonal.Y, 6), Math.Round(box.Diagonal.Z, 6)));
      var solitaire = ((Mesh)r["s"]["Gem Mesh"].Single()).GetBoundingBox(true);
      // On a 16.92 mm finger circle with a 0.5 mm distance, the lowest mesh point is at 16.92 / 2
      // + 0.5 = 8.96.
      Assert.Equal(8.96, solitaire.Min.Z, 6);
      Assert.Equal(0.5, ((GemObject)r["s"]["Gem"].Single()).Gem.Carat, 9);
      Assert.Contains(r["bad"].Messages, m => m.Key == GH_RuntimeMessageLevel.Error);
      // A 0.05 mm width is refused with an error and no gem.
      Assert.Empty(r["bad"]["Gem"]);
    }
  
    [Fact]
    public void CenterStone_FedByCenterStoneReader_GemWidthGirdleRecordSchemeParts()
    {
      // The reader parses a center-stone JSON; its outputs feed a Center Stone and a solitaire
      // stone, and 'off' places a stone on a plane at x = 5 with Rotate 90.
      var r = Gh.Solve(@"{ ""components"": [
        { ""id"": ""rd"", ""type"": ""Center Stone Reader"", ""inputs"": { ""JSON"":
          ""{\""material\"": \""RUBY\"", \""shape\"": \""OVAL\"", \""size_ct\"": 1.5, \""move_in_z\"": 0.2, \""rotate_90\"": true, \""color\"": \""D\""}"" } },
        { ""id"": ""cs"", ""type"": ""Center Stone"", ""inputs"": { ""JSON"": ""@rd.JSON"", ""Material"": ""@rd.Material"" } },
        { ""id"": ""sol"", ""type"": ""Center Stone for Solitaire Rings"", ""inputs"": { ""JSON"": ""@rd.JSON"", ""Part ID"": ""@rd.Part ID"",
          ""Distance"": 0.3, ""Setting"": ""bezel"" } },
        { ""id"": ""off"", ""type"": ""Center Stone"", ""inputs"": { ""Plane"": { ""origin"": [5, 0, 0], ""xaxis"": [1, 0, 0], ""yaxis"": [0, 1, 0] }, ""Rotate 90"": true } } ] }");
      Assert.Equal(new object[] { "RUBY", "OVAL", "center_stone" }, new[] { "Material", "Shape", "Part ID" }.Select(o => r["rd"][o].Single()));
      var gem = ((GemObject)r["cs"]["Gem"].Single()).Gem;
      Assert.Equal((GemShape.Oval, GemCompound.Ruby, 1.5), (gem.Shape, gem.Compound, Math.Round(gem.Carat, 9)));
      var placed = (GemObject)r["cs"]["Gem"].Single();
      // move_in_z 0.2 lifts the stone's plane origin to z = 0.2.
      Assert.Equal(0.2, placed.Plane.Origin.Z, 9);
      // rotate_90 turns the stone's X axis onto world Y; IsParallelTo returns 1 only for
      // same-direction vectors.
      Assert.Equal(1, placed.Plane.XAxis.IsParallelTo(Vector3d.YAxis));
      // Rotate 90 turns the stone in place on a plane away from the world origin.
      Assert.Equal(new Point3d(5, 0, 0), ((GemObject)r["off"]["Gem"].Single()).Plane.Origin);
      var sol = r["sol"];
      // With rotate_90 set, the solitaire's Width output equals the gem's SizeY, while Gem Size X
      // still reports SizeX.
      Assert.Equal(gem.SizeY, (double)sol["Width"].Single(), 6);
      Assert.Equal(gem.SizeX, (double)sol["Gem Size X"].Single(), 9);
      // Girdle Distance = Distance + 0.75 × SizeZ + move_in_z, so for example a SizeZ of 4 gives
      // 0.3 + 3 + 0.2 = 3.5.
      Assert.Equal(0.3 + 0.75 * gem.SizeZ + 0.2, (double)sol["Girdle Distance"].Single(), 6);
      var record = (Dictionary<string, object>)sol["JSON"].Single();
      Assert.Equal(("RUBY", "D", true), (record["material"], record["color"], record["rotate_90"]));
      Assert.Contains("center_stone.size_ct", (string)sol["Scheme"].Single());
      var part = sol["Parts"].Single();
      var described = (Dictionary<string, object>)part.GetType().GetMethod("Describe").Invoke(part, null);
      // The Setting input "bezel" is stored uppercased, and the part carries the carat and
      // material read from the JSON.
      Assert.Equal(new object[] { "center_stone", "BEZEL", 1.5, "RUBY" }, new[] { "part", "setting", "carat", "material" }.Select(k => described[k]));
    }
  
    [Fact]
    public void BaguetteMesh_CabochonBrep_ThreeStonesAndToiEtMoiAroundTheRing()
    {
      var r = Gh.Solve(@"{ ""components"": [
        { ""id"": ""b"", ""type"": ""Baguette"", ""inputs"": { ""Length"": 6.0, ""Top Width"": 3.0, ""Bottom Width"": 2.0, ""Angle"": 90.0 } },
        { ""id"": ""c"", ""type"": ""Cabochon"", ""inputs"": { ""Shape"": ""oval"", ""X"": 10.0, ""Y"": 8.0, ""Z"": 3.0 } },
        { ""id"": ""t"", ""type"": ""Three Stones"", ""inputs"": { ""Side Rotation"": 30.0 } },
        { ""id"": ""m"", ""type"": ""Toi et Moi"", ""inputs"": { ""Stone B Shape"": ""PEAR"" } } ] }");
      var baguette = ((Mesh)r["b"]["Mesh"].Single()).GetBoundingBox(true);
      // The baguette mesh spans the 6 length and the 3 top width; the message reads length x
      // top/bottom width.
      Assert.Equal((6.0, 3.0), (Math.Round(baguette.Diagonal.X, 6), Math.Round(baguette.Diagonal.Y, 6)));
      Assert.Equal("6 x 3/2", r["b"].Message);
      var cabochon = ((Brep)r["c"]["Brep"].Single()).GetBoundingBox(true);
      // The cabochon box matches the X and Y inputs, but its Z extent is 3.5 for a Z input of 3.
      Assert.Equal((10.0, 8.0, 3.5), (Math.Round(cabochon.Diagonal.X, 6), Math.Round(cabochon.Diagonal.Y, 6), Math.Round(cabochon.Diagonal.Z, 6)));
      var three = r["t"]["Gems"].Cast<GemObject>().Select(g => g.Plane.Origin).ToList();
      // The three-stone centre gem sits at z = 12.5; the side stones sit at x = ±5.493, z =
      // 10.330.
      Assert.Equal(12.5, three[0].Z, 9);
      Assert.Equal((5.493, 10.330, -5.493), (Math.Round(three[1].X, 3), Math.Round(three[1].Z, 3), Math.Round(three[2].X, 3)));
      Assert.Equal(3, r["t"]["Gem Meshes"].Count);
      // Side B is the mirror of side A across the ring's YZ plane, its rotation too.
      var (a, b) = (((GemObject)r["t"]["Gems"][1]).Plane.XAxis, ((GemObject)r["t"]["Gems"][2]).Plane.XAxis);
      // A 30° side rotation gives the side stone's X axis a Y component of sin 30° = 0.5.
      Assert.Equal(0.5, a.Y, 9);
      Assert.Equal(new[] { -a.X, a.Y, a.Z }.Select(v => Math.Round(v, 9)), new[] { b.X, b.Y, b.Z }.Select(v => Math.Round(v, 9)));
      // The finger circle defaults to a 17.0 width.
      Assert.Equal(17.0, Width(r["t"]["Finger Circle"].Single()), 6);
      var pair = r["m"]["Gems"].Cast<GemObject>().ToList();
      // The toi-et-moi pair sits at x = ±2.873, with stone B taking the requested Pear shape.
      Assert.Equal((2.873, -2.873, GemShape.Pear), (Math.Round(pair[0].Plane.Origin.X, 3), Math.Round(pair[1].Plane.Origin.X, 3), pair[1].Gem.Shape));
    }
  
    [Fact]
    public void GemUtilities_CollisionsCurveCentreOffsetFlipRotateColour()
    {
      // Builds a Gem component with the given width and shape, centred at (x, y, 0), ending in a
      // comma for concatenation.
      string Gem(string id, double x, double y, double width, string shape = "ROUND") =>
        $@"{{ ""id"": ""{id}"", ""type"": ""Gem"", ""inputs"": {{ ""Width"": {width}, ""Shape"": ""{shape}"", ""Plane"": {{ ""origin"": [{x}, {y}, 0] }} }} }},";
      var r = Gh.Solve(@"{ ""components"": [" + Gem("a", 0, 0, 2) + Gem("b", 2.2, 0, 2) + Gem("c", 1.1, 1.9053, 2) + Gem("o", 1, 0, 2)
        + Gem("v", 0, 0, 2, "OVAL") + Gem("s", 0, 5, 0.85) + @"
        { ""id"": ""col"", ""type"": ""Gem Collisions"", ""inputs"": { ""Gems"": [""@a.Gem"", ""@b.Gem"", ""@o.Gem""] } },
        { ""id"": ""crv"", ""type"": ""Curve From Gems"", ""inputs"": { ""Gems"": [""@a.Gem"", ""@b.Gem"", ""@c.Gem""] } },
        { ""id"": ""mid"", ""type"": ""Center Between Gems"", ""inputs"": { ""Gems"": [""@a.Gem"", ""@b.Gem"", ""@c.Gem""] } },
        { ""id"": ""off"", ""type"": ""Gem Offset"", ""inputs"": { ""Gems"": ""@a.Gem"", ""Offset"": 0.3 } },
        { ""id"": ""flip"", ""type"": ""Gems Flip"", ""inputs"": { ""Gems"": ""@a.Gem"" } },
        { ""id"": ""rot"", ""type"": ""Rotate Gems"", ""inputs"": { ""Gems"": ""@v.Gem"", ""Angle"": 90.0 } },
        { ""id"": ""clr"", ""type"": ""Gems Color By Size"", ""inputs"": { ""Gems"": [""@a.Gem"", ""@s.Gem""] } } ] }");
      // Each gem has radius 1. a and b are 2.2 apart, so they do not touch; o at x = 1 overlaps
      // both. This gives the pairs (0, 2) and (1, 2) and marks all three gems as colliding.
      Assert.Equal(new object[] { true, true, true, 0, 1, 2, 2 }, r["col"]["Collides"].Concat(r["col"]["Pairs A"]).Concat(r["col"]["Pairs B"]));
      Assert.Equal("2 collisions", r["col"].Message);
      var curve = (Curve)r["crv"]["Curve"].Single();
      foreach (Point3d centre in r["crv"]["Centers"])
        Assert.True(curve.ClosestPoint(centre, out double t) && curve.PointAt(t).DistanceTo(centre) < 1e-6);
      var circle = (Circle)r["mid"]["Circles"].Single();
      // a, b and c form a triangle with 2.2 sides; the test pins the circle between them to centre
      // (1.1, 0.63) and radius 0.27.
      Assert.Equal((1.1, 0.63, 0.27), (Math.Round(circle.Center.X, 2), Math.Round(circle.Center.Y, 2), Math.Round(circle.Radius, 2)));
      // Offsetting a 2 mm gem by 0.3 gives a curve about 2 + 2 × 0.3 = 2.6 wide.
      Assert.InRange(Width(r["off"]["Curves"].Single()), 2.59, 2.62);
      var flipped = (GemObject)r["flip"]["Gems"].Single();
      // After the flip, the top of the mesh is at 0.75 × SizeZ above the plane.
      Assert.Equal(0.75 * flipped.Gem.SizeZ, ((Mesh)r["flip"]["Meshes"].Single()).GetBoundingBox(true).Max.Z, 6);
      var rotated = (GemObject)r["rot"]["Gems"].Single();
      // Rotating the oval by 90° puts its SizeY along world X.
      Assert.Equal(rotated.Gem.SizeY, Width(r["rot"]["Meshes"].Single()), 6);
      Assert.Equal(new[] { 2.0, 0.85 }, r["clr"]["Sizes"].Select(v => Math.Round((double)v, 9)));
      // The 2.0 and 0.85 sizes map to the colours (238, 130, 238) and (255, 0, 0).
      Assert.Equal(new[] { System.Drawing.Color.FromArgb(0xEE, 0x82, 0xEE), System.Drawing.Color.FromArgb(255, 0, 0) }, r["clr"]["Colors"].Cast<System.Drawing.Color>());
    }
  
    [Fact]
    public void SemanticFromGems_ListsSizesInMm()
    {
      var r = Gh.Solve(@"{ ""components"": [
        { ""id"": ""t"", ""type"": ""Three Stones"", ""inputs"": { ""Side Shape"": ""OVAL"" } },
        { ""id"": ""s"", ""type"": ""Semantic From Gems"", ""inputs"": { ""Gems"": ""@t.Gems"" } } ] }");
      // Equal stones are grouped with a count and plural: a round lists one size, while an oval
      // lists X x Y, each rounded to two decimals.
      Assert.Equal("1 Diamond Round gem of 6.45 mm, 2 Diamond Oval gems of 4.58 x 6.41 mm", r["s"]["Semantic"].Single());
    }
  
    [Fact]
    public void CenterStone_MeasuredSizeOfAColouredStoneWinsOverCarat_ThreeStonesRefusesNoDiameter()
    {
      // cs gives both a carat and measured sizes for a ruby; nul gives a null size_x; t gives a
      // zero ring diameter.
      var r = Gh.Solve(@"{ ""components"": [
        { ""id"": ""cs"", ""type"": ""Center Stone"", ""inputs"": { ""JSON"":
          ""{\""material\"": \""RUBY\"", \""size_ct\"": 1.2, \""size_x\"": 6, \""size_y\"": 6, \""size_z\"": 4}"" } },
        { ""id"": ""nul"", ""type"": ""Center Stone"", ""inputs"": { ""JSON"": ""{\""size_ct\"": 1.2, \""size_x\"": null}"" } },
        { ""id"": ""t"", ""type"": ""Three Stones"", ""inputs"": { ""Ring Diameter"": 0.0 } } ] }");
      var gem = ((GemObject)r["cs"]["Gem"].Single()).Gem;
      // The measured 6 × 6 × 4 sizes build the ruby instead of its 1.2 carat.
      Assert.Equal((GemCompound.Ruby, 6.0, 4.0), (gem.Compound, gem.SizeX, gem.SizeZ));
      // A null size is skipped: the carat builds the stone.
      Assert.Equal(1.2, Math.Round(((GemObject)r["nul"]["Gem"].Single()).Gem.Carat, 9));
      // A zero Ring Diameter gives an error that names the input and outputs no gems.
      Assert.Contains(r["t"].Messages, m => m.Key == GH_RuntimeMessageLevel.Error && m.Value.Contains("Ring Diameter"));
      Assert.Empty(r["t"]["Gems"]);
    }
  }
}
