/*
 * Builds a jewellery technical breakdown from up to three metal dictionaries and a variable number
 * of gem dictionaries, then emits it three ways: a readable summary, an indented JSON document and
 * a one-paragraph semantic description. SolveInstance reads the inputs, computes a weight for each
 * metal with positive volume, and splits the stones at 0.3 ct into certified and melee lists.
 * Those same lists then feed the summary, the JSON and the semantic text. The JSON is also written
 * to a .tech file in a variants subfolder, unless that file exists and Overwrite is off. The
 * variable-parameter members let users add or remove gem inputs from index 8 onward while keeping
 * their names numbered.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json;
using ShapesKernel.Enums;
using ShapesKernel.Tools;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;

namespace ArtisanGrasshopper.Components.Exporters
{
	public class ExportTechComponent : GH_Component, IGH_VariableParameterComponent
	{
		/// <summary>
		/// Number of inputs before the first gem input (Enabled through Overwrite, indices 0–7).
		/// The insert, remove and renaming logic all measure gem slots from here.
		/// </summary>
		private const int FixedInputCount = 8;

		public ExportTechComponent()
			: base("Technical Chart", "Technical Chart",
				  "Calculates gem count/carats and metal volume/weight from MetalInfo and GemInfo inputs",
				  "Artisan", "Exporters")
		{
		}

		protected override void RegisterInputParams(GH_InputParamManager pManager)
		{
			pManager.AddBooleanParameter("Enabled", "Enabled", "Enable or disable export", GH_ParamAccess.item, false);
			pManager.AddTextParameter("SKU", "SKU", "SKU string, used as the filename for the exported .tech file", GH_ParamAccess.item);
			pManager[1].Optional = true;
			pManager.AddTextParameter("Path", "Path", "Folder path where the .tech file will be saved. If empty, uses the Grasshopper definition folder.", GH_ParamAccess.item);
			pManager[2].Optional = true;
			pManager.AddTextParameter("Design Type", "DT", "Design type from DesignTypeList component", GH_ParamAccess.item);
			pManager[3].Optional = true;
			pManager.AddGenericParameter("Metal 1", "M1", "MetalInfo object from Metal Info component", GH_ParamAccess.item);
			pManager[4].Optional = true;
			pManager.AddGenericParameter("Metal 2", "M2", "MetalInfo object from Metal Info component", GH_ParamAccess.item);
			pManager[5].Optional = true;
			pManager.AddGenericParameter("Metal 3", "M3", "MetalInfo object from Metal Info component", GH_ParamAccess.item);
			pManager[6].Optional = true;
			// Overwrite sits at index 7, after the metals, so the gem inputs form a contiguous
			// tail from index 8 that can grow.
			pManager.AddBooleanParameter("Overwrite", "Overwrite", "Overwrite files if they already exist", GH_ParamAccess.item, false);
			// First gem input, at index 8. Further gem inputs are added at runtime, and the gem
			// loop in SolveInstance reads all of them.
			pManager.AddGenericParameter("GemInfo 1", "G1", "GemInfo object from Gem Info component", GH_ParamAccess.item);
			pManager[8].Optional = true;
		}

		protected override void RegisterOutputParams(GH_OutputParamManager pManager)
		{
			pManager.AddTextParameter("Summary", "Summary", "Human-readable breakdown summary", GH_ParamAccess.item);
			pManager.AddTextParameter("Exported Path", "Exported", "Path of the exported JSON file, or empty if not exported", GH_ParamAccess.item);
			pManager.AddTextParameter("JSON", "JSON", "JSON content of the breakdown", GH_ParamAccess.item);
			pManager.AddTextParameter("Semantic", "Semantic", "Semantic description of metals and gems for AI/search indexing", GH_ParamAccess.item);
		}

		protected override void SolveInstance(IGH_DataAccess DA)
		{
			// Stops before any output is set when the license check fails.
			if (!ArtisanLicense.Require(this)) return;

			bool enable = false;
			string fileName = string.Empty;

			DA.GetData(0, ref enable);

			// When disabled, clears the summary, path and JSON outputs and skips all computation
			// and file writing.
			if (!enable)
			{
				DA.SetData(0, string.Empty);
				DA.SetData(1, string.Empty);
				DA.SetData(2, string.Empty);
				return;
			}

			DA.GetData(1, ref fileName);

			string folderPath = string.Empty;
			DA.GetData(2, ref folderPath);

			bool overwrite = false;
			DA.GetData(7, ref overwrite);

			string designType = string.Empty;
			DA.GetData(3, ref designType);
			// Upper-cased so that the summary, JSON and semantic text show the design type in one
			// consistent case.
			if (!string.IsNullOrWhiteSpace(designType))
				designType = designType.ToUpperInvariant();

			// ── METALS ───────────────────────────────────────────────────
			var metalList = new List<Dictionary<string, object>>();
			double totalMetalWeight = 0;

			// Metal inputs are fixed at indices 4, 5 and 6; missing or non-dictionary inputs are
			// skipped.
			for (int i = 0; i < 3; i++)
			{
				var metal = ExtractDictionary(DA, 4 + i);
				if (metal == null) continue;

				// Falls back to GOLD_YELLOW_18 when the key is absent or its value is not a
				// string; ParseMetal applies the same fallback to unknown names.
				string alloyRaw = metal.ContainsKey("material")
					? metal["material"] as string ?? "GOLD_YELLOW_18"
					: "GOLD_YELLOW_18";

				double volume = metal.ContainsKey("volume") ? Convert.ToDouble(metal["volume"]) : 0;
				double area = metal.ContainsKey("area") ? Convert.ToDouble(metal["area"]) : 0;
				int pieceCount = metal.ContainsKey("piece_count") ? Convert.ToInt32(metal["piece_count"]) : 0;
				double bboxX = metal.ContainsKey("bbox_x") ? Convert.ToDouble(metal["bbox_x"]) : 0;
				double bboxY = metal.ContainsKey("bbox_y") ? Convert.ToDouble(metal["bbox_y"]) : 0;
				double bboxZ = metal.ContainsKey("bbox_z") ? Convert.ToDouble(metal["bbox_z"]) : 0;

				// A metal without positive volume is dropped entirely, adding no weight and no
				// entry. Labels still follow the input slot, so if slot 2 is skipped the third
				// metal reads "Metal 03".
				if (volume <= 0) continue;

				var alloy = ParseMetal(alloyRaw);
				var weight = WeightTools.GetMetalGetWeight(alloy, volume);
				totalMetalWeight += weight;

				string label = $"Metal {i + 1:D2}";

				metalList.Add(new Dictionary<string, object>
				{
					{ "label", label },
					{ "alloy", alloy.ToString() },
					{ "volume", Math.Round(volume, 4) },
					{ "area", Math.Round(area, 4) },
					{ "weight", Math.Round(weight, 4) },
					{ "density", WeightTools.GetDensity(alloy) },
					{ "piece_count", pieceCount },
					{ "bbox_x", Math.Round(bboxX, 4) },
					{ "bbox_y", Math.Round(bboxY, 4) },
					{ "bbox_z", Math.Round(bboxZ, 4) },
				});
			}

			// ── GEMS ─────────────────────────────────────────────────────
			var allGems = new List<Dictionary<string, object>>();
			int totalGemCount = 0;
			double totalCarats = 0;

			// Reads every gem input from index 8 up to the current input count, so inputs added
			// through the variable-parameter UI are included automatically.
			for (int i = 8; i < Params.Input.Count; i++)
			{
				var gem = ExtractDictionary(DA, i);
				if (gem == null) continue;

				// A dictionary holding a gems list adds each stone to the detailed list and to the
				// count. It adds carats only for stones that have a carat key.
				if (gem.ContainsKey("gems") && gem["gems"] is List<Dictionary<string, object>> gemsList)
				{
					foreach (var g in gemsList)
					{
						allGems.Add(g);
						totalGemCount++;
						if (g.ContainsKey("carat"))
							totalCarats += Convert.ToDouble(g["carat"]);
					}
				}
				else if (gem.ContainsKey("total"))
				{
					// Without a gems list, a total key only raises the gem count. Those stones add
					// no carats and appear in neither the certified nor the melee list.
					totalGemCount += Convert.ToInt32(gem["total"]);
				}
			}

			// Stones at or above 0.3 ct, and any stone lacking a carat key, count as certified;
			// melee needs an explicit carat below 0.3. For example, 0.30 ct is certified and 0.29
			// ct is melee.
			var certifiedGems = allGems.Where(g => !g.ContainsKey("carat") || Convert.ToDouble(g["carat"]) >= 0.3).ToList();
			var meleeGems = allGems.Where(g => g.ContainsKey("carat") && Convert.ToDouble(g["carat"]) < 0.3).ToList();

			// ── SUMMARY ──────────────────────────────────────────────────
			var sb = new StringBuilder();
			sb.AppendLine("=== BREAKDOWN SUMMARY ===");
			sb.AppendLine();
			if (!string.IsNullOrWhiteSpace(designType))
				sb.AppendLine($"Design Type: {designType}");
			sb.AppendLine();

			sb.AppendLine("METALS");
			if (metalList.Count == 0) sb.AppendLine("  No metal info provided.");
			foreach (var met in metalList)
			{
				sb.AppendLine($"  {met["label"]} ({met["alloy"]})");
				sb.AppendLine($"    Volume:  {met["volume"]:F3} mm³");
				sb.AppendLine($"    Area:    {met["area"]:F3} mm²");
				sb.AppendLine($"    Weight:  {met["weight"]:F3} g");
				// The bounding-box line is printed only when at least one dimension is positive,
				// so metals without bbox data omit it.
				if (Convert.ToDouble(met["bbox_x"]) > 0 || Convert.ToDouble(met["bbox_y"]) > 0 || Convert.ToDouble(met["bbox_z"]) > 0)
					sb.AppendLine($"    BBox:    {met["bbox_x"]:F3} x {met["bbox_y"]:F3} x {met["bbox_z"]:F3} mm");
			}
			sb.AppendLine($"  Total metal weight: {totalMetalWeight:F3} g");
			sb.AppendLine();

			sb.AppendLine("GEMS — CERTIFIED (≥ 0.3 ct)");
			if (certifiedGems.Count == 0) sb.AppendLine("  None.");
			foreach (var g in certifiedGems)
			{
				string shape = g.ContainsKey("shape") ? g["shape"]?.ToString() : "?";
				string compound = g.ContainsKey("compound") ? g["compound"]?.ToString() : "?";
				double carat = g.ContainsKey("carat") ? Convert.ToDouble(g["carat"]) : 0;
				double sizeX = g.ContainsKey("sizeX") ? Convert.ToDouble(g["sizeX"]) : 0;
				sb.AppendLine($"  {shape} {sizeX:F2}mm — {carat:F4} ct  [{compound}]");
			}
			sb.AppendLine();

			sb.AppendLine("GEMS — MELEE (< 0.3 ct)");
			if (meleeGems.Count == 0) sb.AppendLine("  None.");
			foreach (var g in meleeGems)
			{
				string shape = g.ContainsKey("shape") ? g["shape"]?.ToString() : "?";
				string compound = g.ContainsKey("compound") ? g["compound"]?.ToString() : "?";
				double carat = g.ContainsKey("carat") ? Convert.ToDouble(g["carat"]) : 0;
				double sizeX = g.ContainsKey("sizeX") ? Convert.ToDouble(g["sizeX"]) : 0;
				sb.AppendLine($"  {shape} {sizeX:F2}mm — {carat:F4} ct  [{compound}]");
			}
			// The total includes count-only gem inputs, so Total gems can exceed the number of
			// stones listed above.
			sb.AppendLine($"  Total gems: {totalGemCount}  |  Total carats: {totalCarats:F4} ct");

			// ── JSON EXPORT ──────────────────────────────────────────────
			string exportedPath = string.Empty;
			string rawJson = string.Empty;

			try
			{
				var flatMetals = metalList.Select(met => new Dictionary<string, object>
				{
					{ "label", met["label"] },
					{ "alloy", met["alloy"] },
					{ "volume", met["volume"] },
					{ "area", met["area"] },
					{ "weight", met["weight"] },
					{ "density", met["density"] },
					{ "piece_count", met["piece_count"] },
					{ "bbox_x", met["bbox_x"] },
					{ "bbox_y", met["bbox_y"] },
					{ "bbox_z", met["bbox_z"] },
				}).ToList();

				// The timestamp uses local time. Totals are written unrounded, while per-metal
				// values were already rounded to four decimals.
				var jsonOutput = new Dictionary<string, object>
				{
					{ "timestamp", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") },
					{ "design_type", designType },
					{ "totalMetalWeightG", totalMetalWeight },
					{ "totalCarats", totalCarats },
					{ "totalGemCount", totalGemCount },
					{ "metals", flatMetals },
					{ "gems_certified", certifiedGems },
					{ "gems_melee", meleeGems }
				};

				rawJson = JsonConvert.SerializeObject(jsonOutput, Newtonsoft.Json.Formatting.Indented);

				string baseFolder;
				// Save folder precedence: the Path input if that folder exists, else the folder of
				// the saved Grasshopper document, else the user's Desktop for an unsaved document.
				// A nonexistent Path is ignored without a warning.
				if (!string.IsNullOrWhiteSpace(folderPath) && Directory.Exists(folderPath))
				{
					baseFolder = folderPath;
				}
				else
				{
					string docPath = OnPingDocument()?.FilePath;
					if (!string.IsNullOrEmpty(docPath))
						baseFolder = Path.GetDirectoryName(docPath);
					else
						baseFolder = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
				}

				// Files always go into a variants subfolder, which is created on demand.
				string techFolder = Path.Combine(baseFolder, "variants");
				if (!Directory.Exists(techFolder)) Directory.CreateDirectory(techFolder);

				// Without an SKU the file is named breakdown.tech, so repeated unnamed exports
				// share one file and Overwrite decides whether it is replaced.
				string nameBase = !string.IsNullOrWhiteSpace(fileName) ? fileName : "breakdown";
				string filePath = Path.Combine(techFolder, nameBase + ".tech");

				// With Overwrite off, an existing file is left untouched and Exported Path stays
				// empty, although the JSON output is still filled.
				if (File.Exists(filePath) && !overwrite)
				{
					AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
						$"File already exists: {filePath}. Skipped.");
				}
				else
				{
					File.WriteAllText(filePath, rawJson);
					exportedPath = filePath;
					AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Exported to: " + filePath);
				}
			}
			catch (Exception ex)
			{
				// Any failure in serialization, folder creation or writing becomes a warning. The
				// outputs below are still set, with Exported Path empty and JSON holding whatever
				// was serialized before the failure.
				AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "JSON export failed: " + ex.Message);
			}

			// Summary, path and JSON are assigned before the semantic text is built; the semantic
			// text goes to output 3 at the end.
			DA.SetData(0, sb.ToString());
			DA.SetData(1, exportedPath);
			DA.SetData(2, rawJson);

			// ── SEMANTIC ─────────────────────────────────────────────────
			var sem = new StringBuilder();

			if (!string.IsNullOrWhiteSpace(designType))
				sem.Append($"Design type: {designType}. ");

			if (metalList.Count > 0)
			{
				var metalDescs = metalList.Select(met =>
				{
					// The stored alloy string is parsed back into Metal to look up its friendly
					// name.
					string nice = Semantics.GetMetalNice(ParseMetal(met["alloy"].ToString()));
					return $"{nice} ({met["weight"]:F3}g)";
				});
				sem.Append("From the technical breakdown, the piece contains: ");
				sem.Append($"Metals: {string.Join(", ", metalDescs)}");
				sem.Append($". Total metal weight {totalMetalWeight:F3}g");
			}

			if (certifiedGems.Count > 0)
			{
				// Identical stones are grouped by value on shape, compound, size and carat,
				// because anonymous-type keys compare field by field. Three 1.50 mm stones of
				// 0.0130 ct give "3x <compound> <shape> 1.50mm 0.0130ct (0.0390ct total)"; a
				// single stone gets no prefix and no total.
				var gemDescs = certifiedGems
					.GroupBy(g => new
					{
						shape = g.ContainsKey("shape") ? g["shape"]?.ToString() : "?",
						compound = g.ContainsKey("compound") ? g["compound"]?.ToString() : "?",
						sizeX = g.ContainsKey("sizeX") ? Convert.ToDouble(g["sizeX"]) : 0,
						carat = g.ContainsKey("carat") ? Convert.ToDouble(g["carat"]) : 0
					})
					.Select(grp =>
					{
						int count = grp.Count();
						double total = grp.Sum(g => g.ContainsKey("carat") ? Convert.ToDouble(g["carat"]) : 0);
						string item = $"{grp.Key.compound} {grp.Key.shape} {grp.Key.sizeX:F2}mm {grp.Key.carat:F4}ct";
						if (count > 1) item = $"{count}x {item} ({total:F4}ct total)";
						return item;
					});
				// The separator is added only when earlier sentences exist, so the text never
				// starts with a period.
				if (sem.Length > 0) sem.Append(". ");
				sem.Append($"Certified gems: {string.Join(", ", gemDescs)}");
			}

			if (meleeGems.Count > 0)
			{
				// Same grouping and wording as the certified list.
				var gemDescs = meleeGems
					.GroupBy(g => new
					{
						shape = g.ContainsKey("shape") ? g["shape"]?.ToString() : "?",
						compound = g.ContainsKey("compound") ? g["compound"]?.ToString() : "?",
						sizeX = g.ContainsKey("sizeX") ? Convert.ToDouble(g["sizeX"]) : 0,
						carat = g.ContainsKey("carat") ? Convert.ToDouble(g["carat"]) : 0
					})
					.Select(grp =>
					{
						int count = grp.Count();
						double total = grp.Sum(g => g.ContainsKey("carat") ? Convert.ToDouble(g["carat"]) : 0);
						string item = $"{grp.Key.compound} {grp.Key.shape} {grp.Key.sizeX:F2}mm {grp.Key.carat:F4}ct";
						if (count > 1) item = $"{count}x {item} ({total:F4}ct total)";
						return item;
					});
				if (sem.Length > 0) sem.Append(". ");
				sem.Append($"Melee gems: {string.Join(", ", gemDescs)}");
			}

			if (totalGemCount > 0)
			{
				if (sem.Length > 0) sem.Append(". ");
				sem.Append($"Total {totalGemCount} gems, {totalCarats:F4}ct");
			}

			// Makes non-empty text end with a period; the check ignores trailing spaces, and empty
			// text stays empty.
			if (sem.Length > 0 && !sem.ToString().Trim().EndsWith("."))
				sem.Append(". ");

			DA.SetData(3, sem.ToString());
		}

		#region Helpers

		/// <summary>
		/// Returns the input's wrapped value only if it is a string-to-object dictionary. An empty
		/// input or any other type yields null, which callers treat as absent.
		/// </summary>
		private Dictionary<string, object> ExtractDictionary(IGH_DataAccess DA, int index)
		{
			var wrapper = new GH_ObjectWrapper();
			if (!DA.GetData(index, ref wrapper)) return null;
			if (wrapper.Value is Dictionary<string, object> dict) return dict;
			return null;
		}

		/// <summary>
		/// Normalises free text to enum form, so " gold yellow 18 " becomes GOLD_YELLOW_18, and
		/// matches ignoring case. Null, empty or unknown names fall back to GOLD_YELLOW_18, so a
		/// misspelt alloy silently takes that alloy's density and weight.
		/// </summary>
		private static Metal ParseMetal(string s)
		{
			string key = s?.Trim().Replace(" ", "_").ToUpperInvariant();
			if (Enum.TryParse<Metal>(key, true, out var result))
				return result;
			return Metal.GOLD_YELLOW_18;
		}

		#endregion

		#region IGH_VariableParameterComponent

		/// <summary>
		/// New inputs are accepted only at or after FixedInputCount, so the fixed eight are never
		/// shifted.
		/// </summary>
		public bool CanInsertParameter(GH_ParameterSide side, int index)
			=> side == GH_ParameterSide.Input && index >= FixedInputCount;

		/// <summary>
		/// Removal is allowed only while more than one gem input exists, so at least one gem slot
		/// always remains.
		/// </summary>
		public bool CanRemoveParameter(GH_ParameterSide side, int index)
			=> side == GH_ParameterSide.Input && index >= FixedInputCount && Params.Input.Count > (FixedInputCount + 1);

		public IGH_Param CreateParameter(GH_ParameterSide side, int index)
		{
			if (side == GH_ParameterSide.Input)
			{
				// Maps an input index to a 1-based gem number; for example, index 9 gives "GemInfo
				// 2" and "G2".
				int gemIndex = index - FixedInputCount + 1;
				var param = new Param_GenericObject
				{
					Name = $"GemInfo {gemIndex}",
					NickName = $"G{gemIndex}",
					Description = "GemInfo object from Gem Info component",
					Access = GH_ParamAccess.item,
					Optional = true
				};
				return param;
			}
			// Outputs are fixed, so no output parameter is created.
			return null;
		}

		public bool DestroyParameter(GH_ParameterSide side, int index) => true;

		/// <summary>
		/// Renumbers every gem input after an insert or removal so names stay sequential. Without
		/// this, inserting in the middle would leave duplicate or gapped names.
		/// </summary>
		public void VariableParameterMaintenance()
		{
			for (int i = FixedInputCount; i < Params.Input.Count; i++)
			{
				int gemIndex = i - FixedInputCount + 1;
				var param = Params.Input[i];
				param.Name = $"GemInfo {gemIndex}";
				param.NickName = $"G{gemIndex}";
				param.Description = "GemInfo object from Gem Info component";
				param.Optional = true;
			}
		}

		#endregion

		public override GH_Exposure Exposure => GH_Exposure.primary;
		protected override Bitmap Icon => Properties.Resources.Export_Tech;
		public override Guid ComponentGuid => new Guid("cbc341b4-ee1a-46e9-b979-5700881ff759");
	}
}
