using System.Linq;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Xunit;

using Artisan.Tests.Grasshopper;

namespace Artisan.Tests.Artistic
{
  public class ArtisticTests
  {
    [Fact]
    public void Job2_TextOnCurve_ClosedCurvesAndSolidsFollowTheText()
    {
      var r = Gh.Solve(@"{ ""components"": [ { ""id"": ""t"", ""type"": ""Text On Curve"", ""inputs"": {
        ""Curve"": { ""polyline"": [[0,0,0],[30,0,0]] }, ""Text"": ""AB C"", ""Height"": 3, ""Thickness"": 0.5, ""Horizontal Align"": ""center"" } } ] }")["t"];
      var curves = r["Curves"].Cast<Curve>().ToList();
      var solids = r["Solids"].Cast<Brep>().ToList();
      Assert.Equal(6, curves.Count); // A: outline and counter, B: outline and two counters, C: outline
      Assert.All(curves, c => Assert.True(c.IsClosed));
      Assert.Equal(3, solids.Count);
      var box = solids.Select(s => s.GetBoundingBox(true)).Aggregate((a, b) => { a.Union(b); return a; });
      Assert.Equal(0.5, box.Max.Z, 3);
      Assert.InRange(box.Max.Y, 2.0, 3.0);
      Assert.InRange(box.Center.X, 14, 16);
    }
  }
}
