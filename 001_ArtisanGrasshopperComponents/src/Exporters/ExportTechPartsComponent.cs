/*
 * Produces a JSON technical chart from Part objects rather than from separate metal and gem
 * inputs, returning the text without writing a file. SolveInstance takes the Parts as one list,
 * merges entries that share a path, drops empty results, and passes them with the design type to
 * TechChart.Build.
 */
using Grasshopper.Kernel;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace ArtisanGrasshopper.Components.Exporters
{
	public class ExportTechPartsComponent : GH_Component
	{
		public ExportTechPartsComponent()
			: base("Technical Chart Parts", "Tech Parts",
				"Technical chart from Parts: metal volume and weight per part, gem count and carats per part, every entry tagged with its part; outputs JSON only (no disk write).",
				"Artisan", "Exporters")
		{
		}

		protected override void RegisterInputParams(GH_InputParamManager pManager)
		{
			pManager.AddTextParameter("Design Type", "DT", "Design type from DesignTypeList component", GH_ParamAccess.item);
			pManager[0].Optional = true;
			pManager.AddParameter(new Param_Part(), "Parts", "Parts", "Parts of the jewel (from Part components). Parts with the same path are joined.", GH_ParamAccess.list);
			// Flattening gathers parts from every branch into one list, so a single solve sees
			// them all.
			pManager[1].DataMapping = GH_DataMapping.Flatten;
		}

		protected override void RegisterOutputParams(GH_OutputParamManager pManager)
		{
			pManager.AddTextParameter("JSON", "JSON", "JSON content of the breakdown", GH_ParamAccess.item);
		}

		protected override void SolveInstance(IGH_DataAccess DA)
		{
			if (!ArtisanLicense.Require(this)) return;

			try
			{
				string designType = string.Empty;
				DA.GetData(0, ref designType);

				var parts = new List<GH_Part>();
				// Null wrappers, and wrappers with no value, are filtered out below before
				// merging.
				DA.GetDataList(1, parts);

				// Merge parts that share a path before charting.
				var unique = Part.MergeByPath(parts.Where(g => g?.Value != null).Select(g => g.Value))
				                 .Where(p => !p.IsEmpty)
				                 .ToList();

				TechChart.Result result = TechChart.Build(unique, designType);

				// Shows the merged part count on the component, e.g. "1 part" or "3 parts".
				Message = $"{unique.Count} part{(unique.Count == 1 ? string.Empty : "s")}";
				DA.SetData(0, result.Json);
			}
			catch (Exception ex)
			{
				AddRuntimeMessage(GH_RuntimeMessageLevel.Error, ex.Message);
				// On failure the JSON output carries the error message and stack trace instead, so
				// downstream consumers receive text beginning "ERROR:" rather than JSON.
				DA.SetData(0, $"ERROR: {ex.Message}\n{ex.StackTrace}");
			}
		}

		public override GH_Exposure Exposure => GH_Exposure.hidden;
		protected override Bitmap Icon => Properties.Resources.ExportTech64;
		public override Guid ComponentGuid => new Guid("5F7C2E9B-8A1D-4B63-A4E7-3C9D1B6F2A58");
	}
}
