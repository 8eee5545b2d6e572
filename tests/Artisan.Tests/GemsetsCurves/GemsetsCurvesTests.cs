/*
 * Tests the curve-based gem-setting components: channel, micro setting, pavé, gems on curve, gems
 * by network, gems on two curves and tapered baguettes. Each test builds a small Grasshopper
 * definition as a JSON string, with panels and toggles feeding parameter components whose outputs
 * are wired into a main component through '@id.Output' references. Gh.Solve passes the licence
 * gate and solves the definition, and results are looked up by component id and output name. The
 * assertions trace counts, spacings and sizes back to the input numbers.
 */
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Rhino.Geometry;
using ShapesKernel.Gems;
using Xunit;

using Artisan.Tests.Grasshopper;

namespace Artisan.Tests.GemsetsCurves
{
  public class GemsetsCurvesTests
  {
    /// <summary>
    /// A straight 20-unit polyline along X from the origin, inlined as a curve literal wherever a
    /// channel needs one.
    /// </summary>
    private const string Line20 = "{polyline:[[0,0,0],[20,0,0]]}";
    /// <summary>
    /// Yields one Panel entry with a trailing comma, so successive calls concatenate directly into
    /// the components array; the doubled braces in the interpolated string become literal braces.
    /// </summary>
    private static string Panel(string id, string value) => $"{{id:'{id}',type:'Panel',value:'{value}'}},";
    /// <summary>
    /// Uses the accurate bounding box (the true argument), so Diagonal gives the real extent of a
    /// brep or mesh output.
    /// </summary>
    private static BoundingBox Box(object g) => ((GeometryBase)g).GetBoundingBox(true);
    /// <summary>
    /// Gem outputs arrive as GemObject values, and the origins of their planes are the positions
    /// that the spacing assertions measure.
    /// </summary>
    private static List<Point3d> Origins(List<object> gems) => gems.Select(g => ((GemObject)g).Plane.Origin).ToList();

    [Fact]
    public void Channel_BandGemsAlongTheCurveCuttersRecord()
    {
      // Three channels share Line20: "ch" is fully parameterised, "shared" has only the curve and
      // runs on defaults, and "bad" gets '{' as its JSON input, which cannot parse.
      var r = Gh.Solve("{components:[" + Panel("w", "3") + Panel("s", "1.5") + Panel("sc", "SCALLOPED") + Panel("f", "false") +
        "{id:'sec',type:'Channel - Section Parameters',inputs:{Width:'@w'}}," +
        "{id:'gp',type:'Channel - Gems Parameters',inputs:{'Gem Size':'@s','Type Prong':'@sc','Boolean Cutters':'@f'}}," +
        $"{{id:'ch',type:'Channel',inputs:{{Curve:{Line20},Section:'@sec.Section Parameters',Gems:'@gp.Gems Parameters'}}}}," +
        $"{{id:'shared',type:'Channel',inputs:{{Curve:{Line20}}}}},{{id:'bad',type:'Channel',inputs:{{Curve:{Line20},JSON:'{{'}}}}]}}");
      // (20 + 0.1) / (1.5 + 0.1): twelve gems, 1.6 apart, centred on the curve.
      var at = Origins(r["ch"]["Gems"]);
      Assert.Equal(12, at.Count);
      // Twelve gems 1.6 apart span 11 * 1.6 = 17.6, so being centred on the 20-unit line puts the
      // first at 1.2 and the last at 18.8, whose midpoint is 10.
      Assert.Equal(1.6, at[1].X - at[0].X, 9);
      Assert.Equal(10, (at[0].X + at[11].X) / 2, 9);
      Assert.Equal(1.5, ((GemObject)r["ch"]["Gems"][0]).Gem.SizeX);
      // The single channel brep is as wide in Y as the Width panel's 3, compared to 6 decimals.
      Assert.Equal(3, Box(r["ch"]["Breps"].Single()).Diagonal.Y, 6);
      // Even with 'Boolean Cutters' set to false, "ch" still outputs one cutter per gem.
      Assert.Equal(12, r["ch"]["Cutters"].Count);
      // The JSON output is a dictionary record whose keys carry section prefixes
      // ("channel_channel_", "channel_gems_"), which confirms that the wired panel values reached
      // it.
      var record = (Dictionary<string, object>)r["ch"]["JSON"].Single();
      Assert.Equal((3.0, "SCALLOPED"), ((double)record["channel_channel_width"], (string)record["channel_gems_type_prong"]));
      // Shared prongs by default: one per wall in each of the 11 gaps, a pair at each end; no cutters.
      Assert.Equal(1 + 22 + 4, r["shared"]["Breps"].Count);
      Assert.Empty(r["shared"]["Cutters"]);
      // Malformed JSON stops the component with an error that starts "Failed to parse JSON", and
      // no breps come out, rather than a fallback to defaults.
      Assert.Contains(r["bad"].Messages, m => m.Key == GH_RuntimeMessageLevel.Error && m.Value.StartsWith("Failed to parse JSON"));
      Assert.Empty(r["bad"]["Breps"]);
    }

    [Fact]
    public void MicroSetting_CuttersVCuttersChannelRowProngs()
    {
      // Four gems of width 1.5 lie 1.7 apart along X, from 0 to 5.1. One toggle enables the
      // V-cutters, the channel and the row prongs, and the cutters take a length of 2.5 from a
      // panel.
      var r = Gh.Solve("{components:[{id:'t',type:'Boolean Toggle',value:true}," + Panel("len", "2.5") +
        "{id:'g',type:'Gem',inputs:{Width:1.5,Plane:[{origin:[0,0,0]},{origin:[1.7,0,0]},{origin:[3.4,0,0]},{origin:[5.1,0,0]}]}}," +
        "{id:'c',type:'MicroSetting - Cutters',inputs:{Length:'@len'}},{id:'v',type:'MicroSetting - V-Cutters',inputs:{Enabled:'@t'}}," +
        "{id:'k',type:'MicroSetting - Channel',inputs:{Enabled:'@t'}},{id:'p',type:'MicroSetting - Row Prongs',inputs:{Enabled:'@t'}}," +
        "{id:'ms',type:'MicroSetting',inputs:{Gems:'@g.Gem',Cutters:'@c.Cutters','V-Cutters':'@v.VCutters',Channel:'@k.Channel','Row Prongs':'@p.RowProngs'}}]}");
      var ms = r["ms"];
      // The message names each enabled part in this fixed order.
      Assert.Equal("cutters, V-cutters, channel, prongs", ms.Message);
      Assert.Equal(4, ms["Cutters"].Count);
      // Each cutter is one per gem, and its X extent equals the wired Length of 2.5.
      Assert.Equal(2.5, Box(ms["Cutters"][0]).Diagonal.X, 6);
      // Three V-cutters, one for each gap between the four gems.
      Assert.Equal(3, ms["V-Cutters"].Count);
      // The channel runs from the first gem's origin to the last's, 0 to 5.1.
      Assert.Equal(5.1, Box(ms["Channel"].Single()).Diagonal.X, 6);
      Assert.Equal(6, ms["Row Prongs"].Count);
    }

    [Fact]
    public void Pave_PaveAlongSurface_TheirReaders()
    {
      // The C# "\\\"" sequence puts \" into the definition text, so each panel's value becomes a
      // JSON object string once the definition is parsed. The pave mesh is a 10 x 6 quad; the row
      // surface is 10 x 4 and lofted between two lines. The points (5,2,0) and (5,1,0) lie on it,
      // and (5,2,9) is 9 above it.
      var r = Gh.Solve("{components:[{id:'t',type:'Boolean Toggle',value:true}," + Panel("pj", "{\\\"pave_gem_diameter\\\": 2.5}") + Panel("sj", "{\\\"gemSize\\\": 0.8}") +
        "{id:'pave',type:'Pave',inputs:{Surfaces:{mesh:[[0,0,0],[10,0,0],[10,6,0],[0,6,0]],faces:[[0,1,2,3]]},Cutters:true}}," +
        "{id:'row',type:'Pave Along Surface',inputs:{Surface:{surface:[[[0,0,0],[0,4,0]],[[10,0,0],[10,4,0]]]},Points:['5,2,0','5,1,0','5,2,9']}}," +
        "{id:'pr',type:'Pave Reader',inputs:{Dictionary:'@pj'}},{id:'sr',type:'Pave Along Surface Reader',inputs:{Dictionary:'@sj'}}]}");
      // Stones of 1.2 inside the 10 x 6 mesh, none closer than the border distance 0.2 to its edges, none overlapping.
      var circles = r["pave"]["Circles"].Cast<Circle>().ToList();
      // Only a range is checked, because the exact count depends on how the packing lays out the
      // stones.
      Assert.InRange(circles.Count, 15, 40);
      // The limits are the border 0.2 plus the radius 0.6: 0.8 from each edge, giving 9.2 = 10 -
      // 0.8 in X and 5.2 = 6 - 0.8 in Y, with a 1e-9 tolerance.
      Assert.All(circles, c => Assert.True(c.Center.X >= 0.8 - 1e-9 && c.Center.X <= 9.2 + 1e-9 && c.Center.Y >= 0.8 - 1e-9 && c.Center.Y <= 5.2 + 1e-9 && c.Radius == 0.6));
      // Skip(i + 1) pairs each circle with every later one exactly once; a minimum centre distance
      // of at least the diameter 1.2 means no two stones overlap.
      Assert.True(circles.SelectMany((a, i) => circles.Skip(i + 1), (a, b) => a.Center.DistanceTo(b.Center)).Min() >= 1.2);
      // Gems, meshes and cutters each come one per circle.
      Assert.Equal((circles.Count, circles.Count, circles.Count), (r["pave"]["Gems"].Count, r["pave"]["Meshes"].Count, r["pave"]["Cutters"].Count));
      Assert.NotEmpty(r["pave"]["Prongs"]);
      Assert.NotEmpty(r["pave"]["Under Pronged"]);
      // Two rows of (10 - 2 * 0.2 + 0.1) / (1 + 0.1) = 8 stones; the point off the surface gives no row.
      Assert.Equal((16, 16, 2), (r["row"]["Gems"].Count, r["row"]["Circles"].Count, r["row"]["Isocurves"].Count));
      Assert.Equal("16 stones", r["row"].Message);
      // Comparing at the gem's own Z checks only the X and Y offset between a mesh's box centre
      // and its gem's origin.
      Assert.All(Origins(r["row"]["Gems"]).Zip(r["row"]["Meshes"], (o, m) => new Point3d(Box(m).Center.X, Box(m).Center.Y, o.Z).DistanceTo(o)),
        d => Assert.True(d < 1e-6));                                         // each mesh on its gem
      // The point 9 above the surface yields a warning starting "1 row(s)" instead of an error.
      Assert.Contains(r["row"].Messages, m => m.Key == GH_RuntimeMessageLevel.Warning && m.Value.StartsWith("1 row(s)"));
      // The readers parse the panel JSON strings and return the values as doubles.
      Assert.Equal(2.5, r["pr"]["Gem Diameter"].Single());
      Assert.Equal(0.8, r["sr"]["Gem Size"].Single());
    }

    [Fact]
    public void GemsOnCurve_GemsProngsCutters_TooShortCurve()
    {
      // "on" has gem, prong and cutter params wired with INDIVIDUAL prongs. "short" gets a 1-unit
      // curve and only gem params.
      var r = Gh.Solve("{components:[{id:'t',type:'Boolean Toggle',value:true}," + Panel("s", "1.5") + Panel("i", "INDIVIDUAL") +
        "{id:'gp',type:'Gems on Curve - Gem Params',inputs:{'Gem Size':'@s'}},{id:'pp',type:'Gems on Curve - Prong Params',inputs:{Enabled:'@t','Prong Type':'@i'}}," +
        "{id:'cp',type:'Gems on Curve - Cutter Params',inputs:{Enabled:'@t'}}," +
        "{id:'on',type:'Gems on Curve',inputs:{Curve:{polyline:[[0,0,0],[10,0,0]]},Gems:'@gp.Gems',Prongs:'@pp.Prongs',Cutters:'@cp.Cutters'}}," +
        "{id:'short',type:'Gems on Curve',inputs:{Curve:{polyline:[[0,0,0],[1,0,0]]},Gems:'@gp.Gems'}}]}");
      // (10 + 0.2) / (1.5 + 0.2) = 6 gems, four prongs and a cutter each.
      Assert.Equal(6, r["on"]["Gem Count"].Single());
      // The spacing 1.7 is the gem size 1.5 plus the distance 0.2, and (10 + 0.2) / 1.7 divides
      // exactly to 6.
      Assert.Equal(1.7, Origins(r["on"]["Gems"])[1].X - Origins(r["on"]["Gems"])[0].X, 9);
      // With INDIVIDUAL prongs there are 6 gems x 4 prongs = 24 and one cutter per gem.
      Assert.Equal((6, 24, 6), (r["on"]["Gem Meshes"].Count, r["on"]["Prongs"].Count, r["on"]["Cutters"].Count));
      // A 1-unit curve is shorter than one 1.5 gem plus its 0.2 distance, so the exact warning
      // text appears and no gems are output.
      Assert.Contains(r["short"].Messages, m => m.Key == GH_RuntimeMessageLevel.Warning && m.Value == "Curve is too short for the specified gem size and distance.");
      Assert.Empty(r["short"]["Gems"]);
    }

    [Fact]
    public void GemsByNetwork_GemsOn2Curves_TaperedBaguettes()
    {
      // The three network polylines meet at the origin, running along +X, along +Y and in from -X.
      // The origin plus the three free ends make the four node points.
      var r = Gh.Solve("{components:[" + Panel("half", "0.5") + Panel("tw", "2") +
        "{id:'net',type:'Gems by Network',inputs:{Curves:[{polyline:[[0,0,0],[10,0,0]]},{polyline:[[0,0,0],[0,10,0]]},{polyline:[[-10,0,0],[0,0,0]]}]}}," +
        "{id:'p2',type:'Gems on 2 Curves - Params',inputs:{'Min Size':'@half'}}," +
        "{id:'two',type:'Gems on 2 Curves',inputs:{'Curve 1':{polyline:[[0,0,0],[10,0,0]]},'Curve 2':{polyline:[[0,1.2,0],[10,1.2,0]]},Params:'@p2.Params'}}," +
        "{id:'tp',type:'Tapered Baguettes - Params',inputs:{'Top Width':'@tw'}}," +
        "{id:'tb',type:'Tapered Baguettes on Curves',inputs:{'Curve 1':{polyline:[[0,2,0],[10,2,0]]},'Curve 2':{polyline:[[0,0,0],[10,0,0]]},Params:'@tp.Params',Count:4}}]}");
      // Four nodes; where three curves meet the gem is 1.4 times the size, the sizes fall off along the curves.
      Assert.Equal(4, r["net"]["Node Points"].Count);
      // Keying by origin also requires every gem position to be distinct, because ToDictionary
      // throws on a duplicate key.
      var sizes = r["net"]["Gems"].Cast<GemObject>().ToDictionary(g => g.Plane.Origin, g => g.Gem.SizeX);
      Assert.Equal(1.4, sizes[Point3d.Origin], 9);
      Assert.Equal(r["net"]["Gems"].Count, r["net"]["Gem Count"].Single());
      Assert.InRange(r["net"]["Gems"].Count, 20, 30);
      // Takes only gems with X > 1, which are on the +X curve. Ordered by X, their sizes must
      // equal the same sizes sorted descending, so no size grows as X grows.
      Assert.True(sizes.Where(s => s.Key.X > 1).OrderBy(s => s.Key.X).Select(s => s.Value).SequenceEqual(sizes.Where(s => s.Key.X > 1).Select(s => s.Value).OrderByDescending(v => v)));
      // Gems as wide as the 1.2 gap, centred between the curves, 0.2 apart.
      var two = r["two"]["Gems"].Cast<GemObject>().ToList();
      // (10 + 0.2) / (1.2 + 0.2) = 7.29 floors to 7 gems.
      Assert.Equal(7, two.Count);
      // Values are rounded to 9 places first, because a tuple comparison takes no precision
      // argument.
      Assert.All(two, g => Assert.Equal((1.2, 0.6), (System.Math.Round(g.Gem.SizeX, 9), System.Math.Round(g.Plane.Origin.Y, 9))));
      Assert.Equal(4, r["tb"]["Gem Count"].Single());
      // Count 4 cuts the 10-unit curves into segments of 2.5, so each plane sits at a segment's
      // middle: 1.25, 3.75, 6.25 and 8.75.
      Assert.Equal(new[] { 1.25, 3.75, 6.25, 8.75 }, r["tb"]["Planes"].Select(p => ((Plane)p).Origin.X).ToArray());
      var box = Box(r["tb"]["Gem Meshes"][0]);
      // The first baguette is 2 x 2: the top width of 2 matches the 2-unit gap between the curves
      // at y = 0 and y = 2.
      Assert.Equal((2.0, 2.0), (System.Math.Round(box.Diagonal.X, 9), System.Math.Round(box.Diagonal.Y, 9)));
      var record = (Dictionary<string, object>)r["tb"]["JSON"].Single();
      // The record keeps the wired top width as a double and the Count as an int under the
      // "tapered_baguettes_" prefix.
      Assert.Equal((2.0, 4), ((double)record["tapered_baguettes_top_width"], (int)record["tapered_baguettes_count"]));
    }
  }
}
