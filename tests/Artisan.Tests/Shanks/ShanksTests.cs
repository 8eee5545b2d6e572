/*
 * Tests that each shank style, and the ring curve, builds the expected band and gems and writes a
 * record its readers can read back. Each test builds a Grasshopper definition as JSON text from
 * the helpers below, solves it with Gh.Solve, and indexes the result by component id, then by
 * output name, then by position. An input written '@id.Output' wires another component's output,
 * and a bare '@id' wires a slider or panel. Most tests pass the style's JSON output through a
 * Panel into the style's readers, and ReadBack rebuilds the ring from that record and measures it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Rhino.Geometry;
using ShapesKernel.Gems;
using Xunit;

using Artisan.Tests.Grasshopper;
using static Artisan.Tests.Grasshopper.Gh;
using GrasshopperHost;

namespace Artisan.Tests.Shanks
{
  public class ShanksTests
  {
    // A definition written with ' for ".
    private static string Def(params string[] components) => ("{ 'components': [ " + string.Join(", ", components) + " ] }").Replace('\'', '"');
    /// <summary>
    /// The doubled braces are literal braces, so the inputs argument is a bare list of "'name':
    /// value" pairs without its own braces.
    /// </summary>
    private static string C(string id, string type, string inputs) => $"{{ 'id': '{id}', 'type': '{type}', 'inputs': {{ {inputs} }} }}";
    /// <summary>
    /// The range is fixed at -100..100, which holds every value these tests use (0 to 17).
    /// </summary>
    private static string Slider(string id, double v) => $"{{ 'id': '{id}', 'type': 'Number Slider', 'min': -100, 'max': 100, 'value': {v} }}";
    // The record through a Panel, as a user wires it into a reader.
    private static string Panel(string id, string wire) => C(id, "Panel", $"'Text': '{wire}'");
    /// <summary>
    /// The ring lies in the XZ plane with Z up, so the Y extent of the bounding box is the band's
    /// width across the finger.
    /// </summary>
    private static double Width(object brep) => ((Brep)brep).GetBoundingBox(true).Diagonal.Y;
    /// <summary>
    /// Each gem's position is taken as the origin of its plane.
    /// </summary>
    private static List<Point3d> Centres(ComponentResult c) => c["Gems"].Cast<GemObject>().Select(g => g.Plane.Origin).ToList();
    // The record (the Panel p) through the style's reader back into the component, and the rebuilt ring measured.
    private static string ReadBack(string style) =>
      C("rr", style + " Reader", "'JSON': '@p'") + ", " + C("c2", style, "'JSON': '@rr.JSON'") + ", " + C("sz", "Estimate Ring Size", "'Ring': '@c2.Breps'");

    [Fact]
    public void Classic_BandGemsRecordSchemeParts_ReadBack()
    {
      // Wiring: the slider and the two parameter components feed Classic. Its JSON goes through
      // Panel p into Classic Top Reader and into ReadBack's Classic Reader, a second Classic and
      // Estimate Ring Size.
      var r = Gh.Solve(Def(Slider("d", 17), Params("top", "Classic - Profile With Enable", "Width=3", "Height=2"),
        Params("gems", "Classic - Gems Parameters", "Enabled=true", "Gem Size=2", "Angle=60", "Min Distance=0.2"),
        C("c", "Classic", "'Ring Diameter': '@d', 'Top Profile': '@top.Classic Profile Params', 'Gems': '@gems.Classic Gems Params', 'Material': 'GOLD_ROSE_18'"),
        Panel("p", "@c.JSON"), C("rd", "Classic Top Reader", "'Classic': '@p'"), ReadBack("Classic")));
      var box = ((Brep)r["c"]["Breps"][0]).GetBoundingBox(true);
      // Across the ring the box spans the 17 mm diameter plus the 2 mm profile height on each
      // side: 17 + 4 = 21, checked to one decimal.
      Assert.Equal(17 + 2 * 2, box.Diagonal.X, 1);
      Assert.Equal(3, box.Diagonal.Y, 6);
      var gems = r["c"]["Gems"].Cast<GemObject>().ToList();
      // 60 degrees on the circle of radius 8.5 + 2 - 0.1 hold 1 + floor(10.88 / 2.2) = 5 gems of 2 mm.
      Assert.Equal(5, gems.Count);
      Assert.All(gems, g => Assert.Equal(2, g.Gem.SizeX, 6));
      // The top magnet point sits on the inner circle at radius 17 / 2 = 8.5 straight up the Z
      // axis.
      Assert.Equal(new Point3d(0, 0, 8.5), (Point3d)r["c"]["Magnet Finger Size Top"][0]);
      var json = (Dictionary<string, object>)r["c"]["JSON"][0];
      Assert.Equal(3.0, json["classic_top_width"]);
      Assert.Equal(true, json["classic_gems_enable"]);
      Assert.Contains("top half round profile, width of 3.00mm, height of 2.00mm", (string)r["c"]["Semantic"][0]);
      Assert.Contains("classic_top_width", (string)r["c"]["Scheme"][0]);
      Assert.Equal(2, r["c"]["Parts"].Count);
      Assert.Equal(3.0, r["rd"]["Width"][0]);
      Assert.Equal(2.0, r["rd"]["Height"][0]);
      // The ring rebuilt from the record alone measures the 17 mm that the slider gave the first
      // one.
      Assert.Equal(17, (double)r["sz"]["Diameter"][0], 6);
      Assert.Equal("GOLD_ROSE_18", r["rr"]["Material"][0]);
    }

    [Fact]
    public void Cathedral_ShankGemsSettingModeList_Readers()
    {
      // The setting mode is a value list set to 'Scalloped', and Gems takes a list of two wires.
      // Component m gets only a JSON record whose FingerSize Diameter is 19, with no diameter
      // wired.
      var r = Gh.Solve(Def(Slider("d", 17), Params("sh", "Cathedral - Shank Params", "Top Width=3", "Cap Distance=6", "Bridge Enable=true"),
        Params("g", "Cathedral - Gems", "Enable=true", "Gem Size=1.5", "Distribution=COUNT", "Number of gems=3"),
        "{ 'id': 'sm', 'type': 'Cathedral - Setting Mode', 'value': 'Scalloped' }", C("gs", "Cathedral - Gem Setting", "'Setting Mode': '@sm'"),
        C("c", "Cathedral", "'Ring Diameter': '@d', 'Shank': '@sh.Shank Params', 'Gems': ['@g.Params', '@gs.Params']"),
        Panel("p", "@c.JSON"), C("rs", "Cathedral Shank Reader", "'Cathedral': '@p'"), C("rg", "Cathedral Gems Reader", "'Cathedral': '@p'"), ReadBack("Cathedral"),
        C("m", "Cathedral", "'JSON': '{\\'FingerSize\\': {\\'Diameter\\': 19}}'"), C("msz", "Estimate Ring Size", "'Ring': '@m.Breps'")));
      Assert.Equal(3, Width(r["c"]["Breps"][0]), 6);
      // Three gems per side, each past the 6 mm cap.
      var x = Centres(r["c"]).Select(p => p.X).ToList();
      // A cap distance of 6 centred on X = 0 has its edges at X = ±3, so the centres are counted
      // beyond each edge.
      Assert.Equal(new[] { 3, 3 }, new[] { x.Count(v => v > 3), x.Count(v => v < -3) });
      Assert.Equal("PAVE", r["c"]["Gemsetting"][0]);
      // Six cutters, the same number as the six gems counted above.
      Assert.Equal(6, r["c"]["Cutters"].Count);
      Assert.Equal(17, (double)r["sz"]["Diameter"][0], 6);
      // A whole model with no diameter wired keeps its own finger size.
      Assert.Equal(19, (double)r["msz"]["Diameter"][0], 6);
      Assert.Contains(r["c"]["Parts"], p => p.ToString().StartsWith("Part shank.main.bridge: 1 metal"));
      Assert.Equal(new object[] { 3.0, 6.0, true }, new[] { "Top Width", "Cap Distance", "Bridge Enable" }.Select(o => r["rs"][o][0]));
      // The reader gives the setting mode upper-cased: 'Scalloped' goes in and 'SCALLOPED' comes
      // out.
      Assert.Equal(new object[] { "SCALLOPED", "COUNT", 3 }, new[] { "Setting Mode", "Distribution", "Number of gems" }.Select(o => r["rg"][o][0]));
    }

    [Fact]
    public void AdvancedCathedral_StationsBridgeGems_Readers()
    {
      // Params yields only name=value inputs, so the Replace splices three list inputs in before
      // the closing "} }": stations at T 0 and 1, widths 2 and 3, heights 1.5 and 2. If Params
      // ever ends differently, the Replace matches nothing and the stations are silently left out.
      var r = Gh.Solve(Def(Slider("d", 17), Slider("t0", 0), Slider("t1", 1), Slider("w0", 2), Slider("w1", 3), Slider("h0", 1.5), Slider("h1", 2),
        Params("sh", "Advanced Cathedral - Shank Params", "Arm Opening=6", "Bridge Enable=true").Replace("} }", ", 'Station Positions': ['@t0', '@t1'], 'Station Widths': ['@w0', '@w1'], 'Station Heights': ['@h0', '@h1'] } }"),
        Params("g", "Cathedral - Gems", "Enable=true", "Gem Size=1.5", "Distribution=COUNT", "Number of gems=3"),
        Params("bg", "Cathedral - Gems", "Enable=true", "Gem Size=1", "Distribution=COUNT", "Number of gems=2"),
        C("c", "Advanced Cathedral", "'Ring Diameter': '@d', 'Shank': '@sh.Shank Params', 'Gems': '@g.Params', 'Bridge Gems': '@bg.Params'"),
        Panel("p", "@c.JSON"), C("rs", "Advanced Cathedral Shank Reader", "'Advanced Cathedral Dictionary': '@c.JSON'"), C("rg", "Advanced Cathedral Gems Reader", "'Cathedral': '@p'"), ReadBack("Advanced Cathedral")));
      // The top station (T = 1) is 3 wide and 2 high over the 8.5 mm radius; the bottom one 1.5 high.
      var box = ((Brep)r["c"]["Breps"][0]).GetBoundingBox(true);
      Assert.Equal(3, box.Diagonal.Y, 6);
      // The bottom station's 1.5 mm height under the 8.5 mm inner radius puts the lowest point at
      // -(8.5 + 1.5) = -10.
      Assert.Equal(-10, box.Min.Z, 6);
      // Three gems per side from g (6) plus the 2 bridge gems from bg gives 8.
      Assert.Equal(8, r["c"]["Gems"].Count);
      Assert.Equal(6, r["c"]["Cutters"].Count);
      Assert.Equal(17, (double)r["sz"]["Diameter"][0], 6);
      Assert.Contains(r["c"]["Parts"], p => p.ToString().StartsWith("Part shank.main.bridge_gems: 2 gems"));
      Assert.Equal(new object[] { 6.0, true }, new[] { "Arm Opening", "Bridge Enable" }.Select(o => r["rs"][o][0]));
      Assert.Equal(3, r["rg"]["Number of gems"][0]);
      // The Bridge Gems output is a dictionary, and its count holds the 2 set on bg.
      Assert.Equal(2, ((Dictionary<string, object>)r["rg"]["Bridge Gems"][0])["count"]);
    }

    [Fact]
    public void Bypass_ShankGems_Readers()
    {
      var r = Gh.Solve(Def(Slider("d", 17), Params("sh", "Bypass - Shank Params", "Top Width=3", "Cap Distance=5", "Bottom Width=1.5", "Use Stations=true", "Station Count=3"),
        Params("g", "Bypass - Gems Params", "Enable=true", "Angle=60", "Min Distance=0.2"),
        C("c", "Bypass", "'Ring Diameter': '@d', 'Shank': '@sh.Shank Params', 'Gems': '@g.Gems Params'"),
        Panel("p", "@c.JSON"), C("rs", "Bypass Shank Reader", "'Bypass': '@p'"), C("rg", "Bypass Gems Reader", "'Bypass': '@p'"), ReadBack("Bypass")));
      // The band stays open by the cap distance at the top: its top is below the 2 mm top height.
      Assert.True(((Brep)r["c"]["Breps"][0]).GetBoundingBox(true).Max.Z < 10.5 - 0.1);
      // The stations run from the bottom width up to the top width.
      var bottom = ((Brep)r["c"]["Breps"][0]).Mesh.Vertices.Where(v => v.Z < -9.6).ToList();
      // The bottom width is 1.5, and the upper bound leaves 0.2 mm of slack for the mesh's
      // vertices and the band's slope near the bottom.
      Assert.InRange(bottom.Max(v => v.Y) - bottom.Min(v => v.Y), 1.5, 1.7);
      // 60 degrees on the radius 8.5 + 1.8 - 0.1 hold 6 gems of 1.5 mm: three per arm.
      var x = Centres(r["c"]).Select(p => p.X).ToList();
      // The arms are split at X = 0, on either side of the top opening.
      Assert.Equal(new[] { 3, 3 }, new[] { x.Count(v => v > 0), x.Count(v => v < 0) });
      Assert.Equal(6, r["c"]["Cutters"].Count);
      Assert.Equal(17, (double)r["sz"]["Diameter"][0], 1);  // the open band's sides fall between its sections
      Assert.Equal(new object[] { "006", 3.0, 5.0 }, new[] { "Profile", "Top Width", "Cap Distance" }.Select(o => r["rs"][o][0]));
      // Gem Size and Gem Gradient were not set on the gems parameters here, yet the reader reports
      // 1.5 and false from the record.
      Assert.Equal(new object[] { 1.5, 60.0, false }, new[] { "Gem Size", "Angle", "Gem Gradient" }.Select(o => r["rg"][o][0]));
    }

    [Fact]
    public void Graduated_ShankGems_Readers()
    {
      var r = Gh.Solve(Def(Slider("d", 16), Params("sh", "Graduated - Shank Params", "Top Width=3", "Top Height=2", "Bridge=true"),
        Params("g", "Graduated - Gems Params", "Enable=true", "Center Stone Size=6", "Number Of Stones=3", "Size Start=2", "Size End=1", "Distance=0.3"),
        C("c", "Graduated", "'Ring Diameter': '@d', 'Shank': '@sh.Shank Params', 'Gems': '@g.Gems Params'"),
        Panel("p", "@c.JSON"), C("rs", "Graduated Shank Reader", "'Dictionary': '@p'"), C("rg", "Graduated Gems Reader", "'Dictionary': '@p'")));
      var size = ((Brep)r["c"]["Breps"][0]).GetBoundingBox(true).Diagonal;
      // X and Z both span the 16 mm diameter plus 2 mm top height on each side: 16 + 4 = 20. Y is
      // the 3 mm top width.
      Assert.Equal(new[] { 20.0, 3, 20 }, new[] { size.X, size.Y, size.Z }.Select(v => Math.Round(v, 6)));
      // The second Brep spans the 6 mm center stone size across X.
      Assert.Equal(6, ((Brep)r["c"]["Breps"][1]).GetBoundingBox(true).Diagonal.X, 6);
      // Three stones per side from 2 mm by the centre stone down to 1 mm.
      Assert.Equal(new[] { 1.0, 1, 1.5, 1.5, 2, 2 }, r["c"]["Gems"].Cast<GemObject>().Select(g => g.Gem.SizeX).OrderBy(v => v).Select(v => Math.Round(v, 6)));
      Assert.Equal(new object[] { 3.0, 2.0, true }, new[] { "Top Width", "Top Height", "Bridge" }.Select(o => r["rs"][o][0]));
      Assert.Equal(new object[] { 6.0, 3, 2.0, 1.0 }, new[] { "Center Stone Size", "Number Of Stones", "Size Start", "Size End" }.Select(o => r["rg"][o][0]));
    }

    [Fact]
    public void RingCurve_FourTypes_Advanced_ProfileGlobalGems()
    {
      var types = new[] { "CLOSE", "OPEN", "BYPASS", "SHAPE" };
      // For each type a parameters component and a Ring Curve are built, with ids suffixed by the
      // type, e.g. pOPEN and rcOPEN. The slider and the Advanced inputs are appended after them,
      // and Advanced uses only the OPEN curve.
      var r = Gh.Solve(Def(types.SelectMany(t => new[] { Params("p" + t, "Ring Curve - Parameters", "Type=" + t, "Opening Length=4"),
          C("rc" + t, "Ring Curve", "'Ring Diameter': '@d', 'Parameters': '@p" + t + ".RingCurve Params'") })
        .Concat(new[] { Slider("d", 17), Params("a", "Advanced - Profile Parameters", "T=0", "Width=3", "Height=2"), Params("b", "Advanced - Profile Parameters", "T=0.5", "Width=2", "Height=1.5"),
          Params("gl", "Advanced - Global Parameters", "Start Cap Distance=1"), Params("ag", "Advanced - Gems Parameters", "Enable=true", "Gem Size=1.5", "Angle=60"),
          C("adv", "Advanced", "'Ring Curve': '@rcOPEN.RingCurve', 'Global': '@gl.Global Params', 'Gems': '@ag.Gems Params', 'Profiles': ['@a.Profile Params', '@b.Profile Params']") }).ToArray()));
      // The indexes follow the order of types: 0 CLOSE, 1 OPEN, 2 BYPASS, 3 SHAPE.
      var c = types.Select(t => (PolylineCurve)r["rc" + t]["Ring Curve"][0]).ToList();
      Assert.True(c[0].IsClosed);
      // OPEN leaves 4 mm of the 8.5 mm circle open at the top; BYPASS moves its ends 2 mm apart along the finger; SHAPE rises by the 6 mm round shape's half over the circle.
      Assert.Equal(2 * 8.5 * Math.Sin(2 / 8.5), c[1].PointAtStart.DistanceTo(c[1].PointAtEnd), 6);
      Assert.Equal(2, c[2].PointAtStart.Y - c[2].PointAtEnd.Y, 6);
      Assert.Equal(8.5 + 3, c[3].GetBoundingBox(true).Max.Z, 6);
      Assert.Equal("SHAPE", ((Dictionary<string, object>)r["rcSHAPE"]["JSON"][0])["ring_curve_parameters_type"]);
      var band = ((Brep)r["adv"]["Breps"][0]).GetBoundingBox(true);
      // The band follows the sections (3 x 2 at the top, 1.5 high at the bottom) and the open ring curve.
      Assert.InRange(band.Diagonal.Y, 2.9, 3);
      // The section at T = 0.5 is 1.5 high, which puts the bottom at -(8.5 + 1.5) = -10.
      Assert.Equal(-10, band.Min.Z, 6);
      Assert.True(band.Max.Z < 10.5 - 0.1);
      var json = (Dictionary<string, object>)r["adv"]["JSON"][0];
      // The keys carry the section prefix: the global start cap distance has its prefix twice, and
      // the gems keys have it once.
      Assert.Equal(new object[] { 1.0, true, 1.5 }, new[] { "ring_by_section_ring_by_section_global_start_cap_distance", "ring_by_section_gems_enable", "ring_by_section_gems_gem_size" }.Select(k => json[k]));
    }

    [Fact]
    public void SplitShank_CurveGems_Readers()
    {
      var r = Gh.Solve(Def(Slider("d", 17), Params("sc", "Split Shank - Curve Params", "Opening Length=3", "Split Width=2", "Split Start=0.3"),
        Params("sg", "Split Shank - Gems Params", "Enable=true", "Top Size=1.2", "Spacing=0.2"),
        C("s", "Split Shank", "'Ring Diameter': '@d', 'Curve': '@sc.Curve Params', 'Gems': '@sg.Gems Params'"),
        Panel("p", "@s.JSON"), C("rc", "Split Shank Curve Reader", "'Dictionary': '@p'"), C("rg", "Split Shank Gems Reader", "'Dictionary': '@p'")));
      // The two arms 2 mm apart widen the 2.5 mm band at the top; a row of 1.2 mm gems on each arm and side.
      Assert.Equal(4.5, Width(r["s"]["Breps"][0]), 6);
      var gems = Centres(r["s"]);
      Assert.Equal(20, gems.Count);
      // Rounded to 6 places, the gem centres sit only at Y = ±1, half of the 2 mm split width on
      // each side of the middle.
      Assert.Equal(new[] { -1.0, 1 }, gems.Select(p => Math.Round(p.Y, 6)).Distinct().OrderBy(v => v));
      Assert.Equal(new object[] { 3.0, 2.0, 0.3 }, new[] { "Opening Length", "Split Width", "Split Start" }.Select(o => r["rc"][o][0]));
      Assert.Equal(new object[] { true, 1.2, 0.2 }, new[] { "Enable", "Top Size", "Spacing" }.Select(o => r["rg"][o][0]));
    }
  }
}
