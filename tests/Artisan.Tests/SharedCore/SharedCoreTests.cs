/*
 * Tests that the shared readers and helper components parse records, fill defaults, clamp values,
 * report errors and write schemes and configurator fields, and that a Bezel model is described as
 * a sentence. Most tests solve a verbatim JSON definition through Gh.Solve and read outputs by
 * name, by position or through the component's runtime messages. One test calls the semantics code
 * on a Bezel object directly, then solves a small definition for the Panel check.
 */
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ShapesKernel.Models;
using Xunit;

using Artisan.Tests.Grasshopper;

namespace Artisan.Tests.SharedCore
{
  public class SharedCoreTests
  {
    [Fact]
    public void GlobalReader_FlagsModeAndManufacturer()
    {
      // The record is a JSON string inside the JSON definition, hence the escaped quotes.
      var r = Gh.Solve(@"{ ""components"": [ { ""id"": ""g"", ""type"": ""Global Reader"", ""inputs"": { ""JSON"":
        ""{\""generate_glb\"": false, \""generate_stl\"": true, \""generate_taxonomy\"": false, \""computation_mode\"": \""MANUFACTURING\"", \""manufacturer_id\"": \""M7\""}"" } } ] }")["g"];
      // The first ten outputs are compared by position, so adding or reordering Global Reader
      // outputs breaks this check.
      Assert.Equal(new object[] { false, false, true, false, true, false, false, "M7", false, "MANUFACTURING" },
        r.Outputs.Take(10).Select(o => o.Value.Single()).ToArray());
      Assert.Equal(false, ((Dictionary<string, object>)r["Scheme"].Single())["generate_taxonomy"]);
    }

    [Fact]
    public void BezelReader_KeysMaterialPartIdDefaults_BadJsonErrors()
    {
      var r = Gh.Solve(@"{ ""components"": [
        { ""id"": ""b"", ""type"": ""Bezel Reader"", ""inputs"": { ""JSON"": ""{\""material\"": \""GOLD_ROSE_18\"", \""bezel_height\"": 1.5, \""halo_x\"": 1}"",
          ""Defaults"": ""{\""bezel_width\"": 0.8, \""bezel_height\"": 9}"" } },
        { ""id"": ""x"", ""type"": ""Gemset Reader"", ""inputs"": { ""JSON"": ""{not json"" } } ] }");
      var json = (Dictionary<string, object>)r["b"]["JSON"].Single();
      // The record's bezel_height 1.5 wins over the default 9, and bezel_width 0.8 comes only from
      // Defaults. halo_x and material are left out, and material comes out on its own output
      // instead. Sorting makes the check independent of key order.
      Assert.Equal(new[] { "bezel_height=1.5", "bezel_width=0.8" }, json.Select(kv => kv.Key + "=" + kv.Value).OrderBy(s => s));
      Assert.Equal("GOLD_ROSE_18", r["b"]["Material"].Single());
      Assert.Equal("gemset", r["b"]["Part ID"].Single());
      // The record that is not valid JSON raises an error message rather than an exception.
      Assert.Contains(r["x"].Messages, m => m.Key == GH_RuntimeMessageLevel.Error);
      // After that error, every output except Scheme and Part ID is empty.
      Assert.All(r["x"].Outputs.Where(o => o.Key != "Scheme" && o.Key != "Part ID"), o => Assert.Empty(o.Value));
    }

    [Fact]
    public void ShankReader_ClassicReader_StyleMaterialDiameterSections()
    {
      var r = Gh.Solve(@"{ ""components"": [
        { ""id"": ""s"", ""type"": ""Shank Reader"", ""inputs"": { ""JSON"": ""{\""style\"": \""CLASSIC\"", \""material\"": \""GOLD_ROSE_18\"", \""classic_top_width\"": 3, \""cathedral_top_width\"": 2.5}"" } },
        { ""id"": ""c"", ""type"": ""Classic Reader"", ""inputs"": { ""JSON"": ""{\""shank\"": {\""diameter\"": 17.5, \""classic_top_width\"": 3}}"" } } ] }");
      // The Shank Reader sorts keys by style prefix: classic_ keys go to Classic and cathedral_
      // keys to Cathedral, each as compact JSON text. Advanced Cathedral gets "{}" when no key
      // matches.
      Assert.Equal(new object[] { "CLASSIC", "GOLD_ROSE_18", 16.92, @"{""classic_top_width"":3}", @"{""cathedral_top_width"":2.5}", "{}" },
        new[] { "Style", "Material", "Diameter", "Classic", "Cathedral", "Advanced Cathedral" }.Select(o => r["s"][o].Single()));
      // The record has no material, and the reader gives GOLD_WHITE_18. The diameter is read from
      // inside the nested shank object.
      Assert.Equal(new object[] { "GOLD_WHITE_18", 17.5, "shank" }, new[] { "Material", "Diameter", "Part ID" }.Select(o => r["c"][o].Single()));
      // Newtonsoft.Json parses a whole-number JSON value as a long, hence 3L rather than 3 or 3.0.
      Assert.Equal(3L, ((Dictionary<string, object>)r["c"]["JSON"].Single())["classic_top_width"]);
    }

    [Fact]
    public void CustomReader_SliderToggleValueList()
    {
      var r = Gh.Solve(@"{ ""components"": [
        { ""id"": ""s"", ""type"": ""Number Slider"", ""min"": 1, ""max"": 5, ""value"": 2.5 },
        { ""id"": ""t"", ""type"": ""Boolean Toggle"", ""value"": true },
        { ""id"": ""l"", ""type"": ""ComputationModeValueList"", ""value"": ""Manufacturing"" },
        { ""id"": ""c"", ""type"": ""Custom Reader"", ""inputs"": { ""JSON"": ""{\""custom\"": {\""value\"": 9}}"",
          ""value"": ""@s"", ""value_2"": ""@t"", ""value_3"": ""@l"" } } ] }")["c"];
      // The record's value 9 overrides the slider's 2.5, is clamped to the slider's max of 5, and
      // raises the warning checked next. The value list's "Manufacturing" comes out upper-cased.
      Assert.Equal(new object[] { 5.0, true, "MANUFACTURING" }, new[] { "value", "value_2", "value_3" }.Select(k => r[k].Single()).ToArray());
      Assert.Contains(r.Messages, m => m.Key == GH_RuntimeMessageLevel.Warning && m.Value.Contains("outside 1..5"));
      var scheme = JObject.Parse((string)r["Scheme"].Single());
      Assert.Equal(new[] { "string", "double", "boolean", "string" }, scheme.Properties().Select(p => (string)p.Value));
      var fields = JObject.Parse((string)r["Configurator"].Single())["fields"];
      // The field key is section.name. Its default is the slider's own 2.5, not the record's 9,
      // and min and max come from the slider's range.
      Assert.Equal(@"{""type"":""double"",""default"":2.5,""min"":1.0,""max"":5.0,""step"":0.001}", fields["custom.value"].ToString(Formatting.None));
      // The options are taken from the value list wired into value_3.
      Assert.Equal(new[] { "RENDER", "MANUFACTURING" }, fields["custom.value_3"]["options"].Select(o => (string)o));
    }

    [Fact]
    public void InfoRoundTrip_CapsuleInputNests_ComputationMode()
    {
      var r = Gh.Solve(@"{ ""components"": [
        { ""id"": ""i"", ""type"": ""Info"", ""inputs"": { ""Name"": ""Solitaire"", ""Tags"": [""ring"", ""gold""], ""Date"": "" 2024-05-01 "" } },
        { ""id"": ""ir"", ""type"": ""Info Reader"", ""inputs"": { ""JSON"": ""@i.JSON"" } },
        { ""id"": ""p"", ""type"": ""Panel"", ""value"": ""{\""shank.width\"": 2, \""shank\"": {\""style.name\"": \""flat\""}}"" },
        { ""id"": ""ci"", ""type"": ""Capsule Input"", ""inputs"": { ""Record"": ""@p"" } },
        { ""id"": ""m"", ""type"": ""Computation Mode"", ""inputs"": { ""Computation Mode"": "" manufacturing"" } } ] }");
      // Name, tags and date come back through the Info record. The date was padded with spaces and
      // comes back trimmed.
      Assert.Equal(new object[] { "Solitaire", "ring", "gold", "2024-05-01" }, r["ir"]["Name"].Concat(r["ir"]["Tags"]).Concat(r["ir"]["Date"]));
      // Dotted keys are expanded into nested objects and merged with the existing shank object:
      // "shank.width" and "style.name" both end up under shank.
      Assert.Equal(@"{""shank"":{""width"":2,""style"":{""name"":""flat""}}}", r["ci"].Outputs.Single().Value.Single());
      Assert.Equal(new object[] { false, true }, r["m"].Outputs.Select(o => o.Value.Single()));
    }

    [Fact]
    public void SemanticsOfAModel_ParamsDictionaryShownAsJson()
    {
      var bezel = new Bezel { Parameters = { Height = 1.5, Profile = { Semantic = "a rounded top" } }, Cutters = { Enable = true, Profile = { Semantic = "a drop" } } };
      // Fields not set on the model still appear in the sentence with the values the Bezel holds
      // for them: 0.60 base, 0 degrees, 0.20 seat.
      Assert.Equal("Bezel with a height of 1.50mm, a base 0.60mm wide, a wall at 0 degrees and a seat 0.20mm wide, with a profile of a rounded top,"
        + " with cutters with a profile of a drop, with no airgaps", ArtisanGrasshopper.Semantics.GetSemantics(bezel));
      var r = Gh.Solve(@"{ ""components"": [ { ""id"": ""t"", ""type"": ""Boolean Toggle"", ""value"": true },
        { ""id"": ""c"", ""type"": ""Custom Reader"", ""inputs"": { ""value"": ""@t"" } },
        { ""id"": ""p"", ""type"": ""Panel"", ""inputs"": { ""Text"": ""@c.JSON"" } } ] }");
      // With no JSON record wired, the Custom Reader adds "__section": "custom". The Panel shows
      // the dictionary as indented JSON, and stripping \r keeps the check the same across newline
      // styles.
      Assert.Equal("{\n  \"value\": true,\n  \"__section\": \"custom\"\n}", ((string)r["p"]["Panel"].Single()).Replace("\r", ""));
    }

    [Fact]
    public void ProfileByName_UnknownNameWarns_AssetSelectorById()
    {
      var r = Gh.Solve(@"{ ""components"": [
        { ""id"": ""ring"", ""type"": ""Ring Profile by Name"", ""inputs"": { ""Profile Name"": "" half-round"" } },
        { ""id"": ""bezel"", ""type"": ""Bezel Profile by Name"" },
        { ""id"": ""k"", ""type"": ""Panel"", ""value"": ""KITE"" },
        { ""id"": ""gap"", ""type"": ""Bezel - Airgap Parameters"", ""inputs"": { ""Profile"": ""@k"" } },
        { ""id"": ""n"", ""type"": ""Number Slider"", ""max"": 5000, ""value"": 232 },
        { ""id"": ""sel"", ""type"": ""Asset Selector"", ""inputs"": { ""Asset ID"": ""@n"" } } ] }");
      var assets = new[] { "ring", "bezel", "sel" }.Select(id => (Asset)r[id]["Asset"].Single()).ToList();
      // " half-round" is trimmed and matched as HALF_ROUND. The Bezel profile with no name gives
      // STRAIGHT, and the selector finds its asset by the slider's id 232.
      Assert.Equal(new[] { "1223 HALF_ROUND RING_PROFILE", "2302 STRAIGHT BEZEL_PROFILE", "232 SQUARE CLOSED_PROFILE" }, assets.Select(a => $"{a.Id} {a.Name} {a.Type}"));
      Assert.All(assets, a => Assert.True(a.Parameters.Length >= 4));
      // An unknown profile name raises a warning that names it rather than an error.
      Assert.Contains(r["gap"].Messages, m => m.Key == GH_RuntimeMessageLevel.Warning && m.Value.Contains("KITE"));
      // The static AssetsFolder field is read by reflection from the assembly of the first loaded
      // proxy that is not built in.
      var folder = Gh.Loader.Proxies.First(p => !p.BuiltIn).Type.Assembly.GetType("ArtisanGrasshopper.Components.Assets.AssetsLocalService").GetField("AssetsFolder").GetValue(null);
      Assert.Equal(Gh.RepoFile("tests/Artisan.Tests/bin/Debug/contents/Assets"), folder);
    }
  }
}
