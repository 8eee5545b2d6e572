/*
 * Checks the record and export components: technical charts, scheme export, semantic, info and UI
 * files, SKU generation, and the design and capsule JSON writers. Most tests write into a folder
 * from NewFolder, read the written file back, and compare it with the same component's JSON or
 * Base64 output, so the file and the in-memory form must agree. Chart strips "timestamp" so that
 * charts produced at different moments compare equal. The last test also round-trips a component's
 * stored info through a GH_Chunk archive into a new GH_Document.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Artisan.Tests.Grasshopper;
using static Artisan.Tests.Grasshopper.Gh;
using GH_IO.Serialization;
using Grasshopper.Kernel;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Artisan.Tests.Records
{
  public class RecordsTests
  {
    /// <summary>
    /// The cast to string throws if the output item is not text. Removing "timestamp" lets JToken
    /// equality compare the remaining content.
    /// </summary>
    private static JObject Chart(object json)
    {
      var chart = JObject.Parse((string)json);
      chart.Remove("timestamp");
      return chart;
    }

    /// <summary>
    /// The trailing comma lets this fragment be spliced ahead of further components. At 1.0 ct and
    /// 0.1 ct, the gems fall into the certified and melee lists respectively and sum to 1.1 ct.
    /// </summary>
    private const string Gems = @"
        {id:'big', type:'Gem by Carat', inputs:{Carat:1.0}},
        {id:'small', type:'Gem by Carat', inputs:{Carat:0.1}},";

    [Fact]
    public void TechnicalChart_MetalWeightFromDensity_CertifiedAndMelee_64AndPartsAlike()
    {
      string dir = NewFolder();
      var r = Gh.Solve(@"{components:[" + Gems + @"
        {id:'metal', type:'Metal Info', inputs:{Geometry:{box:[[0,0,0],[10,2,2]]}, Material:'GOLD_YELLOW_18'}},
        {id:'stones', type:'Gem Info', inputs:{Gems:['@big.Gem','@small.Gem']}},
        {id:'tech', type:'Technical Chart', inputs:{Enabled:true, SKU:'R-1', Path:'" + dir + @"', 'Design Type':'ring', 'Metal 1':'@metal.MetalInfo', 'GemInfo 1':'@stones.GemInfo'}},
        {id:'t64', type:'Technical Chart 64', inputs:{'Design Type':'ring', 'Metal 1':'@metal.MetalInfo', 'GemInfo 1':'@stones.GemInfo'}},
        {id:'shank', type:'PartComponent', inputs:{'Part ID':'shank', Geometry:{box:[[0,0,0],[10,2,2]]}, Material:'GOLD_YELLOW_18'}},
        {id:'set', type:'PartComponent', inputs:{'Part ID':'gemset', Geometry:['@big.Gem','@small.Gem']}},
        {id:'parts', type:'Technical Chart Parts', inputs:{'Design Type':'ring', Parts:['@shank.Part','@set.Part']}},
        {id:'pt', type:'Metal Info', inputs:{Geometry:{box:[[0,0,0],[4,4,3]]}, Material:'PLATINUM'}},
        {id:'wg', type:'Metal Info', inputs:{Geometry:{box:[[0,0,0],[4,4,3]]}, Material:'GOLD_WHITE_14'}},
        {id:'ptech', type:'Technical Chart', inputs:{Enabled:true, SKU:'R-Pt', Path:'" + dir + @"', 'Metal 1':'@pt.MetalInfo', 'Metal 2':'@wg.MetalInfo'}},
        {id:'pt64', type:'Technical Chart 64', inputs:{'Metal 1':'@pt.MetalInfo'}}]}");
      // Charts are written under a "variants" subfolder and named from the SKU plus ".tech".
      string file = Path.Combine(dir, "variants", "R-1.tech");
      Assert.Equal(file, r["tech"]["Exported Path"].Single());
      var tech = Chart(File.ReadAllText(file));
      // The written file and Technical Chart 64's JSON output must match once the timestamp is
      // stripped.
      Assert.Equal(tech, Chart(r["t64"]["JSON"].Single()));

      var metal = tech["metals"].Single();
      // The metal volume is 10 × 2 × 2 = 40 mm³.
      Assert.Equal(40, (double)metal["volume"], 6);
      Assert.Equal(15.5, (double)metal["density"]);
      // Worked: 40 mm³ is 0.04 cm³, and 0.04 × 15.5 = 0.62 g.
      Assert.Equal(0.62, (double)tech["totalMetalWeightG"], 6);              // 40 mm³ × 15.5 g/cm³
      Assert.Equal(1, (int)metal["piece_count"]);
      Assert.Equal(new[] { 10.0, 2, 2 }, new[] { "bbox_x", "bbox_y", "bbox_z" }.Select(k => (double)metal[k]));
      Assert.Equal(1.1, (double)tech["totalCarats"], 6);
      Assert.Equal(2, (int)tech["totalGemCount"]);
      Assert.Equal("DIAMOND", (string)tech["gems_certified"].Single()["compound"]);
      Assert.Equal(0.1, (double)tech["gems_melee"].Single()["carat"], 6);
      Assert.Equal("RING", (string)tech["design_type"]);
      Assert.Contains("Total gems: 2", (string)r["tech"]["Summary"].Single());

      // The parts chart is built from PartComponent items rather than Metal Info and Gem Info, yet
      // must give the same design type and totals.
      var parts = Chart(r["parts"]["JSON"].Single());
      foreach (var key in new[] { "design_type", "totalMetalWeightG", "totalCarats", "totalGemCount" })
        Assert.Equal(tech[key], parts[key]);
      Assert.Equal("shank", (string)parts["metals"].Single()["part"]);
      // The shank has the same box and material as the metal above, so its weight must be
      // identical.
      Assert.Equal(metal["weight"], parts["metals"].Single()["weight"]);
      Assert.Equal(tech["gems_melee"].Single()["sizeX"], parts["gems_melee"].Single()["sizeX"]);

      // 48 mm³ of platinum × 20.7 g/cm³, in either chart; white gold described as itself
      Assert.Equal(0.9936, (double)JObject.Parse((string)r["ptech"]["JSON"].Single())["metals"][0]["weight"], 6);
      // Worked: 4 × 4 × 3 = 48 mm³, which is 0.048 cm³, and 0.048 × 20.7 = 0.9936 g. Chart 64 gets
      // only the platinum, so its total equals that one weight.
      Assert.Equal(0.9936, (double)JObject.Parse((string)r["pt64"]["JSON"].Single())["totalMetalWeightG"], 6);
      Assert.Contains("White Gold 14K", (string)r["ptech"]["Semantic"].Single());
    }

    [Fact]
    public void GemInfo_OfItemsThatAreNotGems_OnlyCounts_AndAnEmptyMetalIsLeftOut()
    {
      // The gem inputs are plain boxes, not gems, and the metal geometry is a single point.
      var r = Gh.Solve(@"{components:[
        {id:'metal', type:'Metal Info', inputs:{Geometry:'0,0,0'}},
        {id:'stones', type:'Gem Info', inputs:{Gems:[{box:[[0,0,0],[1,1,1]]},{box:[[0,0,0],[1,1,1]]}]}},
        {id:'t64', type:'Technical Chart 64', inputs:{'Metal 1':'@metal.MetalInfo', 'GemInfo 1':'@stones.GemInfo'}}]}");
      var chart = JObject.Parse((string)r["t64"]["JSON"].Single());
      Assert.Equal(2, (int)chart["totalGemCount"]);
      // Items that are not gems still count toward the total, but they add no carats and produce
      // no certified entry.
      Assert.Equal(0, (double)chart["totalCarats"]);
      Assert.Empty(chart["gems_certified"]);
      Assert.Empty(chart["metals"]);                                           // a point has no volume
    }

    [Fact]
    public void ExportScheme_GlobalAndBuilders_IntoSections_ByPartId_Base64Alike()
    {
      string dir = NewFolder();
      // The same scheme list feeds both the file exporter and the Base64 exporter, so their
      // outputs can be compared.
      const string schemes = "['@cs.JSON','@classic.JSON','@eternity.JSON','@wedding.JSON','@side.Scheme']";
      var r = Gh.Solve(@"{components:[
        {id:'global', type:'Global Reader', inputs:{JSON:'{""generate_glb"":true,""manufacturer_id"":""M1""}'}},
        {id:'cs', type:'Center Stone for Solitaire Rings', inputs:{'Size (ct)':1.0}},
        {id:'classic', type:'Classic', inputs:{}},
        {id:'eternity', type:'Eternity', inputs:{}},
        {id:'wedding', type:'Wedding', inputs:{}},
        {id:'halo', type:'Halo', inputs:{Gem:'@cs.Gem'}},
        {id:'side', type:'PartComponent', inputs:{'Part ID':'gemset.side', Scheme:'@halo.JSON'}},
        {id:'scheme', type:'Export Scheme', inputs:{Enabled:true, SKU:'R-2', Path:'" + dir + "', Global:'@global.Scheme', Schemes:" + schemes + @"}},
        {id:'b64', type:'Export Scheme Base64', inputs:{Global:'@global.Scheme', Schemes:" + schemes + "}}]}");
      var s = r["scheme"];
      // No messages means every scheme was placed into a known section.
      Assert.Empty(s.Messages);
      string json = (string)s["JSON"].Single();
      Assert.Equal(json, File.ReadAllText((string)s["File Paths"].Single()));
      Assert.Equal(Path.Combine(dir, "variants", "R-2.scheme"), s["File Paths"].Single());
      // Decoding the Base64 output as UTF-8 must yield exactly the JSON text that was written to
      // the file.
      Assert.Equal(json, Encoding.UTF8.GetString(Convert.FromBase64String((string)r["b64"]["Base64"].Single())));

      var all = JObject.Parse(json);
      // Keys are flattened as "section.key".
      Assert.Equal("M1", (string)all["global.manufacturer_id"]);
      Assert.Equal("DIAMOND", (string)all["center_stone.material"]);
      foreach (var section in new[] { "shank.classic_", "eternity.", "wedding.ring1_", "gemset.side.halo_" })
        Assert.Contains(all.Properties(), p => p.Name.StartsWith(section));
      Assert.Equal("DIAMOND", (string)JObject.Parse((string)s["Center Stone"].Single())["material"]);
      // A part id of "gemset.side" puts its scheme under "side" within the Gemset output.
      Assert.NotNull(JObject.Parse((string)s["Gemset"].Single())["side"]);
      Assert.Contains("ring2_", (string)s["Wedding"].Single());
    }

    [Fact]
    public void ExportScheme_SchemeOfNoKnownSection_IsIgnoredWithAWarning_NothingWrittenWithoutSku()
    {
      // The first scheme names its section through __section. The second gives no section, and the
      // third is not an object.
      var r = Gh.Solve(@"{components:[
        {id:'scheme', type:'Export Scheme', inputs:{Enabled:true, Schemes:[{__section:'shank', width:2}, {colour:'red'}, 'text']}}]}");
      var s = r["scheme"];
      // The integer width is parsed as a long, so it is cast to long before comparing.
      Assert.Equal(2, (long)JObject.Parse((string)s["JSON"].Single())["shank.width"]);
      // The "could not tell" warning is filtered out here and checked by its prefix below. The two
      // remaining warnings must appear in this order.
      Assert.Equal(new[] { "Schemes[2] is not a dictionary and was ignored.", "SKU is empty: nothing written." },
        s.Messages.Where(m => !m.Value.Contains("could not tell")).Select(m => m.Value));
      Assert.Contains(s.Messages, m => m.Value.StartsWith("Schemes[1]: could not tell its section"));
      // With no SKU, nothing is written, so there are no paths.
      Assert.Empty(s["File Paths"]);
    }

    [Fact]
    public void SemanticInfoUiFiles_SkuNumbersVariants_SkuEqualsReadsTheBundle()
    {
      string dir = NewFolder();
      // The blank 'Semantic 2' must be skipped rather than leaving a double space in the text.
      var r = Gh.Solve(@"{components:[
        {id:'sem', type:'Semantic Export', inputs:{Enabled:true, SKU:'R-3', Path:'" + dir + @"', 'Design Type':'Ring', 'Semantic 1':'in gold', 'Semantic 2':' ', 'Semantic 3':'with a diamond'}},
        {id:'info', type:'Export Info', inputs:{Enabled:true, Name:'Solitaire', Description:'A ring', StyleID:'R', 'Default SKU':'R-000001', Path:'" + dir + @"'}},
        {id:'ui', type:'Export UI Files', inputs:{Enabled:true, StyleID:'R', Path:'" + dir + @"', Text_Selectors:'{""metal"":[""YG18""]}', 'Page 1':'Stone', 'Page 2':'Band'}},
        {id:'sku', type:'SKU Super Generator', inputs:{StyleID:'R', Path:'" + dir + @"', 'Metal 1':['GOLD_YELLOW_18','GOLD_WHITE_14'], 'Gem 1':'DIAMOND,D,Diamond', 'Panel 1':['1.0,10,One','1.5,15,One and a half']}},
        {id:'eq', type:'SKU Equals', inputs:{Bundle:'@sku.Bundle', Index:3}},
        {id:'wsku', type:'SKU Super Generator', inputs:{Enabled:false, 'Metal 1':['WhiteGold18K','Platinum'], 'Panel 1':'1.0,10,One'}}]}");
      // The file is named from the SKU and holds the design type and the non-blank semantics,
      // joined by single spaces.
      Assert.Equal("Ring in gold with a diamond", File.ReadAllText(Path.Combine(dir, "variants", "R-3.semantic")));

      var info = JObject.Parse(File.ReadAllText(Path.Combine(dir, "R_info.json")));
      // The property order is fixed, and short_description is present even though no such input is
      // given.
      Assert.Equal(new[] { "name", "short_description", "description", "style_id", "default_sku" }, info.Properties().Select(p => p.Name));
      Assert.Equal("R", (string)info["style_id"]);

      var ui = JObject.Parse(File.ReadAllText((string)r["ui"]["Path"].Single()));
      // The UI file is named from StyleID plus "_selector.json".
      Assert.Equal(Path.Combine(dir, "R_selector.json"), r["ui"]["Path"].Single());
      Assert.Equal("YG18", (string)ui["metal"][0]);
      Assert.Equal(new[] { "Stone", "Band" }, ui["pages"].Select(p => (string)p));

      var sku = r["sku"];
      // Two metals × two panels gives four rows, numbered from StyleID with six-digit counters
      // from 1.
      Assert.Equal(new object[] { "R-000001", "R-000002", "R-000003", "R-000004" }, sku["SKU"]);
      // Each variant code is the panel code, a hyphen, then the metal code. The metal varies
      // fastest, so the panels form the outer loop.
      Assert.Equal(new object[] { "10-YG18", "10-WG14", "15-YG18", "15-WG14" }, sku["Variant SKU"]);
      var rows = JArray.Parse(File.ReadAllText(Path.Combine(dir, "R_sku.json")));
      Assert.Equal("R-000004", (string)rows[3]["sku"]);
      // geometry_code is the second comma field of the panel text, so '1.5,15,...' yields "15".
      Assert.Equal("15", (string)rows[3]["geometry_code"]);
      Assert.Equal("DIAMOND", (string)rows[3]["gem_01"]);

      var eq = r["eq"];
      // Index 3 is zero-based and selects the fourth row.
      Assert.Equal("R-000004", eq["SKU"].Single());
      Assert.Equal("15-WG14", eq["Variant SKU"].Single());
      Assert.Equal("R-15", eq["Geom SKU Long"].Single());
      // Geom Index 1 is the second panel (15). Geom SKU Long above joins StyleID and the panel
      // code.
      Assert.Equal(1, eq["Geom Index"].Single());
      Assert.Equal(new object[] { "10-WG18", "10-PLT" }, r["wsku"]["Variant SKU"]);   // the code table's codes for alloy names
    }

    [Fact]
    public void DesignJsonAndCapsuleInfo_WriteInfoSchemaConfigurator_MissingFieldReported_InfoKeptThroughWriteRead()
    {
      // ghFile is passed to Gh.Solve, and the capsule output is expected beside it as ring.json.
      string dir = NewFolder(), ghFile = Path.Combine(dir, "ring.gh");
      const string info = "{\"name\":\"Solitaire\",\"description\":\"A ring\",\"tags\":[\"ring\"],\"unique_id\":\"u-1\",\"date\":\"2024-01-02\"}";
      // Wraps the JSON in single quotes and escapes its double quotes so it can sit inside the
      // graph text.
      string Info(string text) => "'" + text.Replace("\"", "\\\"") + "'";
      var r = Gh.Solve(@"{components:[
        {id:'cs', type:'Center Stone for Solitaire Rings', inputs:{'Size (ct)':1.0}},
        {id:'design', type:'Export Design JSON', inputs:{Info:" + Info(info) + @", Scheme:'@cs.Scheme', 'Configurator Scheme':'{""steps"":[1]}', Path:'" + Path.Combine(dir, "design.json") + @"'}},
        {id:'missing', type:'Export Design JSON', inputs:{Info:" + Info(info.Replace("\"date\"", "\"day\"")) + @"}},
        {id:'capsule', type:'Capsule Info', inputs:{Info:" + Info(info) + ", Scheme:'@cs.Scheme', 'Configurator Scheme':['{\"a\":1}','{\"b\":2}']}}]}", ghFile);
      var design = JObject.Parse(File.ReadAllText(Path.Combine(dir, "design.json")));
      // Property order is asserted as well as the property names.
      Assert.Equal(new[] { "info", "schema", "configurator_schema" }, design.Properties().Select(p => p.Name));
      Assert.Equal("Solitaire", (string)design["info"]["name"]);
      // The schema maps each scheme key to its value's type name, so the material becomes
      // "string".
      Assert.Equal("string", (string)design["schema"]["center_stone.material"]);
      Assert.Equal(1, (int)design["configurator_schema"]["steps"][0]);
      // Renaming "date" to "day" leaves date missing, which produces exactly one message and no
      // JSON.
      Assert.Equal("Info is incomplete, nothing written. Missing: date.", r["missing"].Messages.Single().Value);
      Assert.Empty(r["missing"]["JSON"]);

      var capsule = JObject.Parse(File.ReadAllText(Path.ChangeExtension(ghFile, ".json")));
      Assert.Equal(design["schema"], capsule["schema"]);
      // The two configurator schemes are merged into a single object.
      Assert.Equal(JObject.Parse("{\"a\":1,\"b\":2}"), capsule["configurator_schema"]);

      // The stored info (set as the edit dialog does) goes out with the document and comes back.
      var stored = (GH_Component)Gh.Loader.Create("Capsule Info");
      // LoadInfo is reached by reflection, and its argument is the raw info JSON.
      stored.GetType().GetMethod("LoadInfo").Invoke(stored, new object[] { info });
      var archive = new GH_Chunk();
      // Write and then Read on a second instance carry the stored info through the archive.
      stored.Write(archive);
      var reread = (GH_Component)Gh.Loader.Create("Capsule Info");
      reread.Read(archive);
      // The new document's path decides where the output is written: other.gh becomes other.json.
      var doc = new GH_Document { FilePath = Path.Combine(dir, "other.gh") };
      doc.AddObject(reread, false);
      Gh.Licence(true);
      doc.NewSolution(true);
      // The first output's single item holds the capsule JSON, whose info must equal the info
      // loaded earlier.
      var written = JObject.Parse((string)reread.Params.Output[0].VolatileData.AllData(true).Single().ScriptVariable());
      Assert.Equal(JObject.Parse(info), written["info"]);
      Assert.True(File.Exists(Path.Combine(dir, "other.json")));
    }
  }
}
