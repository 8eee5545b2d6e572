/*
 * Reads a gemset record from JSON text and splits it into the style, the material and nine
 * parameter groups selected by key prefix. It also outputs the Scheme, built once from
 * GemsetSchemes and adjusted for the instance id, and the Part ID. Those two are set before the
 * JSON is parsed, so they appear even when the JSON is missing or fails to parse. After a failed
 * parse, the method returns and the remaining outputs are left unset.
 */
using System;
using System.Drawing;
using ArtisanGrasshopper.Components.Util;
using ArtisanGrasshopper.Objects;
using Grasshopper.Kernel;

namespace ArtisanGrasshopper.Components.Readers.Primary
{
	/// <summary>
	/// Gemset JSON reader. Outputs style, material and grouped dictionaries (bezel, halo,
	/// trellis, tulip, basket, cluster, peghead, martini, hidden halo), plus the Scheme and the Part ID.
	/// </summary>
	public class GemsetReaderComponent : GH_Component
	{
		/// <summary>
		/// Static, so the scheme text is built once and shared by every instance. SchemeForId then
		/// adapts it per solve.
		/// </summary>
		private static readonly string Scheme = GemsetSchemes.Full();
		public override bool IsPreviewCapable => false;

		public GemsetReaderComponent() : base("Gemset Reader", "GemsetReader", "Reads a gemset JSON (style, material, bezel, halo...) and outputs style, material, and grouped dictionaries for bezel, halo, trellis, tulip, and basket.", "Readers", "Global")
		{
		}

		protected override void RegisterInputParams(GH_InputParamManager pManager)
		{
			pManager.AddTextParameter("JSON", "JSON", "Gemset JSON: a flat record with style, material... (a legacy 'gemset' wrapper is also accepted).", GH_ParamAccess.item);
			pManager[0].Optional = true;
			pManager.AddTextParameter("ID", "ID", "Instance id when the record holds several of this section (gemset.center, gemset.side): the reader then takes <section>.<id> and its Scheme keys move under it. Empty for the single, default instance.", GH_ParamAccess.item);
			pManager[1].Optional = true;
		}

		protected override void RegisterOutputParams(GH_OutputParamManager pManager)
		{
			pManager.AddTextParameter("Style", "Style", "Gemset style.", GH_ParamAccess.item);
			pManager.AddTextParameter("Material", "Material", "Gemset material.", GH_ParamAccess.item);
			pManager.AddGenericParameter("Bezel", "Bezel", "Bezel parameters as dictionary.", GH_ParamAccess.item);
			pManager.AddGenericParameter("Halo", "Halo", "Halo parameters as dictionary.", GH_ParamAccess.item);
			pManager.AddGenericParameter("Trellis", "Trellis", "Trellis parameters as dictionary.", GH_ParamAccess.item);
			pManager.AddGenericParameter("Tulip", "Tulip", "Tulip parameters as dictionary.", GH_ParamAccess.item);
			pManager.AddGenericParameter("Basket", "Basket", "Basket parameters as dictionary.", GH_ParamAccess.item);
			pManager.AddGenericParameter("Cluster", "Cluster", "Cluster parameters as dictionary.", GH_ParamAccess.item);
			pManager.AddGenericParameter("Peghead", "Peghead", "Peghead parameters as dictionary.", GH_ParamAccess.item);
			pManager.AddGenericParameter("Martini", "Martini", "Martini parameters as dictionary.", GH_ParamAccess.item);
			// Output index 10. SolveInstance writes the outputs by literal index, so new outputs
			// go at the end: Hidden Halo was added after Part ID and sits at 12.
			pManager.AddTextParameter("Scheme", "Scheme", "JSON describing every field this reader understands and its type.", GH_ParamAccess.item);
			pManager.AddTextParameter("Part ID", "Part ID", "This reader's record prefix (<section> or <section>.<id>), to wire into the Part ID input of the component that builds it (or of a Part component).", GH_ParamAccess.item);
			pManager.AddGenericParameter("Hidden Halo", "HiddenHalo", "Hidden halo parameters as dictionary.", GH_ParamAccess.item);
		}

		protected override void SolveInstance(IGH_DataAccess DA)
		{
			if (!ArtisanLicense.Require(this)) return;
			if (!ReaderJson.TryReadId(this, DA, 1, out string id)) return;
			// The Scheme and Part ID are written before the parse so they are visible even without
			// a record.
			DA.SetData(10, ReaderJson.SchemeForId(Scheme, "gemset", id));
			DA.SetData(11, ReaderJson.Path("gemset", id));
			object jInput = null;
			DA.GetData(0, ref jInput);
			// A parse failure stops here, leaving Style, Material and every group output empty for
			// this solve.
			if (!ReaderJson.TryParse(this, jInput, out var rec)) return;
			var gemset = ReaderJson.Section(rec, "gemset", id);

			DA.SetData(0, gemset.Value<string>("style") ?? string.Empty);
			// An empty style stays empty, while a missing material falls back to "GOLD_WHITE_18".
			DA.SetData(1, gemset.Value<string>("material") ?? "GOLD_WHITE_18");
			// Each group passes the gemset section through ExtractByPrefix with its own prefix,
			// wrapped so that any object type can travel down a generic wire.
			DA.SetData(2, new Grasshopper.Kernel.Types.GH_ObjectWrapper(ReaderJson.ExtractByPrefix(gemset, "bezel_")));
			DA.SetData(3, new Grasshopper.Kernel.Types.GH_ObjectWrapper(ReaderJson.ExtractByPrefix(gemset, "halo_")));
			DA.SetData(4, new Grasshopper.Kernel.Types.GH_ObjectWrapper(ReaderJson.ExtractByPrefix(gemset, "trellis_")));
			DA.SetData(5, new Grasshopper.Kernel.Types.GH_ObjectWrapper(ReaderJson.ExtractByPrefix(gemset, "tulip_")));
			DA.SetData(6, new Grasshopper.Kernel.Types.GH_ObjectWrapper(ReaderJson.ExtractByPrefix(gemset, "basket_")));
			DA.SetData(7, new Grasshopper.Kernel.Types.GH_ObjectWrapper(ReaderJson.ExtractByPrefix(gemset, "cluster_")));
			DA.SetData(8, new Grasshopper.Kernel.Types.GH_ObjectWrapper(ReaderJson.ExtractByPrefix(gemset, "peghead_")));
			DA.SetData(9, new Grasshopper.Kernel.Types.GH_ObjectWrapper(ReaderJson.ExtractByPrefix(gemset, "martini_")));
			// Hidden halo output is output 12 (after Part ID at 11)
			if (Params.Output.Count > 12) DA.SetData(12, new Grasshopper.Kernel.Types.GH_ObjectWrapper(ReaderJson.ExtractByPrefix(gemset, "hidden_halo_")));
		}

		public override bool Read(GH_IO.Serialization.GH_IReader reader)
			=> ReaderIO.Read(this, reader, base.Read);

		public override GH_Exposure Exposure => GH_Exposure.primary;

		protected override Bitmap Icon => Properties.Resources.GEMSET_JSON;

		/// <summary>
		/// Grasshopper identifies this component type in saved documents by this GUID, so it must
		/// stay fixed.
		/// </summary>
		public override Guid ComponentGuid => new Guid("e1a2b3c4-d5e6-4f7a-8b9c-0d1e2f3a4b5c");
	}
}
