using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Xunit;

using Artisan.Tests.Grasshopper;

namespace Artisan.Tests.Artistic
{
  public class ArtisticTests
  {
    /// <summary>A small white PNG in a temp folder, painted with draw.</summary>
    internal static string Image(string name, int w, int h, System.Action<Graphics> draw)
    {
      string path = Path.Combine(Path.GetTempPath(), "artisan-tests", name);
      Directory.CreateDirectory(Path.GetDirectoryName(path));
      using (var b = new Bitmap(w, h))
      {
        using (var g = Graphics.FromImage(b)) { g.Clear(Color.White); draw(g); }
        b.Save(path, System.Drawing.Imaging.ImageFormat.Png);
      }
      return path;
    }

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
  
    [Fact]
    public void Job3_RasterToVector_CurvesAroundDarkRegions_ScaledByPixelsPerUnit_Reader()
    {
      string png = Image("trace.png", 40, 30, g =>
      {
        g.FillRectangle(Brushes.Black, 2, 2, 10, 10);
        g.FillRectangle(Brushes.White, 5, 5, 4, 4);
        g.FillRectangle(Brushes.Black, 20, 4, 6, 8);
        g.FillRectangle(Brushes.Black, 35, 25, 1, 1);
      });
      var r = Gh.Solve(@"{ ""components"": [
        { ""id"": ""v"", ""type"": ""Raster To Vector"", ""inputs"": { ""Image"": """ + png + @""", ""Pixels Per Unit"": 10 } },
        { ""id"": ""d"", ""type"": ""Raster To Vector Reader"", ""inputs"": { ""Dictionary"": ""{\""raster_to_vector_pixels_per_unit\"": 20, \""threshold\"": 0.3}"" } } ] }");
      var lengths = r["v"]["Curves"].Cast<Curve>().Select(c => System.Math.Round(c.GetLength(), 6)).OrderBy(l => l);
      Assert.Equal(new[] { 1.6, 2.8, 4.0 }, lengths); // hole 4x4 px, 6x8 px, 10x10 px; the speck is ignored
      Assert.Equal("0.7,2.3,0", r["v"]["Curves"].Cast<Curve>().OrderBy(c => c.GetLength()).Last().GetBoundingBox(true).Min.ToString()); // y up, 5 px padding
      Assert.Equal(12, r["v"]["Points"].Count);
      Assert.Equal("3 curves", r["v"].Message);
      Assert.Equal(new object[] { 20.0, 0.3 }, new[] { r["d"]["Pixels Per Unit"].Single(), r["d"]["Threshold"].Single() });
    }
  }
}
