/*
 * Checks the artistic components from JSON definitions: text laid along a curve, a drawn image
 * traced into curves, and relief operations combined by Relief Project into one height mesh. Image
 * draws test pictures into a temp folder and is internal so other tests can reuse it. Square
 * writes rectangle inputs, and At samples the finished mesh. Most relief operations sit on
 * separate patches of the 20 by 20 area, and the subtract square sits inside the add square.
 */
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
      // Files go under one artisan-tests folder in the temp path, keyed only by name.
      string path = Path.Combine(Path.GetTempPath(), "artisan-tests", name);
      Directory.CreateDirectory(Path.GetDirectoryName(path));
      using (var b = new Bitmap(w, h))
      {
        // The canvas is cleared to white first, so pixels that draw leaves untouched are
        // background.
        using (var g = Graphics.FromImage(b)) { g.Clear(Color.White); draw(g); }
        b.Save(path, System.Drawing.Imaging.ImageFormat.Png);
      }
      return path;
    }

    [Fact]
    public void TextOnCurve_ClosedCurvesAndSolidsFollowTheText()
    {
      var r = Gh.Solve(@"{ ""components"": [ { ""id"": ""t"", ""type"": ""Text On Curve"", ""inputs"": {
        ""Curve"": { ""polyline"": [[0,0,0],[30,0,0]] }, ""Text"": ""AB C"", ""Height"": 3, ""Thickness"": 0.5, ""Horizontal Align"": ""center"" } } ] }")["t"];
      var curves = r["Curves"].Cast<Curve>().ToList();
      var solids = r["Solids"].Cast<Brep>().ToList();
      Assert.Equal(6, curves.Count); // A: outline and counter, B: outline and two counters, C: outline
      Assert.All(curves, c => Assert.True(c.IsClosed));
      // There is one solid per letter; the space in "AB C" adds none.
      Assert.Equal(3, solids.Count);
      // Height 3 keeps the top of the letters between 2 and 3, and thickness 0.5 is the top of the
      // solids. Center alignment on the 30-long line puts the middle of the text near x = 15.
      var box = solids.Select(s => s.GetBoundingBox(true)).Aggregate((a, b) => { a.Union(b); return a; });
      Assert.Equal(0.5, box.Max.Z, 3);
      Assert.InRange(box.Max.Y, 2.0, 3.0);
      Assert.InRange(box.Center.X, 14, 16);
    }
  
    [Fact]
    public void RasterToVector_CurvesAroundDarkRegions_ScaledByPixelsPerUnit_Reader()
    {
      // The image is 40 by 30: a 10 px square with a 4 px hole, a 6 by 8 block, and a single-pixel
      // speck.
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
      // Pixel perimeters divided by 10 px per unit give 16 / 10 = 1.6, 28 / 10 = 2.8 and 40 / 10 =
      // 4.0.
      var lengths = r["v"]["Curves"].Cast<Curve>().Select(c => System.Math.Round(c.GetLength(), 6)).OrderBy(l => l);
      Assert.Equal(new[] { 1.6, 2.8, 4.0 }, lengths); // hole 4x4 px, 6x8 px, 10x10 px; the speck is ignored
      // With 5 px padding the image is 50 by 40. The square's left edge at x = 2 becomes (2 + 5) /
      // 10 = 0.7. Its bottom edge at row 12 becomes (40 - 17) / 10 = 2.3 once y points up.
      Assert.Equal("0.7,2.3,0", r["v"]["Curves"].Cast<Curve>().OrderBy(c => c.GetLength()).Last().GetBoundingBox(true).Min.ToString()); // y up, 5 px padding
      Assert.Equal(12, r["v"]["Points"].Count);
      Assert.Equal("3 curves", r["v"].Message);
      // Boxed values compare as objects, so both must come back as double.
      Assert.Equal(new object[] { 20.0, 0.3 }, new[] { r["d"]["Pixels Per Unit"].Single(), r["d"]["Threshold"].Single() });
    }
  
    /// <summary>
    /// Writes a closed rectangle polyline as JSON, repeating the first corner at the end.
    /// </summary>
    private static string Square(double x0, double y0, double x1, double y1) =>
      $"{{ \"polyline\": [[{x0},{y0},0],[{x1},{y0},0],[{x1},{y1},0],[{x0},{y1},0],[{x0},{y0},0]] }}";

    /// <summary>The highest vertex of the mesh at (x, y).</summary>
    private static double At(Mesh m, double x, double y) =>
      m.Vertices.Where(v => System.Math.Abs(v.X - x) < 1e-4 && System.Math.Abs(v.Y - y) < 1e-4).Max(v => v.Z);

    [Fact]
    public void Relief_OperationsIntoReliefProject_HeightsFollowTheOperations()
    {
      string half = Image("half.png", 8, 8, g => g.FillRectangle(Brushes.Black, 4, 0, 4, 8));
      string white = Image("white.png", 4, 4, g => { });
      // Width 20 at resolution 41 gives a spacing of 20 / 40 = 0.5, so every sample point is
      // chosen on a multiple of 0.5, 4.5 included. Max throws if no vertex lies within 1e-4 of the
      // point.
      string project = @"""Width"": 20, ""Height"": 20, ""Resolution"": 41";
      var r = Gh.Solve(@"{ ""components"": [
        { ""id"": ""e1"", ""type"": ""Relief Extrude"", ""inputs"": { ""Curves"": " + Square(-4, -4, 4, 4) + @", ""Height"": 2 } },
        { ""id"": ""e2"", ""type"": ""Relief Extrude"", ""inputs"": { ""Curves"": " + Square(-1, -1, 1, 1) + @", ""Height"": 0.5, ""Mode"": ""subtract"" } },
        { ""id"": ""m"", ""type"": ""Relief Extrude"", ""inputs"": { ""Curves"": " + Square(6, -1, 8, 1) + @", ""Mirror"": 1 } },
        { ""id"": ""p"", ""type"": ""Relief Profile"", ""inputs"": { ""Curves"": " + Square(-9, -9, -5, -5) + @", ""Profile"": ""chamfer"", ""Height"": 2 } },
        { ""id"": ""i"", ""type"": ""Relief Image"", ""inputs"": { ""Image"": """ + half + @""", ""Curves"": " + Square(5, 5, 9, 9) + @" } },
        { ""id"": ""t"", ""type"": ""Relief Texture"", ""inputs"": { ""Texture"": """ + white + @""", ""Curves"": " + Square(-9, 5, -5, 9) + @", ""Height"": 0.5 } },
        { ""id"": ""g"", ""type"": ""Relief Geometry"", ""inputs"": { ""Geometry"": { ""box"": [[5,-9,0],[9,-5,3]] }, ""Mode"": ""ZMax"" } },
        { ""id"": ""s"", ""type"": ""Relief Smooth"", ""inputs"": { ""Blur Radius"": 1 } },
        { ""id"": ""all"", ""type"": ""Relief Project"", ""inputs"": { ""Operations"": [""@e1.Operation"", ""@e2.Operation"", ""@m.Operation"", ""@p.Operation"", ""@i.Operation"", ""@t.Operation"", ""@g.Operation""],
          ""Thickness"": true, " + project + @" } },
        { ""id"": ""blur"", ""type"": ""Relief Project"", ""inputs"": { ""Operations"": [""@e1.Operation"", ""@s.Operation""], " + project + @" } },
        { ""id"": ""noimage"", ""type"": ""Relief Image"", ""inputs"": { ""Image"": ""/nonexistent/a.png"" } },
        { ""id"": ""notexture"", ""type"": ""Relief Texture"", ""inputs"": { ""Texture"": ""NOSUCH01.jpg"" } } ] }");
      var mesh = (Mesh)r["all"]["Mesh"].Single();
      Assert.Equal("7 ops · 41x41", r["all"].Message);
      Assert.True(mesh.IsClosed);
      // Worked: e2 takes 0.5 off e1's 2 at the origin, giving 1.5. The chamfer rises from its edge
      // at -5 to a peak of 2 at the centre -7, so -6 sits halfway, at 1. The image's white left
      // half gives 1 and its black right half 0. Mirror repeats the square at x = -7.
      var expected = new[] { ("add", 2, 0, 2.0), ("subtract", 0, 0, 1.5), ("mirror", 7, 0, 1), ("mirrored", -7, 0, 1), ("profile peak", -7, -7, 2),
        ("profile slope", -6, -7, 1), ("image white", 6, 7, 1), ("image black", 8, 7, 0), ("texture", -7, 7, 0.5), ("geometry", 7, -7, 3), ("base", 0, 9, 0) };
      Assert.Equal(expected.Select(e => e.Item1 + " " + e.Item4), expected.Select(e => e.Item1 + " " + System.Math.Round(At(mesh, e.Item2, e.Item3), 3)));
      var blurred = (Mesh)r["blur"]["Mesh"].Single();
      // Blur radius 1 leaves the plateau centre at 2 but softens the edge at x = 4, so x = 4.5
      // lands strictly between the two levels.
      Assert.Equal(2, At(blurred, 0, 0), 3);
      Assert.InRange(At(blurred, 4.5, 0), 0.1, 1.9);
      Assert.Contains(r["noimage"].Messages, m => m.Key == GH_RuntimeMessageLevel.Error && m.Value.StartsWith("File not found"));
      Assert.Contains(r["notexture"].Messages, m => m.Key == GH_RuntimeMessageLevel.Error && m.Value == "Texture not found: NOSUCH01.jpg");
      // A missing texture yields no Operation output at all.
      Assert.Empty(r["notexture"]["Operation"]);
    }
  }
}
