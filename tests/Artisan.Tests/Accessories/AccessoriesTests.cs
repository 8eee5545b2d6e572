/*
 * Builds Grasshopper definitions as JSON text and checks the bail, bead, charm, milgrain and rope
 * components. Fed pairs each accessory with its own reader, and every reader takes the one shared
 * Design record. The main test can therefore check, for each accessory, where its solids land, the
 * record it writes back, the key in its scheme, and its part and material. The last two tests
 * cover a bead hole that leaves too thin a wall and milgrain along a closed curve.
 */
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using Xunit;

using Artisan.Tests.Grasshopper;

namespace Artisan.Tests.Accessories
{
  public class AccessoriesTests
  {
    /// <summary>
    /// Fed pastes Design inside a JSON string value, so its quotes are backslash-escaped. The bead,
    /// milgrain and rope sections name no material, and their parts are expected with
    /// GOLD_WHITE_18.
    /// </summary>
    private const string Design = @"{\""bail\"": {\""material\"": \""GOLD_YELLOW_18\"", \""bail_diameter_top\"": 5, \""bail_torus_enable\"": true},
      \""bead\"": {\""bead_profile\"": \""SQUARE\"", \""bead_width\"": 6, \""bead_length\"": 4, \""bead_height\"": 3, \""bead_hole_diameter\"": 1},
      \""charm\"": {\""side\"": {\""material\"": \""SILVER\"", \""charm_width\"": 12, \""charm_height\"": 8}},
      \""milgrain\"": {\""milgrain_diameter\"": 1, \""milgrain_overlapping\"": 0}, \""rope\"": {\""rope_number_of_threads\"": 3, \""rope_width\"": 2}}";

    /// <summary>The reader of the type on the design, and the accessory fed by it (JSON, Material, Part ID) plus more inputs.</summary>
    private static string Fed(string type, string more, string id = "") =>
      $@"{{ ""id"": ""{type}R"", ""type"": ""{type} Reader"", ""inputs"": {{ ""JSON"": ""{Design}"", ""ID"": ""{id}"" }} }},
      {{ ""id"": ""{type}"", ""type"": ""{type}"", ""inputs"": {{ ""JSON"": ""@{type}R.JSON"", ""Material"": ""@{type}R.Material"", ""Part ID"": ""@{type}R.Part ID""{more} }} }}";

    /// <summary>
    /// Unions the bounding boxes of all breps. BoundingBox is a struct, so Union changes the
    /// accumulator copy, which is then returned. Aggregate without a seed throws on an empty list,
    /// and Cast throws on any item that is not a Brep.
    /// </summary>
    private static BoundingBox Box(List<object> breps) =>
      breps.Cast<Brep>().Select(b => b.GetBoundingBox(true)).Aggregate((a, b) => { a.Union(b); return a; });

    /// <summary>
    /// Calls Describe on the one part by reflection and joins its part and material entries, for
    /// example "charm.side SILVER". Single throws unless the output holds exactly one part.
    /// </summary>
    private static string Part(List<object> parts)
    {
      var d = (Dictionary<string, object>)parts.Single().GetType().GetMethod("Describe").Invoke(parts.Single(), null);
      return d["part"] + " " + d["material"];
    }

    [Fact]
    public void BailBeadCharmOnAPlane_MilgrainRopeAlongACurve_ReadersRecordsSchemesParts()
    {
      // The polyline runs 10.2 along X for the two curve accessories, and the plane lifts the bead
      // and charm to z = 5. Each extra input starts with a comma because Fed appends it after Part
      // ID.
      string line = @", ""Curve"": { ""polyline"": [[0,0,0],[10.2,0,0]] }", plane = @", ""Plane"": { ""origin"": [0,0,5] }";
      var r = Gh.Solve(@"{ ""components"": [ { ""id"": ""d"", ""type"": ""Number Slider"", ""max"": 10, ""value"": 3 },
        { ""id"": ""bp"", ""type"": ""Bail Parameters"", ""inputs"": { ""Distance"": ""@d"" } }, "
        + string.Join(", ", Fed("Bail", @", ""Bail"": ""@bp.Params"""), Fed("Bead", plane), Fed("Charm", plane, "side"), Fed("Milgrain", line), Fed("Rope", line)) + " ] }");
      Assert.All(new[] { "Bail", "Bead", "Charm", "Milgrain", "Rope" }, x => Assert.All(r[x]["Breps"], b => Assert.True(((Brep)b).IsSolid)));

      // Bail: the record's top diameter and o-ring, the parameters' distance: loops 3 apart, the o-ring through the top one.
      var bail = (Dictionary<string, object>)r["Bail"]["JSON"].Single();
      Assert.Equal((5.0, 3.0, true), (bail["bail_diameter_top"], bail["bail_distance"], bail["bail_torus_enable"]));
      Assert.Equal(2, r["Bail"]["Breps"].Count);
      var box = Box(r["Bail"]["Breps"]);
      // Values are rounded to 5 places so floating noise cannot change the joined string.
      Assert.Equal("-3.5,-2.5,11.2", string.Join(",", new[] { box.Min.X, box.Min.Y, box.Max.Y }.Select(v => System.Math.Round(v, 5))));
      Assert.Equal("bail GOLD_YELLOW_18", Part(r["Bail"]["Parts"]));
      Assert.Contains("bail.bail_torus_enable", (string)r["Bail"]["Scheme"].Single());

      // A bead 6 wide, 4 long and 3 high, centred on the plane at z = 5, spans x -3..3, y -2..2
      // and z 3.5..6.5.
      Assert.Equal("-3,-2,3.5 3,2,6.5", Box(r["Bead"]["Breps"]).Min + " " + Box(r["Bead"]["Breps"]).Max);
      Assert.Equal("bead GOLD_WHITE_18", Part(r["Bead"]["Parts"]));

      // Charm: the instance's part id reaches the scheme and the parts, its material the parts.
      Assert.Equal("-6,-4,4.5 6,4,5.5", Box(r["Charm"]["Breps"]).Min + " " + Box(r["Charm"]["Breps"]).Max);
      Assert.Contains("charm.side.charm_width", (string)r["Charm"]["Scheme"].Single());
      Assert.Equal("charm.side SILVER", Part(r["Charm"]["Parts"]));

      // Milgrain: balls of 1 fitted to a length of 10.2 are 11; magnets at the ends.
      Assert.Equal(11, ((Brep)r["Milgrain"]["Breps"].Single()).Mesh.DisjointMeshCount);
      Assert.Equal((new Point3d(0, 0, 0), new Point3d(10.2, 0, 0)), ((Point3d)r["Milgrain"]["Magnet Start"].Single(), (Point3d)r["Milgrain"]["Magnet End"].Single()));
      Assert.Contains("milgrain.milgrain_fit_to_end", (string)r["Milgrain"]["Scheme"].Single());
      Assert.Equal("milgrain GOLD_WHITE_18", Part(r["Milgrain"]["Parts"]));

      // Rope: three threads of 2 whose centres turn at 1 from the curve; the record keeps the reader's key.
      Assert.Equal(3, ((Brep)r["Rope"]["Breps"].Single()).Mesh.DisjointMeshCount);
      // A centre offset of 1 plus a thread radius of 1 (width 2) puts the top at z = 2, checked to
      // 2 decimals.
      Assert.Equal(2, Box(r["Rope"]["Breps"]).Max.Z, 2);
      Assert.Equal(3, ((Dictionary<string, object>)r["Rope"]["JSON"].Single())["rope_number_of_threads"]);
      Assert.Equal("rope GOLD_WHITE_18", Part(r["Rope"]["Parts"]));
    }

    [Fact]
    public void Bead_HoleLeavingAWallThinnerThanTheWallDistance_IsAnError_RecordStillOut()
    {
      // The wall is (4 - 3.2) / 2 = 0.4, below 0.5, so no breps come out, but the record is still
      // written with the given hole diameter.
      var r = Gh.Solve(@"{ ""components"": [ { ""id"": ""b"", ""type"": ""Bead"", ""inputs"": { ""JSON"": ""{\""bead_width\"": 4, \""bead_hole_diameter\"": 3.2}"" } } ] }")["b"];
      Assert.Empty(r["Breps"]);
      Assert.Contains(r.Messages, m => m.Value == "Failed to compute the bead: the wall around the hole (0.4 mm) is thinner than the wall distance (0.5 mm)");
      Assert.Equal(3.2, ((Dictionary<string, object>)r["JSON"].Single())["bead_hole_diameter"]);
    }

    [Fact]
    public void Milgrain_OnAClosedCurve_NoBallDoubledAtTheSeam()
    {
      var r = Gh.Solve(@"{ ""components"": [ { ""id"": ""m"", ""type"": ""Milgrain"", ""inputs"": {
        ""Curve"": { ""polyline"": [[0,0,0],[2,0,0],[2,2,0],[0,2,0],[0,0,0]] }, ""JSON"": ""{\""milgrain_diameter\"": 1.1, \""milgrain_overlapping\"": 0.1}"" } } ] }")["m"];
      // A perimeter of 8 at a pitch of 1.1 - 0.1 = 1 gives 8 steps. Counting as on an open curve
      // would add a ninth ball on the seam, just as floor(10.2 / 1) + 1 gives 11 on the open line
      // above.
      Assert.Equal(8, ((Brep)r["Breps"].Single()).Mesh.DisjointMeshCount);
    }
  }
}
