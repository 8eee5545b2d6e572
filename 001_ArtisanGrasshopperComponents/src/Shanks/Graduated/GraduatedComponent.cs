/*
 * Builds a graduated ring shank from a shank record and optional overlays, and emits its geometry,
 * record and parts. SolveInstance publishes the field scheme first and then reads the JSON record.
 * It settles the ring diameter (wired, else the record's, else 20 mm) and lays the wired Shank and
 * Gems dictionaries over the sections built from the record. It then deserializes the record into
 * a Graduated model, or builds a fresh one, and applies the overlays to it. A GraduatedObject
 * computes the band, bridge, prongs, rail, cutters and gems, which feed the outputs, the flattened
 * record and the parts.
 */
using ShapesKernel;
using ShapesKernel.Models;
using ShapesKernel.Objects;
using System;
using System.Collections.Generic;
using ArtisanGrasshopper.Components.Assets;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Components.Util;
using ArtisanGrasshopper.Objects;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rhino.Geometry;

namespace ArtisanGrasshopper.Components.Shanks.Graduated;

public class GraduatedComponent : GH_Component
{
	/// <summary>
	/// Input indices; each must equal the position at which RegisterInputParams adds that input,
	/// because data is read by these numbers and SourceCount is looked up by position.
	/// </summary>
	private const int InDiameter = 0;
	private const int InShank = 1;
	private const int InGems = 2;
	private const int InUnderBezelProfile = 3;
	private const int InCenterStoneSize = 4;
	private const int InComputationMode = 5;
	private const int InJson = 6;
	private const int InMaterial = 7;   // metal token for the metal parts (the reader's Material output)
	private const int InPartId = 8;     // where this shank's parts go in the design (section.instance)

	/// <summary>
	/// Output indices, matched to the order in which RegisterOutputParams adds the outputs.
	/// </summary>
	private const int OutBreps = 0;
	private const int OutCutters = 1;
	private const int OutGems = 2;
	private const int OutMeshes = 3;
	private const int OutJson = 4;
	private const int OutSemantic = 5;
	private const int OutScheme = 6;    // field scheme for Capsule Info
	private const int OutParts = 7;     // one Part per piece of this shank (shank + prongs + under bezel + gems)

	public GraduatedComponent()
		: base(
			"Graduated",
			"Graduated",
			"Creates a graduated shank: stones shrinking from the centre stone towards the band, with prongs and cutters",
			"Shanks",
			"Shanks")
	{
	}

	protected override void RegisterInputParams(GH_InputParamManager pManager)
	{
		pManager.AddNumberParameter("Ring Diameter", "Diameter", "Finger size diameter. Empty = the diameter of the JSON input (or 20 mm without one).", GH_ParamAccess.item);
		pManager.AddGenericParameter("Shank", "Shank", "Shank parameters (a Graduated - Shank Params). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
		pManager.AddGenericParameter("Gems", "Gems", "Gems parameters (a Graduated - Gems Params). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
		pManager.AddGenericParameter("Under Bezel Profile", "UBezel", "Bezel profile Asset for the under-bezel rail. Default: bezel section 017", GH_ParamAccess.item);
		pManager.AddNumberParameter("Center Stone Size", "Center Stone Size", "Size along X of the centre stone the shank opens for (the Gem Size X output of Center Stone for Solitaire Rings). Used when neither the JSON input nor the Gems input sets the center stone size.", GH_ParamAccess.item);
		pManager.AddTextParameter("Computation Mode", "Mode", "RENDER or MANUFACTURING", GH_ParamAccess.item, "RENDER");
		pManager.AddGenericParameter("JSON", "JSON", "The shank record of the design: wire the JSON output of the Graduated Reader. It sets the diameter and every section; the section inputs (Shank, Gems) then change only the values they carry. The JSON of a whole Graduated model is also accepted.", GH_ParamAccess.item);
		pManager.AddTextParameter("Material", "Material", "Metal token of the metal parts (the Material output of the reader). Empty = the material of the JSON input, else GOLD_WHITE_18.", GH_ParamAccess.item);
		pManager.AddTextParameter("Part ID", "Part ID", "Where this component's parts go in the design, as section.id (for example shank.main). Wire the Part ID output of the reader; leave it empty when the design has a single one (shank.main is used).", GH_ParamAccess.item);

		// Marks all nine inputs (indices 0 to 8) optional; an added input needs this bound raised
		// or it becomes required.
		for (int i = 0; i <= 8; i++) pManager[i].Optional = true;
	}

	protected override void RegisterOutputParams(GH_OutputParamManager pManager)
	{
		pManager.AddBrepParameter("Breps", "Breps", "Shank Brep geometry: the band, the prongs and the under-bezel rail", GH_ParamAccess.list);
		pManager.AddBrepParameter("Cutters", "Cutters", "Cutter Breps", GH_ParamAccess.list);
		pManager.AddGenericParameter("Gems", "Gems", "Gem geometries", GH_ParamAccess.list);
		pManager.AddGeometryParameter("Meshes", "Meshes", "Gem Meshes", GH_ParamAccess.list);
		pManager.AddGenericParameter("JSON", "JSON", "The graduated shank record as built: every value of the shank, with the same keys as the JSON input (graduated_...). A Panel shows it as JSON.", GH_ParamAccess.item);
		pManager.AddTextParameter("Semantic", "Semantic", "Semantic text description of the graduated shank", GH_ParamAccess.item);
		pManager.AddTextParameter("Scheme", "Scheme", "JSON describing every field a graduated shank record takes and its type (no values): wire into Capsule Info. It comes out even with nothing connected. With a Part ID that carries an instance (shank.side) the keys move under it.", GH_ParamAccess.item);
		pManager.AddParameter(new Param_Part(), "Parts", "Parts", "The parts of this shank for Capsule Output: the band (<path>), the prongs (<path>.graduated_prongs), the under-bezel rail (<path>.graduated_under_bezel) and the gems (<path>.graduated_gems).", GH_ParamAccess.list);
	}

	protected override void SolveInstance(IGH_DataAccess DA)
	{
		if (!ArtisanLicense.Require(this)) return;
		string partId = null;
		DA.GetData("Part ID", ref partId);
		// The scheme is set before the record is read and before any early return, so it still
		// comes out when nothing else is wired or the record fails.
		DA.SetData(OutScheme, RecordInput.Scheme(ShankSchemes.ForStyle(ShankStyle.Graduated), "shank", partId));
		// When the record cannot be read the solve stops here; otherwise j may still be null,
		// which every later use of it checks, and jsonString carries the raw text.
		if (!RecordInput.Read(this, DA, InJson, ShankSchemes.KeyPrefix(ShankStyle.Graduated), out var j, out var jsonString)) return;

		// Ring diameter
		var fs = new FingerSize { RegionId = "CUSTOM", Diameter = 20, Length = Math.PI * 20, Size = "20" };
		var diameter = 20.0;
		// A successful GetData is not enough: only a value arriving over a wire counts as set, so
		// an unwired Diameter falls through to the record's diameter.
		var hasDiameter = DA.GetData(InDiameter, ref diameter) && Params.Input[InDiameter].SourceCount > 0;
		if (!hasDiameter && j?["diameter"] is JValue dj && dj.Type != JTokenType.Null)
		{ diameter = dj.ToObject<double>(); hasDiameter = true; }    // from the JSON input
		// A zero or negative diameter counts as unset and fs keeps its 20 mm values; with 17 the
		// finger size becomes Diameter 17, Length about 53.41 (17 × π) and Size "17".
		hasDiameter = hasDiameter && diameter > 0;
		if (hasDiameter)
		{
			fs.Diameter = diameter;
			fs.Length = diameter * Math.PI;
			fs.Size = diameter.ToString();
		}

		// dictionaries (null when the input is empty)
		Dictionary<string, object> shankParams = null;
		Dictionary<string, object> gemsParams = null;
		GH_ObjectWrapper wrapper = null;
		// A wrapper whose value is not a dictionary leaves the section null, as if nothing were
		// wired.
		if (DA.GetData(InShank, ref wrapper)) shankParams = (wrapper?.Value) as Dictionary<string, object>;
		wrapper = null;
		if (DA.GetData(InGems, ref wrapper)) gemsParams = (wrapper?.Value) as Dictionary<string, object>;

		// bezel profile
		wrapper = null;
		Asset bezelProfile = null;
		if (DA.GetData(InUnderBezelProfile, ref wrapper)) bezelProfile = (wrapper?.Value) as Asset;

		// computation mode
		var modeText = "RENDER";
		DA.GetData(InComputationMode, ref modeText);
		// Parsing ignores case and surrounding spaces; empty or unknown text falls back to RENDER.
		if (!Enum.TryParse(modeText?.Trim(), true, out ComputationMode mode)) mode = ComputationMode.RENDER;

		// the Graduated reader's sections build the dictionaries from the JSON input; the Shank/Gems inputs go on top
		Asset profile; object profileObj; ShapesKernel.Models.Graduated shank; double centerStoneSize;
		if (j != null)
		{
			// Sections are taken by position: the first builds the shank dictionary from the
			// record and the second the gems dictionary, and the wired dictionaries are laid over
			// each result.
			var graduatedSections = Readers.Primary.ShankGraduatedReaderComponent.Sections;
			shankParams = RecordInput.Over(graduatedSections[0].Build(j, this) as Dictionary<string, object>, shankParams);
			gemsParams = RecordInput.Over(graduatedSections[1].Build(j, this) as Dictionary<string, object>, gemsParams);
		}
		// A profile in the merged shank dictionary is used only when it is an Asset; otherwise the
		// default ring profile is taken, which may itself be null.
		profile = ((shankParams != null && shankParams.TryGetValue("profile", out profileObj)) ? (profileObj as Asset) : null)
			?? AssetsLocalService.GetDefaultAssetFor(TypeOfAssetBackend.RING_PROFILE);
		shank = null;
		if (!string.IsNullOrWhiteSpace(jsonString))
		{
			// The whole record text is also deserialized into the model, so values the section
			// dictionaries don't carry still come from the JSON; a parse error ends the solve.
			try { shank = JsonConvert.DeserializeObject<ShapesKernel.Models.Graduated>(jsonString); }
			catch (Exception ex) { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to parse JSON: " + ex.Message); return; }
			// a set ring diameter wins over the one stored in the JSON
			if (shank != null && hasDiameter) shank.FingerSize = fs;
		}
		if (shank == null)
		{
			// Without a record a fresh model is built from the finger size and profile, so only on
			// this path is a missing profile fatal.
			if (profile == null)
			{
				AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "No ring profile asset available.");
				return;
			}
			shank = new ShapesKernel.Models.Graduated(fs, profile);
		}
		// A wired under-bezel profile always replaces the model's; the stock 017 section or the
		// default is used only when neither the wire nor the model supplies one.
		if (shank.Gems.UnderBezelProfile == null || bezelProfile != null)
			shank.Gems.UnderBezelProfile = bezelProfile ?? DefaultBezelProfile();
		// the Shank/Gems inputs are overlays: they rewrite only the values they carry; a parameter they leave out
		// keeps the value the JSON input set.
		if (shankParams != null)
		{
			// Works on a copy so that removing profile leaves shankParams itself unchanged.
			var overlay = new Dictionary<string, object>(shankParams);
			// Remove returns true only when the key was present, so the profile is pushed to the
			// top and bottom sections only when the dictionary named one.
			if (overlay.Remove("profile") && profile != null)    // an explicit profile on the Shank input goes to both sections
			{
				shank.Shank.TopProfile.Profile = profile;
				shank.Shank.BottomProfile.Profile = profile;
			}
			ShankDictionary.Apply(shank.Shank, overlay, this);
		}
		ShankDictionary.Apply(shank.Gems, gemsParams, this);
		centerStoneSize = 0;
		// gemsParams already includes the values built from the record, so this key check covers
		// both sources; the wired size is applied only when it is positive and neither source sets
		// centerStoneSize.
		if (DA.GetData(InCenterStoneSize, ref centerStoneSize) && centerStoneSize > 0 && (gemsParams == null || !gemsParams.ContainsKey("centerStoneSize")))
			shank.Gems.CenterStoneSize = centerStoneSize;

		// compute
		ShapesKernel.Objects.GraduatedObject shankObject;
		Brep bandBrep;
		string errorMessage;
		try
		{
			shankObject = new ShapesKernel.Objects.GraduatedObject(shank, Plane.WorldXY);
			// A false result and a null band Brep both count as failure; the kernel's message is
			// shown when it supplies one.
			if (!shankObject.Compute(mode, out bandBrep, out errorMessage) || bandBrep == null)
			{
				AddRuntimeMessage(GH_RuntimeMessageLevel.Error, string.IsNullOrEmpty(errorMessage) ? "Failed to compute the graduated shank." : errorMessage);
				return;
			}
		}
		catch (Exception ex)
		{
			AddRuntimeMessage(GH_RuntimeMessageLevel.Error, ex.Message);
			return;
		}

		// Breps output: the band and the under-gem bridge, then the prongs and the under-bezel rail
		var bandBreps = new List<Brep> { bandBrep };
		if (shankObject.BridgeBrep != null) bandBreps.Add(shankObject.BridgeBrep);
		var breps = new List<Brep>(bandBreps);
		if (shankObject.ProngBreps != null) breps.AddRange(shankObject.ProngBreps);
		if (shankObject.UnderBezelBreps != null) breps.AddRange(shankObject.UnderBezelBreps);
		DA.SetDataList(OutBreps, breps);
		DA.SetDataList(OutCutters, shankObject.CutterBreps);

		// gems output + meshes
		var gemsOutput = new List<GH_GemObject>();
		var gemMeshes = new List<Mesh>();
		foreach (var gem in shankObject.Gems())
		{
			// Null gems are skipped; a mesh failure is swallowed so the gem still appears in Gems
			// without a mesh, and Meshes can therefore hold fewer items than Gems.
			if (gem == null) continue;
			gemsOutput.Add(new GH_GemObject(gem));
			Mesh mesh = null;
			try { mesh = gem.GetMesh(); } catch { }
			if (mesh != null) gemMeshes.Add(mesh);
		}
		DA.SetDataList(OutGems, gemsOutput);
		DA.SetDataList(OutMeshes, gemMeshes);

		// metal material: wired, else the JSON input's material value, else GOLD_WHITE_18
		string metalMaterial = null;
		DA.GetData(InMaterial, ref metalMaterial);
		// The record's material is taken only when it is a string value; any other token leaves
		// the fallback in place.
		if (string.IsNullOrWhiteSpace(metalMaterial) && j?["material"] is JValue mj && mj.Type == JTokenType.String)
			metalMaterial = (string) mj;
		var shankDict = ShankDictionary.Flatten(shank.Shank, "graduated_");
		// Gem keys are written after the shank keys, so on a name clash the gems value wins.
		foreach (var kvp in ShankDictionary.Flatten(shank.Gems, "graduated_gems_")) shankDict[kvp.Key] = kvp.Value;
		shankDict["material"] = string.IsNullOrWhiteSpace(metalMaterial) ? "GOLD_WHITE_18" : metalMaterial.Trim();
		// Records the diameter the band was built at: the model's finger size, set by the record
		// or a wired diameter, else fs.
		shankDict["diameter"] = shank.FingerSize?.Diameter ?? fs.Diameter;       // ⌀ the band was built at (the effective one)
		DA.SetData(OutJson, new GH_ParamsDictionary(shankDict));
		DA.SetData(OutSemantic, Semantics.GetSemantics(shank));

		// Without a Part ID the parts go under shank.main.
		var parts = new PartsBuilder(this, partId, "shank.main", metalMaterial);
		// Only the band part carries the flattened record; the prongs, rail and gems parts pass
		// null for it and are named by the suffixes given.
		parts.Metal(null, null, bandBreps, shankDict);                                                          // the shank: the band + under-gem bridge
		parts.Metal("graduated_prongs", "Prongs", shankObject.ProngBreps, null);
		parts.Metal("graduated_under_bezel", "Under bezel", shankObject.UnderBezelBreps, null);
		// Gems() is enumerated a second time here, and the gems part is labelled with the PRONGS
		// setting.
		parts.Gems("graduated_gems", null, shankObject.Gems(), "PRONGS", null);
		DA.SetDataList(OutParts, parts.Parts);
	}

	/// <summary>
	/// Returns the first bezel profile asset named 017, or the default bezel asset, possibly null,
	/// when the list is null or holds no match.
	/// </summary>
	private static Asset DefaultBezelProfile()
	{
		var profiles = AssetsLocalService.GetAssetByType(TypeOfAssetBackend.BEZEL_PROFILE);
		if (profiles != null)
		{
			foreach (var p in profiles)
				if (p != null && p.Name == "017") return p;    // stock graduated-rail section
		}
		return AssetsLocalService.GetDefaultAssetFor(TypeOfAssetBackend.BEZEL_PROFILE);   // fall back to the default bezel asset
	}

	public override GH_Exposure Exposure => GH_Exposure.primary;
	/// <summary>
	/// Loading goes through ReaderIO, which is handed base.Read to call.
	/// </summary>
	public override bool Read(GH_IO.Serialization.GH_IReader reader) => Readers.Primary.ReaderIO.Read(this, reader, base.Read);

	protected override System.Drawing.Bitmap Icon => Properties.Resources.SHANK_GRADUATED;

	/// <summary>
	/// Grasshopper stores this GUID in saved definitions to find the component, so it must stay
	/// unchanged.
	/// </summary>
	public override System.Guid ComponentGuid => new System.Guid("4F7A2C91-6D3B-4E85-B1A9-8C2E5F0D7B30");
}
