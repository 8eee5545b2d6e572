/*
 * Each test writes a Grasshopper definition as a relaxed JSON string, and Solve runs it and
 * returns outputs by component id and output name, along with runtime messages and the component
 * message. A value such as '@signet.JSON' wires another component's output into an input, so
 * records produced by one component feed back into another or into a reader. Most checks compare
 * bounding-box extents with numbers worked out from the inputs, such as a finger radius of 9 for
 * diameter 18, at fixed decimal precision. Reader components get hand-written dictionaries and
 * expose their values as outputs.
 */
using System.Linq;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Xunit;
using static Artisan.Tests.Grasshopper.Gh;

namespace Artisan.Tests.ShankTools
{
  public class ShankToolsTests
  {
    /// <summary>
    /// GetBoundingBox(true) asks for the tight box, so extents follow the geometry and not its
    /// control points; the cast throws if an output item is not geometry.
    /// </summary>
    private static BoundingBox Box(object g) => ((GeometryBase)g).GetBoundingBox(true);

    [Fact]
    public void RingExtrude_BrepCurvesMagnets_AndItsReader()
    {
      // Diameter 18 gives a finger radius of 9; the reader gets three keys.
      var r = Solve(@"{components:[
        {id:'ring', type:'Ring Extrude', inputs:{Diameter:18, TopL:3, SideL:2, BottomL:1.5, TopT:6, BottomT:2}},
        {id:'read', type:'Ring Extrude Reader', inputs:{Dict:'{""ring_extrude_top_length"":3,""diameter"":18,""isHollow"":true}'}}]}");
      // Single also checks that exactly one Brep comes out.
      var box = Box(r["ring"]["Brep"].Single());
      // Worked: bottom -(9 + 1.5) = -10.5, top 9 + 3 = 12, and Y ±3 from TopT 6.
      Assert.Equal(new[] { -3, 3, -10.5, 12 }, new[] { box.Min.Y, box.Max.Y, box.Min.Z, box.Max.Z });  // top thickness wide, bottom and top lengths out from the finger radius 9
      var front = Box(r["ring"]["Curves"][0]);                   // the front silhouette, then the finger circle
      Assert.Equal(new[] { -11.0, 11 }, new[] { front.Min.X, front.Max.X });   // the side length out
      // The finger circle spans the diameter in X, checked to 6 decimals.
      Assert.Equal(18, Box(r["ring"]["Curves"][1]).Diagonal.X, 6);
      // The magnets sit on the Z axis at the Brep's top and bottom extremes found just above.
      Assert.Equal(new Point3d(0, 0, 12), r["ring"]["Magnet Top"].Single());
      Assert.Equal(new Point3d(0, 0, -10.5), r["ring"]["Magnet Bottom"].Single());
      Assert.Equal(3.0, r["read"]["Top Length"].Single());
      Assert.Equal(true, r["read"]["Hollow"].Single());
      // With three keys in the dictionary, the reader's message reads 3/12.
      Assert.Equal("3/12", r["read"].Message);
    }

    [Fact]
    public void SilhouetteRing_ProfileParametricCurve_AndItsReader()
    {
      // Covers three silhouette modes: default profile, parametric with options, and a drawn
      // curve; a reader follows.
      var r = Solve(@"{components:[
        {id:'profile', type:'Silhouette Ring', inputs:{Diameter:18}},
        {id:'para', type:'Silhouette Ring', inputs:{Diameter:18, Silhouette:'parametric', TableW:6, Shoulder:'CURVED', CornerR:0.5, EdgeF:0.3, Hollow:true, Span:90}},
        {id:'curve', type:'Silhouette Ring', inputs:{Diameter:18, Silhouette:'CURVE', Fit:false, Curve:{polyline:[[-12,0,-12],[12,0,-12],[12,0,12],[-12,0,12],[-12,0,-12]]}}},
        {id:'read', type:'Silhouette Ring Reader', inputs:{Dict:'{""ring_extrude_silhouette_mode"":""CURVE"",""ring_extrude_table_width"":5}'}}]}");
      var profile = Box(r["profile"]["Curves"][0]);              // the default profile asset, its side and bottom lengths
      // Rounding to 6 decimals lets the exact array comparison ignore floating-point noise.
      Assert.Equal(new[] { -10.6, -10.4 }, new[] { profile.Min.X, profile.Min.Z }.Select(v => System.Math.Round(v, 6)));
      var front = Box(r["para"]["Curves"][0]);
      Assert.Equal(11, front.Max.Z, 6);                          // flat table at radius + top length
      Assert.Equal(10.6, front.Max.X, 6);
      Assert.Empty(r["para"].Messages);                          // the edges took the fillet
      var square = Box(r["curve"]["Brep"].Single());
      // The drawn square spans ±12 and Fit is false, so the Brep keeps those extents.
      Assert.Equal(12, square.Max.X, 3);                         // the curve as drawn
      Assert.Equal(-12, square.Min.Z, 3);
      Assert.Equal("CURVE", r["read"]["Silhouette"].Single());
      Assert.Equal(5.0, r["read"]["Table Width"].Single());
    }

    [Fact]
    public void SilhouetteRing_CurveThatMissesTheFinger_Fails_AndOversizedFilletWarns()
    {
      // 'small' uses a ±5 square with Fit off; 'open' is an unclosed three-point polyline;
      // 'fillet' asks for a 5 edge fillet.
      var r = Solve(@"{components:[
        {id:'small', type:'Silhouette Ring', inputs:{Silhouette:'CURVE', Fit:false, Curve:{polyline:[[-5,0,-5],[5,0,-5],[5,0,5],[-5,0,5],[-5,0,-5]]}}},
        {id:'open', type:'Silhouette Ring', inputs:{Curve:{polyline:[[-5,0,-5],[5,0,-5],[5,0,5]]}}},
        {id:'fillet', type:'Silhouette Ring', inputs:{EdgeF:5}}]}");
      Assert.Contains(r["small"].Messages, m => m.Value == "Failed to compute the ring.");
      Assert.Contains(r["open"].Messages, m => m.Value == "The silhouette curve must be closed and planar.");
      Assert.Contains(r["fillet"].Messages, m => m.Key == GH_RuntimeMessageLevel.Warning && m.Value.Contains("sharp edges"));
      // An oversized fillet only warns, and one Brep still comes out.
      Assert.Single(r["fillet"]["Brep"]);
    }

    [Fact]
    public void Signet_AdvancedSignet_BrepCurvesRecordSchemeParts_AndTheSignetReader()
    {
      // 'again' rebuilds from the signet's record, with the slider's 8 wired to W and H set to 20.
      // 'bad' has H 0. Each reader reads one record.
      var r = Solve(@"{components:[
        {id:'signet', type:'Signet', inputs:{Diameter:18, W:12, H:10, HPos:2, Recess:true, T:1, InnerH:0.5}},
        {id:'w', type:'Number Slider', min:1, max:20, value:8},
        {id:'again', type:'Signet', inputs:{JSON:'@signet.JSON', W:'@w', H:20}},
        {id:'adv', type:'Advanced Signet Ring', inputs:{Diameter:18, Shape:'Round', Material:'GOLD_YELLOW_18', 'Part ID':'shank.side'}},
        {id:'bad', type:'Signet', inputs:{H:0}},
        {id:'read', type:'Signet Ring Reader', inputs:{Dict:'@signet.JSON'}},
        {id:'adv17', type:'Advanced Signet Ring', inputs:{Diameter:17, W:11, CutAngle:30}},
        {id:'aread', type:'Signet Ring Reader', inputs:{Dict:'@adv17.JSON'}}]}");
      var s = r["signet"];
      var box = Box(s["Brep"].Single());
      Assert.Equal(new[] { -10.5, -5, 13 }, new[] { box.Min.Z, box.Min.Y, box.Max.Z }.Select(v => System.Math.Round(v, 5)));  // bottom profile; the plate 10 long, 2 thick over 9 + 2
      // Record values are doubles, so comparisons use 12.0 rather than the integer 12.
      var json = (System.Collections.Generic.Dictionary<string, object>)s["JSON"].Single();
      Assert.Equal(12.0, json["signet_width"]);
      Assert.Equal("FLAT", json["signet_profile"]);              // the default top profile, by name
      Assert.Equal(18.0, json["diameter"]);
      Assert.Contains("shank.signet_width", (string)s["Scheme"].Single());
      // With no material or part given, the part is shank.main in GOLD_WHITE_18, unlike 'adv',
      // which sets both.
      Assert.Equal("Part shank.main: 1 metal piece, GOLD_WHITE_18", s["Parts"].Single().ToString());
      Assert.Empty(r["again"].Messages);                         // the record reads back ...
      Assert.Equal(new[] { 8.0, 10 }, new[] { Box(r["again"]["Curves"][0]).Diagonal.X, Box(r["again"]["Curves"][0]).Diagonal.Y });  // ... the wired width goes on top, an unwired value stays the record's
      // The bottom stays at -10.5 because the record's diameter of 18 is reused.
      Assert.Equal(-10.5, Box(r["again"]["Brep"].Single()).Min.Z, 5);
      var adv = (System.Collections.Generic.Dictionary<string, object>)r["adv"]["JSON"].Single();
      // These values were not given as inputs, so they are the component's own.
      Assert.Equal(45.0, adv["advanced_signet_bottom_cut_angle"]);
      Assert.Equal("STRAIGHT", adv["advanced_signet_lateral_profile"]);
      Assert.True(Box(r["adv"]["Brep"].Single()).Min.Z > -10.5);   // the bottom cut flattens the bottom
      Assert.Equal("Part shank.side: 1 metal piece, GOLD_YELLOW_18", r["adv"]["Parts"].Single().ToString());
      Assert.Contains(r["bad"].Messages, m => m.Value == "The top plate's Width and Height must be positive.");
      Assert.Equal(12.0, r["read"]["Width"].Single());
      Assert.Equal(true, r["read"]["Recess"].Single());
      Assert.Equal("15/15", r["aread"].Message);                  // an Advanced Signet record reads too
      // The Diameter, W and CutAngle inputs come back as doubles under the reader's output names.
      Assert.Equal(new object[] { 17.0, 11.0, 30.0 }, new[] { "Ring Diameter", "Width", "Bottom Cut Angle" }.Select(o => r["aread"][o].Single()));
    }

    // The band's inner faces: the fourth of each section's four faces, 64 sections around.
    private static readonly string Inner = string.Join(",", Enumerable.Range(0, 64).Select(k => 4 * k + 3));

    [Fact]
    public void ScoopRing_RingLinerRemovedAndCurves_AndItsReader()
    {
      // Scoops the 64 inner faces listed in Inner, with thickness 0.5 and angle 90, and asks for a
      // liner; the size estimate then measures the scooped ring.
      var r = Solve(@"{components:[
        {id:'ring', type:'Ring Extrude', inputs:{Diameter:18, BottomL:2}},
        {id:'scoop', type:'Scoop Ring', inputs:{Ring:'@ring.Brep', Faces:[" + Inner + @"], T:0.5, Angle:90, Liner:true}},
        {id:'size', type:'Estimate Ring Size', inputs:{Ring:'@scoop.Ring'}},
        {id:'read', type:'Scoop Ring Reader', inputs:{Dict:'{""scoop_ring_thickness"":1.2,""linearThickness"":0.4}'}}]}");
      var s = r["scoop"];
      Assert.Empty(s.Messages);
      Assert.Equal(Box(r["ring"]["Brep"][0]).Min.Z, Box(s["Ring"].Single()).Min.Z, 6);  // the outside stays
      Assert.Equal(18, (double)r["size"]["Diameter"].Single(), 5);            // the sides are not scooped ...
      // Worked: 9 for the top plus 10.5 for the bottom, where 10.5 = 9 + 2 − 0.5.
      Assert.Equal(9 + 10.5, (double)r["size"]["Height Gap"].Single(), 5);    // ... the bottom is, to 0.5 short of its 2
      var removed = Box(s["Removed"].Single());
      // The inner faces within 45 + 20 degrees of the bottom: the last one reaches 112.5 degrees from the top.
      Assert.Equal(9 * System.Math.Cos(112.5 * System.Math.PI / 180), removed.Max.Z, 4);
      // Liner true yields one liner, and one curve each for the inner and outer outputs.
      Assert.Single(s["Liner"]);
      Assert.Single(s["Inner Curves"]);
      Assert.Single(s["Outer Curves"]);
      Assert.Equal(1.2, r["read"]["Thickness"].Single());
      Assert.Equal(0.4, r["read"]["Liner Thickness"].Single());
    }

    [Fact]
    public void ScoopRing_FacesOutsideTheSpan_Fail()
    {
      // Only faces 3 and 7 with an angle of 40, which the scoop rejects.
      var r = Solve(@"{components:[
        {id:'ring', type:'Ring Extrude', inputs:{}},
        {id:'scoop', type:'Scoop Ring', inputs:{Ring:'@ring.Brep', Faces:[3,7], Angle:40}}]}");
      Assert.Contains(r["scoop"].Messages, m => m.Value == "Failed to scoop the ring: check the faces and the angles.");
    }

    [Fact]
    public void RingCylinder_CutByRingSize_EstimateRingSize()
    {
      // Covers a cylinder, a box cut to 16.92, a measured cut box and a measured ring, a ring cut
      // to 20, and a solid box with no hole.
      var r = Solve(@"{components:[
        {id:'cyl', type:'Ring Cylinder', inputs:{Diameter:17, Extrusion:20}},
        {id:'cut', type:'Cut By Ring Size', inputs:{Objects:[{box:[[-10,-3,-10],[10,3,10]]}], Diameter:16.92}},
        {id:'size', type:'Estimate Ring Size', inputs:{Ring:'@cut.Result'}},
        {id:'ring', type:'Ring Extrude', inputs:{Diameter:18}},
        {id:'size2', type:'Estimate Ring Size', inputs:{Ring:'@ring.Brep'}},
        {id:'cutRing', type:'Cut By Ring Size', inputs:{Objects:'@ring.Brep', Diameter:20}},
        {id:'none', type:'Estimate Ring Size', inputs:{Ring:[{box:[[2,-3,-2],[6,3,2]]}]}}]}");
      // Diameter 17 gives radius 8.5, and extrusion 20 spans Y from −10 to 10.
      Assert.Equal(new Point3d(-8.5, -10, -8.5), Box(r["cyl"]["Cylinder"].Single()).Min);
      Assert.Equal(8.5, Box(r["cyl"]["Base Circle"].Single()).Max.X, 6);
      Assert.Equal(16.92, Box(r["cut"]["Cylinder"].Single()).Diagonal.X, 6);
      Assert.Single(r["cut"]["Result"]);
      // The hole left by the cut is measured to only 1 decimal, while Height Gap matches to 6.
      Assert.Equal(16.92, (double)r["size"]["Diameter"].Single(), 1);   // the hole the cut left
      Assert.Equal(16.92, (double)r["size"]["Height Gap"].Single(), 6);
      Assert.Equal(true, r["size"]["Is Ring"].Single());
      Assert.Equal(18, (double)r["size2"]["Diameter"].Single(), 6);
      // The Ring Extrude band yields four points.
      Assert.Equal(4, r["size2"]["Points"].Count);
      Assert.IsType<Brep>(Assert.Single(r["cutRing"]["Result"]));   // a Brep on the geometry output
      Assert.Equal(false, r["none"]["Is Ring"].Single());
      // The box has no finger hole, so it is not a ring and the component reports a message.
      Assert.Contains(r["none"].Messages, m => m.Value.StartsWith("No finger hole found"));
    }
  }
}
