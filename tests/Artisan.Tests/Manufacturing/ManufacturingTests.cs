/*
 * Exercises the sprue, ring resizer and automatic repair components by passing each test's
 * component graph, written as relaxed JSON, to Gh.Solve. Each test then checks outputs read as
 * r[componentId][outputName], along with the component's Message and Messages. Box turns a mesh
 * output into an accurate world-aligned bounding box, so assertions compare extents and centres
 * rather than vertices. OpenBox serves as an open mesh for both the repair and the resizer tests.
 */
using System.Linq;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Xunit;

namespace Artisan.Tests.Manufacturing
{
  public class ManufacturingTests
  {
    /// <summary>
    /// The cast throws InvalidCastException when the item is not a Mesh, which fails the test.
    /// Passing true asks Rhino for the accurate box rather than a quick estimate.
    /// </summary>
    private static BoundingBox Box(object mesh) => ((Mesh)mesh).GetBoundingBox(true);

    // A unit cube without its top face: a mesh with a hole.
    private const string OpenBox = "{mesh:[[0,0,0],[1,0,0],[0,1,0],[1,1,0],[0,0,1],[1,0,1],[0,1,1],[1,1,1]], faces:[[0,2,3,1],[0,1,5,4],[2,6,7,3],[0,4,6,2],[1,3,7,5]]}";

    [Fact]
    public void SprueSingle_InnerTree_InnerBranch_MultipleCopies_ExternalTree()
    {
      // The five components share no wiring, so a single solve checks them all. Points are written
      // as 'x,y,z' strings and boxes as two corners. The padded, lower-case ' quad ' must still be
      // accepted, since the assertion below expects five meshes.
      var r = Artisan.Tests.Grasshopper.Gh.Solve(@"{components:[
        {id:'single', type:'Sprue Single', inputs:{Enable:true, 'Base Point':'1,2,0', Height:4}},
        {id:'tree', type:'Sprue Inner Tree', inputs:{Enable:true, 'Base Point':'0,0,0', 'Contact Points':['3,2,12'], Symmetry:' quad '}},
        {id:'branch', type:'Sprue Inner Branch', inputs:{Enable:true, 'Base Point':'0,0,0', 'Contact Points':['2,1,0','0,3,0'], Symmetry:'X'}},
        {id:'copies', type:'Sprue Multiple Copies', inputs:{Enable:true, Pieces:{box:[[0,0,0],[10,4,2]]}, Pt1:'0,2,-5', Pt2:'10,2,-5', Contacts:['2,2,0','8,2,0']}},
        {id:'external', type:'Sprue External Tree', inputs:{Enable:true, Contacts:['0,0,30','5,0,30']}}]}");
      var single = Box(r["single"]["Sprue Mesh"].Single());
      // Height 4 gives a Z extent of 4.2, so the single sprue reaches 0.2 past the height given.
      // The comparison uses three decimals.
      Assert.Equal(4.2, single.Max.Z - single.Min.Z, 3);
      // The base point is compared with the bottom centre: X and Y from the box centre, Z from its
      // minimum.
      Assert.Equal(new Point3d(1, 2, 0), new Point3d(single.Center.X, single.Center.Y, single.Min.Z));
      Assert.Equal("5 meshes", r["tree"].Message);      // trunk + the contact mirrored to four
      // No Height input is given, so the trunk's top at z 10 sits below the contact at z 12.
      Assert.Equal(10, Box(r["tree"]["Meshes"][0]).Max.Z, 3);  // the trunk rises Height
      Assert.Equal("4 meshes", r["branch"].Message);    // hub + 2,1,0 and its mirror + 0,3,0 on the mirror plane
      Assert.Equal("3 meshes", r["copies"].Message);
      // Worked: -5 - 5 / 2 = -7.5.
      Assert.Equal(-7.5, Box(r["copies"]["Meshes"][0]).Min.Z, 3);  // trunk at z -5, bottom diameter 5
      Assert.Equal("3 meshes", r["external"].Message);  // no base point: the first contact is the base
      // The contacts sit at z 30 and the first mesh is expected to top out at 50. Only one decimal
      // is compared here.
      Assert.Equal(50, Box(r["external"]["Meshes"][0]).Max.Z, 1);
    }

    [Fact]
    public void SprueExternalFrame_SprueCurve()
    {
      var r = Artisan.Tests.Grasshopper.Gh.Solve(@"{components:[
        {id:'frame', type:'Sprue External Frame', inputs:{Enable:true, Pieces:[{box:[[0,0,0],[10,4,2]]},{box:[[12,0,0],[20,4,2]]}]}},
        {id:'curve', type:'Sprue Curve', inputs:{Enable:true, Piece:{box:[[0,0,0],[10,4,2]]}, Conns:3}}]}");
      Assert.Equal("7 meshes", r["frame"].Message);  // frame + one connector per piece on each long side + two ends
      var frame = ((Curve)r["frame"]["Perimeter"].Single()).GetBoundingBox(true);
      // The two pieces together span x 0..20, y 0..4 and z 0..2. A margin of 3 gives x -3..23 and
      // y -3..7 at z 1.
      Assert.Equal(new Point3d(-3, -3, 1), frame.Min);  // the pieces' box grown by the margin, at mid height
      Assert.Equal(new Point3d(23, 7, 1), frame.Max);
      Assert.Equal(5, r["curve"]["Meshes"].Count);   // frame + 3 connections + injection pipe
      var perimeter = ((Curve)r["curve"]["Perimeter"].Single()).GetBoundingBox(true);
      // The single piece spans 0..10 by 0..4, so a minimum of -2,-2 means a margin of 2 on this
      // perimeter, again at z 1.
      Assert.Equal(new Point3d(-2, -2, 1), perimeter.Min);
    }

    [Fact]
    public void SprueHelix_Spiral_ClusterTree_Tree_PlacePiecesAndCountCollisions()
    {
      // The same 2×2×2 box is spliced into all four components by string concatenation.
      const string piece = "{box:[[0,0,0],[2,2,2]]}";
      var r = Artisan.Tests.Grasshopper.Gh.Solve(@"{components:[
        {id:'helix', type:'Sprue Helix', inputs:{Enable:true, Piece:" + piece + @", Copies:5}},
        {id:'spiral', type:'Sprue Spiral', inputs:{Enable:true, Piece:" + piece + @", Copies:3}},
        {id:'cluster', type:'Sprue Cluster Tree', inputs:{Enable:true, Pieces:[" + piece + @"], Copies:[4]}},
        {id:'tree', type:'Sprue Tree', inputs:{Enable:true, Pieces:[" + piece + "," + piece + @"], Copies:[3,2], Floors:1, PerFloor:4, ConnL:0}}]}");
      Assert.Equal(5, r["helix"]["Pieces"].Count);
      Assert.Equal(0, r["helix"]["Collisions"].Single());
      Assert.Equal("5 copies", r["helix"].Message);
      Assert.Equal("3 copies", r["spiral"].Message);
      Assert.Equal(4, r["cluster"]["Pieces"].Count);
      // Four distinct centres show that no two copies landed in the same place.
      Assert.Equal(4, r["cluster"]["Pieces"].Select(m => Box(m).Center).Distinct().Count());  // one per cell
      // Five copies asked, four slots on the one floor; no connector length, so all four meet at the trunk.
      Assert.Equal(4, r["tree"]["Pieces"].Count);
      // Collisions is one count, not a list of pairs.
      Assert.Equal(4, r["tree"]["Collisions"].Single());
      Assert.Equal("4 copies · 4 collide", r["tree"].Message);
    }

    [Fact]
    public void RingResizer_OneRingPerDiameter_WithIdsAndSprues()
    {
      // The box ring is 18 wide in X. The second resizer takes a Brep from Ring Extrude rather
      // than a mesh.
      var r = Artisan.Tests.Grasshopper.Gh.Solve(@"{components:[
        {id:'resize', type:'Ring Resizer', inputs:{Enable:true, Ring:{box:[[-9,-1,-9],[9,1,9]]}, From:16, To:[17,18], Names:['N',''], Id:true, Sprue:true}},
        {id:'ring', type:'Ring Extrude', inputs:{Diameter:17}},
        {id:'resizeBrep', type:'Ring Resizer', inputs:{Enable:true, Ring:'@ring.Brep', From:17, To:[19]}},
        {id:'size', type:'Estimate Ring Size', inputs:{Ring:'@resizeBrep.Rings'}}]}");
      var rings = r["resize"]["Rings"].Select(Box).ToList();
      // Width scales by To / From: 18 × 17 / 16 = 19.125 here, and 18 × 18 / 16 = 20.25 on the
      // next line.
      Assert.Equal(18 * 17 / 16.0, rings[0].Diagonal.X, 3);
      Assert.Equal(18 * 18 / 16.0, rings[1].Diagonal.X, 3);
      // Centres at 30 and 60 put the first ring one spacing away from the origin, not at it.
      Assert.Equal(new[] { 30.0, 60.0 }, rings.Select(b => b.Center.Y));  // laid along Y by the spacing
      // The blank second name falls back to the target diameter as text.
      Assert.Equal(new object[] { "N", "18" }, r["resize"]["Names"]);
      Assert.Equal(2, r["resize"]["Identifiers"].Count);
      // The sprue's top is 0.2 above the ring's lowest point.
      Assert.Equal(rings[1].Min.Z, Box(r["resize"]["Sprues"][1]).Max.Z - 0.2, 3);  // the sprue enters the ring
      // The 17 mm extruded ring, resized to 19, is read back as 19 within one decimal.
      Assert.Equal(19, (double)r["size"]["Diameter"].Single(), 1);   // a Brep ring is meshed on the way in
    }

    [Fact]
    public void RingResizer_OpenMesh_Warns()
    {
      // OpenBox lacks its top face, so the resizer warns and emits no ring.
      var r = Artisan.Tests.Grasshopper.Gh.Solve("{components:[{id:'resize', type:'Ring Resizer', inputs:{Enable:true, Ring:" + OpenBox + ", From:16, To:[17]}}]}");
      Assert.Contains(r["resize"].Messages, m => m.Value.Contains("The mesh must be a closed ring"));
      Assert.Empty(r["resize"]["Rings"]);
    }

    [Fact]
    public void AutomaticRepair_ClosesAHole()
    {
      var r = Artisan.Tests.Grasshopper.Gh.Solve("{components:[{id:'repair', type:'Automatic Repair', inputs:{Enable:true, Geometry:[" + OpenBox + "]}}]}");
      Assert.True(((Mesh)r["repair"]["Mesh"].Single()).IsClosed);
      // The output values are compared as boxed objects (a bool, then two ints), so their types
      // must match as well as their values.
      Assert.Equal(new object[] { true, 1, 0 }, new[] { "Closed", "Shells", "Naked Edges" }.Select(o => r["repair"][o].Single()));
      Assert.Equal("closed", r["repair"].Message);
    }

    [Fact]
    public void AutomaticRepair_WithoutFillHoles_CountsNakedEdges_AndNothingGivesAMessage()
    {
      // The second component is given no Geometry at all.
      var r = Artisan.Tests.Grasshopper.Gh.Solve("{components:[{id:'open', type:'Automatic Repair', inputs:{Enable:true, Geometry:[" + OpenBox + "], FillHoles:false}}," +
        "{id:'empty', type:'Automatic Repair', inputs:{Enable:true}}]}");
      // Four naked edges are the rim of the missing top face, left open because FillHoles is
      // false.
      Assert.Equal(new object[] { false, 1, 4 }, new[] { "Closed", "Shells", "Naked Edges" }.Select(o => r["open"][o].Single()));
      Assert.Equal("4 naked edges", r["open"].Message);
      Assert.Contains(r["empty"].Messages, m => m.Key == GH_RuntimeMessageLevel.Warning);
      Assert.Empty(r["empty"]["Mesh"]);
    }

    [Fact]
    public void MultipleCopies_ContactOffThePieces_Warns()
    {
      // Contact 30,2,0 lies outside the piece's x range of 0..10. The one stray contact is enough
      // to suppress every mesh.
      var r = Artisan.Tests.Grasshopper.Gh.Solve(@"{components:[
        {id:'copies', type:'Sprue Multiple Copies', inputs:{Enable:true, Pieces:{box:[[0,0,0],[10,4,2]]}, Pt1:'0,2,-5', Pt2:'10,2,-5', Contacts:['2,2,0','30,2,0']}}]}");
      Assert.Contains(r["copies"].Messages, m => m.Key == GH_RuntimeMessageLevel.Warning && m.Value.Contains("contact points lie on the pieces"));
      Assert.Empty(r["copies"]["Meshes"]);
    }
  }
}
