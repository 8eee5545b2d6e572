/*
 * Tests the band and shank ring components from JSON definitions. Most tests wire parameter
 * components into a shank and check gem, cutter and profile counts and extents against the finger
 * circle. They then send the shank's JSON output through a Panel into a reader, and from there
 * into a second shank, to see the same ring rebuilt. Params and Solve let entries be joined by
 * plain string concatenation: each entry ends with a comma, and Solve strips the last one before
 * wrapping the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Rhino.Geometry;
using ShapesKernel.Gems;
using Xunit;

using Artisan.Tests.Grasshopper;
using GrasshopperHost;

namespace Artisan.Tests.BandShanks
{
  public class BandShanksTests
  {
    /// <summary>
    /// Gives the axis-aligned box used for extents; the cast throws for any value that is not
    /// GeometryBase.
    /// </summary>
    private static BoundingBox Box(object g) => ((GeometryBase)g).GetBoundingBox(true);

    private static string Params(string id, string type, params string[] values) => Gh.Params(id, type, values) + ",";

    /// <summary>
    /// TrimEnd removes the trailing comma left by the last entry, so the components array stays
    /// valid JSON.
    /// </summary>
    private static Dictionary<string, ComponentResult> Solve(string components) => Gh.Solve("{ \"components\": [ " + components.TrimEnd(',') + " ] }");

    [Fact]
    public void TwoRowsShank_RailGemsProngsCutters_RecordReadBack()
    {
      // The slider value 18 is the ring diameter, so the finger radius is 9.
      var r = Solve("{ \"id\": \"d\", \"type\": \"Number Slider\", \"min\": 10, \"max\": 30, \"value\": 18 },"
        + Params("rail", "Two Rows Shank - Rail Params", "Layout Mode=SIDE_ANGLE", "Start Angle=-30", "End Angle=30", "Row Spacing=0.4")
        + Params("gems", "Two Rows Shank - Gems Params", "Enable=true", "Gem Size=2")
        + Params("pr", "Two Rows Shank - Prongs Params", "External Diameter=0.5")
        + Params("cut", "Two Rows Shank - Cutters Params", "Enable=true")
        + "{ \"id\": \"s\", \"type\": \"Two Rows Shank\", \"inputs\": { \"Ring Diameter\": \"@d\", \"Rail\": \"@rail.Rail Params\", \"Gems\": \"@gems.Gems Params\", \"Prongs\": \"@pr.Prongs Params\", \"Cutters\": \"@cut.Cutters Params\" } },"
        + "{ \"id\": \"p\", \"type\": \"Panel\", \"inputs\": { \"Text\": \"@s.JSON\" } },"
        + "{ \"id\": \"rd\", \"type\": \"Two Rows Rail Reader\", \"inputs\": { \"Two Rows\": \"@p\" } },"
        + "{ \"id\": \"sr\", \"type\": \"Two Rows Reader\", \"inputs\": { \"JSON\": \"@p\" } },"
        + "{ \"id\": \"s2\", \"type\": \"Two Rows Shank\", \"inputs\": { \"JSON\": \"@sr.JSON\" } }");
      var s = r["s"];
      // Two rows over 60 degrees on the circle of radius 9 + 1.6: 1 + floor(1.047 / (2.1 / 10.6)) = 6 gems of 2 mm each.
      Assert.Equal(12, s["Gems"].Count);
      Assert.Equal(12, s["Cutters"].Count);
      // One brep beyond two per gem: 1 + 2 * 12 = 25.
      Assert.Equal(1 + 2 * 12, s["Breps"].Count);
      // The reader takes the start angle back out of the panel text as the double -30.
      Assert.Equal(-30.0, r["rd"]["Start Angle"][0]);
      // The second shank is built from the read-back JSON alone and gives the same 12 gems.
      Assert.Equal(12, r["s2"]["Gems"].Count);
    }

    [Fact]
    public void PaveShank_RowsGemsProngsCutters_RecordReadBack()
    {
      var r = Solve("{ \"id\": \"d\", \"type\": \"Number Slider\", \"min\": 10, \"max\": 30, \"value\": 18 },"
        + Params("rows", "Pave Shank - Rows Params", "Count=3", "Lateral Gem Size=1", "Layout Mode=TOP_ANGLE", "Top Angle=60")
        + Params("gems", "Pave Shank - Gems Params", "Enable=true", "Gem Size=1.5")
        + Params("pr", "Pave Shank - Prongs Params", "Setting Mode=NONE")
        + Params("cut", "Pave Shank - Cutters Params", "Enable=true")
        + "{ \"id\": \"s\", \"type\": \"Pave Shank\", \"inputs\": { \"Ring Diameter\": \"@d\", \"Rows\": \"@rows.Rows Params\", \"Gems\": \"@gems.Gems Params\", \"Prongs\": \"@pr.Prongs Params\", \"Cutters\": \"@cut.Cutters Params\" } },"
        + "{ \"id\": \"p\", \"type\": \"Panel\", \"inputs\": { \"Text\": \"@s.JSON\" } },"
        + "{ \"id\": \"rd\", \"type\": \"Pave Shank Rows Reader\", \"inputs\": { \"Pave\": \"@p\" } },"
        + "{ \"id\": \"sr\", \"type\": \"Pave Shank Reader\", \"inputs\": { \"JSON\": \"@p\" } },"
        + "{ \"id\": \"s2\", \"type\": \"Pave Shank\", \"inputs\": { \"JSON\": \"@sr.JSON\" } }");
      var s = r["s"];
      // 60 degrees on radius 10.6 hold 7 central gems of 1.5 mm and 11 lateral ones of 1 mm per side row; no prongs.
      var gems = s["Gems"].Cast<GemObject>().ToList();
      // There are 29 gems: 7 central plus 11 on each of the two side rows, and only the central
      // ones are 1.5 mm.
      Assert.Equal(7 + 2 * 11, gems.Count);
      Assert.Equal(7, gems.Count(g => g.Gem.SizeX == 1.5));
      // With Setting Mode NONE the shank yields a single brep, and there is one cutter per gem.
      Assert.Single(s["Breps"]);
      Assert.Equal(gems.Count, s["Cutters"].Count);
      Assert.Equal(60.0, r["rd"]["Top Angle"][0]);
      Assert.Equal(gems.Count, r["s2"]["Gems"].Count);
      // The rebuilt shank keeps the same gem count and its single brep.
      Assert.Single(r["s2"]["Breps"]);
    }

    [Fact]
    public void AdvancedPaveShank_BandRowsOnTheFingerCircle()
    {
      var r = Solve("{ \"id\": \"d\", \"type\": \"Number Slider\", \"min\": 10, \"max\": 30, \"value\": 18 },"
        + "{ \"id\": \"p\", \"type\": \"Advanced Pave Shank\", \"inputs\": { \"Ring Diameter\": \"@d\" } }")["p"];
      // With only a diameter given, the band's X extent of 19 to 23 is the 18 mm finger hole plus
      // band material on both sides.
      var band = Box(r["Breps"].First());
      Assert.InRange(band.Diagonal.X, 19, 23);
      var gems = r["Gems"].Cast<GemObject>().ToList();
      // Gem origins above z = 9 sit outside the finger radius of 9, and one mesh is expected per
      // gem.
      Assert.True(gems.Count > 4 && gems.Max(g => g.Plane.Origin.Z) > 9);
      Assert.Equal(gems.Count, r["Meshes"].Count);
    }

    [Fact]
    public void TwistedShank_BandTwistOpening_RecordReadBack()
    {
      var r = Solve("{ \"id\": \"d\", \"type\": \"Number Slider\", \"min\": 10, \"max\": 30, \"value\": 18 },"
        + Params("band", "Twisted Shank - Band Params", "Top Width=4", "Bottom Width=2")
        + Params("tw", "Twisted Shank - Twist Params", "Start Angle=60", "Pitch=1.5")
        + Params("op", "Twisted Shank - Opening Params", "Opening=CUT", "Cut Length=6")
        + "{ \"id\": \"s\", \"type\": \"Twisted Shank\", \"inputs\": { \"Ring Diameter\": \"@d\", \"Band\": \"@band.Band Params\", \"Twist\": \"@tw.Twist Params\", \"Opening\": \"@op.Opening Params\" } },"
        + "{ \"id\": \"p\", \"type\": \"Panel\", \"inputs\": { \"Text\": \"@s.JSON\" } },"
        + "{ \"id\": \"rd\", \"type\": \"Twisted Shank Twist Reader\", \"inputs\": { \"Dictionary\": \"@p\" } },"
        + "{ \"id\": \"sr\", \"type\": \"Twisted Shank Reader\", \"inputs\": { \"JSON\": \"@p\" } },"
        + "{ \"id\": \"s2\", \"type\": \"Twisted Shank\", \"inputs\": { \"JSON\": \"@sr.JSON\" } },"
        + "{ \"id\": \"sz\", \"type\": \"Estimate Ring Size\", \"inputs\": { \"Ring\": \"@s.Breps\" } }");
      var band = ((Brep)r["s"]["Breps"].Single()).Mesh;
      // A 6 mm cut on the 9 mm finger radius leaves the top open over +-0.33 rad: nothing above within |x| < 9 sin 0.33.
      Assert.DoesNotContain(band.Vertices, v => v.Z > 0 && Math.Abs(v.X) < 2.9);
      // The first profile's Y extent is the top width 4, and the second's is the bottom width 2.
      Assert.Equal(4, Box(r["s"]["Profiles"][0]).Diagonal.Y, 6);
      Assert.Equal(2, Box(r["s"]["Profiles"][1]).Diagonal.Y, 6);
      Assert.Equal(1.5, r["rd"]["Pitch"][0]);
      // Smooth Inside (on by default): the twist leaves the finger hole round (to the open band's sections).
      Assert.Equal(18, (double)r["sz"]["Diameter"][0], 2);
      // The rebuilt band must match vertex for vertex, so the record has to carry every input that
      // shapes the mesh.
      Assert.Equal(band.Vertices, ((Brep)r["s2"]["Breps"].Single()).Mesh.Vertices);
    }

    [Fact]
    public void Anniversary_BandStonesBezels_RecordReadBack()
    {
      var r = Solve("{ \"id\": \"d\", \"type\": \"Number Slider\", \"min\": 10, \"max\": 30, \"value\": 18 },"
        + Params("band", "Anniversary - Band Params", "Bottom Width=2")
        + Params("st", "Anniversary - Stones Params", "Distribution=FIVESTONES", "Stone Size Distribution=graduated", "Center Stone Size=3", "Side Stone Size=2")
        + Params("bz", "Anniversary - Bezels Params", "Gem Inside=0.2")
        + "{ \"id\": \"s\", \"type\": \"Anniversary\", \"inputs\": { \"Ring Diameter\": \"@d\", \"Band\": \"@band.Band Params\", \"Stones\": \"@st.Stones Params\", \"Bezels\": \"@bz.Bezels Params\" } },"
        + "{ \"id\": \"p\", \"type\": \"Panel\", \"inputs\": { \"Text\": \"@s.JSON\" } },"
        + "{ \"id\": \"rd\", \"type\": \"Anniversary Stones Reader\", \"inputs\": { \"Dictionary\": \"@p\" } },"
        + "{ \"id\": \"sr\", \"type\": \"Anniversary Reader\", \"inputs\": { \"JSON\": \"@p\" } },"
        + "{ \"id\": \"s2\", \"type\": \"Anniversary\", \"inputs\": { \"JSON\": \"@sr.JSON\" } }");
      // Sizes are rounded to 6 places so floating noise cannot break the comparisons.
      double[] Sizes(string id) => r[id]["Gems"].Cast<GemObject>().Select(g => Math.Round(g.Gem.SizeX, 6)).ToArray();
      // Graduated between a side size of 2 and a centre size of 3, the stones in between take (2 +
      // 3) / 2 = 2.5.
      Assert.Equal(new[] { 2, 2.5, 3, 2.5, 2 }, Sizes("s"));
      // The stones sit the elevation (1 mm) above the 9 mm finger radius.
      Assert.All(r["s"]["Gems"].Cast<GemObject>(), g => Assert.Equal(10, Math.Sqrt(g.Plane.Origin.X * g.Plane.Origin.X + g.Plane.Origin.Z * g.Plane.Origin.Z), 6));
      // Profile 1 is 2 wide, the band's bottom width.
      Assert.Equal(2, Box(r["s"]["Profiles"][1]).Diagonal.Y, 6);
      Assert.Equal(3.0, r["rd"]["Center Stone Size"][0]);
      Assert.Equal(Sizes("s"), Sizes("s2"));
      // The rebuilt ring's first brep ends at the same corner.
      Assert.Equal(Box(r["s"]["Breps"][0]).Max, Box(r["s2"]["Breps"][0]).Max);
    }

    [Fact]
    public void Eternity_GemCountFollowsTheDistribution()
    {
      // Builds a fresh definition for each distribution: a Panel value becomes the gems'
      // Distribution, and an Eternity ring of diameter 17 reports its gem count.
      int Count(string distribution) => Gh.Solve(@"{ ""components"": [
        { ""id"": ""d"", ""type"": ""Panel"", ""value"": """ + distribution + @""" },
        { ""id"": ""g"", ""type"": ""Eternity - Gems Parameters"", ""inputs"": { ""Distribution"": ""@d"" } },
        { ""id"": ""e"", ""type"": ""Eternity"", ""inputs"": { ""Ring Diameter"": 17.0, ""Gems"": ""@g.Eternity Gems Params"" } } ] }")["e"]["Gems"].Count;
      int full = Count("Full"), half = Count("Half");
      Assert.Equal(5, Count("FiveStones"));
      // Integer division is used: if full were 41, full / 2 = 20 would allow half to be 19 to 21.
      Assert.InRange(half, full / 2 - 1, full / 2 + 1);
      Assert.True(full > 20);
      // The record goes back through the Eternity Reader into a second Eternity: the same ring.
      var r = Solve(Params("u", "Eternity - Shank Upper", "Width=3", "Height=2") + Params("g", "Eternity - Gems Parameters", "Carat=0.05")
        + "{ \"id\": \"e\", \"type\": \"Eternity\", \"inputs\": { \"Ring Diameter\": 17.0, \"Gems\": \"@g.Eternity Gems Params\", \"Shank Upper\": \"@u.Upper Shank Params\" } },"
        + "{ \"id\": \"p\", \"type\": \"Panel\", \"inputs\": { \"Text\": \"@e.JSON\" } },"
        + "{ \"id\": \"rd\", \"type\": \"Eternity Reader\", \"inputs\": { \"JSON\": \"@p\" } },"
        + "{ \"id\": \"e2\", \"type\": \"Eternity\", \"inputs\": { \"JSON\": \"@rd.JSON\" } }");
      // The upper shank's width 3 is the first brep's Y extent.
      Assert.Equal(3, Box(r["e"]["Breps"][0]).Diagonal.Y, 6);
      // Every brep of the rebuilt ring must end at the same corner, in the same order.
      Assert.Equal(r["e"]["Breps"].Select(b => Box(b).Max), r["e2"]["Breps"].Select(b => Box(b).Max));
    }

    [Fact]
    public void Wedding_TwoRingsWithGemsAndWeddingBand()
    {
      // Ring 1 gets 7 gems through a Custom distribution, while ring 2 has no gems input.
      var r = Gh.Solve(@"{ ""components"": [
        { ""id"": ""on"", ""type"": ""Boolean Toggle"", ""value"": true },
        { ""id"": ""d"", ""type"": ""Panel"", ""value"": ""Custom"" },
        { ""id"": ""n"", ""type"": ""Number Slider"", ""min"": 1, ""max"": 9, ""value"": 7 },
        { ""id"": ""g"", ""type"": ""Wedding - Gems"", ""inputs"": { ""Enabled"": ""@on"", ""Distribution"": ""@d"", ""Number Of Gems"": ""@n"" } },
        { ""id"": ""w"", ""type"": ""Wedding"", ""inputs"": { ""Ring 1 Diameter"": 18.0, ""Ring 2 Diameter"": 16.0, ""Ring 1 Gems"": ""@g.Wedding Gems Params"" } },
        { ""id"": ""b"", ""type"": ""Wedding Band"", ""inputs"": { ""Ring Diameter"": 17.0 } } ] }");
      Assert.Equal(7, r["w"]["Gems Ring 1"].Count);
      Assert.Empty(r["w"]["Gems Ring 2"]);
      // A band of diameter 17 has its inner side at x = -8.5, so its outer side lands between -11
      // and -8.5, allowing up to 2.5 mm of band.
      Assert.InRange(Box(r["b"]["BReps"].First()).Min.X, -8.5 - 2.5, -8.5);
      // The pair's record goes back through the Wedding Reader into a second Wedding.
      var back = Solve("{ \"id\": \"d\", \"type\": \"Number Slider\", \"min\": 10, \"max\": 30, \"value\": 16 },"
        + "{ \"id\": \"w\", \"type\": \"Wedding\", \"inputs\": { \"Ring 2 Diameter\": \"@d\" } },"
        + "{ \"id\": \"p\", \"type\": \"Panel\", \"inputs\": { \"Text\": \"@w.JSON\" } },"
        + "{ \"id\": \"rd\", \"type\": \"Wedding Reader\", \"inputs\": { \"JSON\": \"@p\" } },"
        + "{ \"id\": \"w2\", \"type\": \"Wedding\", \"inputs\": { \"JSON\": \"@rd.JSON\" } }");
      // Ring 2's diameter from the slider comes back as 16, and ring 1's material, which was never
      // set, reads GOLD_WHITE_18.
      Assert.Equal(16.0, back["rd"]["Diameter 2"][0]);
      Assert.Equal("GOLD_WHITE_18", back["rd"]["Material 1"][0]);
      // Only the first output listed in each result's Outputs is compared, brep by brep.
      Assert.Equal(back["w"].Outputs.First().Value.Select(b => Box(b).Max), back["w2"].Outputs.First().Value.Select(b => Box(b).Max));
    }

    [Fact]
    public void PlainBand_ProfileAndGems_RecordReadBack()
    {
      var r = Solve("{ \"id\": \"d\", \"type\": \"Number Slider\", \"min\": 10, \"max\": 30, \"value\": 17 },"
        + Params("pr", "Wedding - Profile", "Width=3", "Height=2")
        + Params("g", "Wedding - Gems", "Enabled=true", "Distribution=Onequarter", "Gem Size=2", "Prong Type=Channel")
        + "{ \"id\": \"b\", \"type\": \"Plain Band\", \"inputs\": { \"Ring Diameter\": \"@d\", \"Profile\": \"@pr.Wedding Profile Params\", \"Gems\": \"@g.Wedding Gems Params\" } },"
        + "{ \"id\": \"p\", \"type\": \"Panel\", \"inputs\": { \"Text\": \"@b.JSON\" } },"
        + "{ \"id\": \"sr\", \"type\": \"Plain Band Reader\", \"inputs\": { \"JSON\": \"@p\" } },"
        + "{ \"id\": \"b2\", \"type\": \"Plain Band\", \"inputs\": { \"JSON\": \"@sr.JSON\" } }");
      var b = r["b"];
      // A quarter of the circle of radius 8.5 + 2 holds 1 + floor(1.571 / (2.2 / 10.5)) = 8 gems of 2 mm; a channel, no prongs.
      Assert.Equal(8, b["Gems"].Count);
      var band = Box(b["Breps"].Single());
      Assert.Equal(3, band.Diagonal.Y, 6);
      // The X extent is the inner diameter plus the profile height on both sides, 17 + 2 * 2 = 21,
      // checked to one decimal; the Y extent is the profile width 3.
      Assert.Equal(17 + 2 * 2, band.Diagonal.X, 1);
      Assert.Equal("GOLD_WHITE_18", r["sr"]["Material"][0]);
      Assert.Equal(17.0, r["sr"]["Diameter"][0]);
      // The band rebuilt from the reader keeps the 8 gems and the same corner.
      Assert.Equal(8, r["b2"]["Gems"].Count);
      Assert.Equal(band.Max, Box(r["b2"]["Breps"].Single()).Max);
    }

    [Fact]
    public void ClassRing_ContourBandBesideItsMother_EngravingOnTheRing()
    {
      var r = Gh.Solve(@"{ ""components"": [
        { ""id"": ""c"", ""type"": ""Class Ring"", ""inputs"": { ""Ring Diameter"": 18.0 } },
        { ""id"": ""cb"", ""type"": ""Contour Band"", ""inputs"": { ""Mother"": { ""box"": [[-3, -2, 8], [3, 2, 12]] }, ""Ring Diameter"": 18.0 } },
        { ""id"": ""t"", ""type"": ""Engraving - Text Parameters"", ""inputs"": { ""Text"": ""AB"", ""Height"": 1.0 } },
        { ""id"": ""e"", ""type"": ""Engraving"", ""inputs"": { ""Ring Diameter"": 18.0, ""Text"": ""@t.Text Params"" } } ] }");
      Assert.NotEmpty(r["c"]["Gem"]);
      // Above z = 9 means the class ring rises past the finger radius of 9.
      Assert.True(Box(r["c"]["Brep"].Single()).Max.Z > 9);
      // The mother box spans y -2 to 2, so a band minimum above 2 lies wholly on the +Y side,
      // beside it.
      Assert.True(Box(r["cb"]["Breps"].First()).Min.Y > 2);
      var text = r["e"]["Curves"].Select(Box).ToList();
      Assert.NotEmpty(text);
      // Each text curve's centre lies 7 to 9.5 from the Y axis in the XZ plane, around the finger
      // radius of 9.
      Assert.All(text, b => Assert.InRange(Math.Sqrt(b.Center.X * b.Center.X + b.Center.Z * b.Center.Z), 7, 9.5));
    }
  }
}
