using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Rhino.Geometry;
using ShapesKernel.Gems;
using Xunit;

using Artisan.Tests.Grasshopper;

namespace Artisan.Tests.Shanks2
{
  public class Shanks2Tests
  {
    private static BoundingBox Box(object g) => ((GeometryBase)g).GetBoundingBox(true);

    [Fact]
    public void Job3_AdvancedPaveShank_BandRowsOnTheFingerCircle()
    {
      var r = Gh.Solve(@"{ ""components"": [
        { ""id"": ""p"", ""type"": ""Advanced Pave Shank"", ""inputs"": { ""Ring Diameter"": 18.0 } } ] }")["p"];
      var band = Box(r["Breps"].First());
      Assert.InRange(band.Diagonal.X, 19, 23);
      var gems = r["Gems"].Cast<GemObject>().ToList();
      Assert.True(gems.Count > 4 && gems.Max(g => g.Plane.Origin.Z) > 9);
      Assert.Equal(gems.Count, r["Meshes"].Count);
    }

    [Fact]
    public void Job6_Eternity_GemCountFollowsTheDistribution()
    {
      int Count(string distribution) => Gh.Solve(@"{ ""components"": [
        { ""id"": ""d"", ""type"": ""Panel"", ""value"": """ + distribution + @""" },
        { ""id"": ""g"", ""type"": ""Eternity - Gems Parameters"", ""inputs"": { ""Distribution"": ""@d"" } },
        { ""id"": ""e"", ""type"": ""Eternity"", ""inputs"": { ""Ring Diameter"": 17.0, ""Gems"": ""@g.Eternity Gems Params"" } } ] }")["e"]["Gems"].Count;
      int full = Count("Full"), half = Count("Half");
      Assert.Equal(5, Count("FiveStones"));
      Assert.InRange(half, full / 2 - 1, full / 2 + 1);
      Assert.True(full > 20);
    }

    [Fact]
    public void Job7_Wedding_TwoRingsWithGemsAndWeddingBand()
    {
      var r = Gh.Solve(@"{ ""components"": [
        { ""id"": ""on"", ""type"": ""Boolean Toggle"", ""value"": true },
        { ""id"": ""d"", ""type"": ""Panel"", ""value"": ""Custom"" },
        { ""id"": ""n"", ""type"": ""Number Slider"", ""min"": 1, ""max"": 9, ""value"": 7 },
        { ""id"": ""g"", ""type"": ""Wedding - Gems"", ""inputs"": { ""Enabled"": ""@on"", ""Distribution"": ""@d"", ""Number Of Gems"": ""@n"" } },
        { ""id"": ""w"", ""type"": ""Wedding"", ""inputs"": { ""Ring 1 Diameter"": 18.0, ""Ring 2 Diameter"": 16.0, ""Ring 1 Gems"": ""@g.Wedding Gems Params"" } },
        { ""id"": ""b"", ""type"": ""Wedding Band"", ""inputs"": { ""Ring Diameter"": 17.0 } } ] }");
      Assert.Equal(7, r["w"]["Gems Ring 1"].Count);
      Assert.Empty(r["w"]["Gems Ring 2"]);
      Assert.InRange(Box(r["b"]["BReps"].First()).Min.X, -8.5 - 2.5, -8.5);
    }

    [Fact]
    public void Job8_ClassRing_ContourBandBesideItsMother_EngravingOnTheRing()
    {
      var r = Gh.Solve(@"{ ""components"": [
        { ""id"": ""c"", ""type"": ""Class Ring"", ""inputs"": { ""Ring Diameter"": 18.0 } },
        { ""id"": ""cb"", ""type"": ""Contour Band"", ""inputs"": { ""Mother"": { ""box"": [[-3, -2, 8], [3, 2, 12]] }, ""Ring Diameter"": 18.0 } },
        { ""id"": ""t"", ""type"": ""Engraving - Text Parameters"", ""inputs"": { ""Text"": ""AB"", ""Height"": 1.0 } },
        { ""id"": ""e"", ""type"": ""Engraving"", ""inputs"": { ""Ring Diameter"": 18.0, ""Text"": ""@t.Text Params"" } } ] }");
      Assert.NotEmpty(r["c"]["Gem"]);
      Assert.True(Box(r["c"]["Brep"].Single()).Max.Z > 9);
      Assert.True(Box(r["cb"]["Breps"].First()).Min.Y > 2);
      var text = r["e"]["Curves"].Select(Box).ToList();
      Assert.NotEmpty(text);
      Assert.All(text, b => Assert.InRange(Math.Sqrt(b.Center.X * b.Center.X + b.Center.Z * b.Center.Z), 7, 9.5));
    }
  }
}
