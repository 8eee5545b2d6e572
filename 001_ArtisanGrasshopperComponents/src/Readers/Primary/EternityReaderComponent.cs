/*
 * Reads an eternity record from JSON text and outputs the record as a parameter dictionary, its
 * metal, its ring diameter and the record prefix (Part ID). The Part ID is set before any parsing,
 * so it is available even with no JSON wired. When parsing fails, an empty record is used instead,
 * and the Defaults input is still merged in. Sections lists the five sub-reader connectors (gems,
 * prongs, bezels, upper shank and lower shank) as SectionConnector entries.
 */
using System;
using System.Drawing;
using ArtisanGrasshopper.Components.Util;
using ArtisanGrasshopper.Objects;
using GH_IO.Serialization;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json.Linq;

namespace ArtisanGrasshopper.Components.Readers.Primary
{
	using Shanks = ArtisanGrasshopper.Components.Shanks;
	/// <summary>
	/// Eternity JSON reader: outputs the eternity record as a dictionary, the metal, the diameter
	/// and the Part ID.
	/// </summary>
	public class EternityReaderComponent : GH_Component
	{
		/// <summary>
		/// Output indices follow the order RegisterOutputParams adds the outputs, so reordering
		/// either one means updating the other.
		/// </summary>
		private const int OutJson = 0;
		private const int OutMaterial = 1;
		private const int OutDiameter = 2;
		private const int OutPartId = 3;
		public override bool IsPreviewCapable => false;

		public EternityReaderComponent() : base("Eternity Reader", "EternityReader", "Reads an eternity JSON and outputs the eternity record (JSON), the material, the diameter and the Part ID, for the Eternity component.", "Readers", "Global")
		{
		}

		protected override void RegisterInputParams(GH_InputParamManager pManager)
		{
			pManager.AddTextParameter("JSON", "JSON", "Eternity JSON: a flat record with metal, diameter and gems_ / prongs_ / bezels_ / shank_... fields (a legacy 'eternity' wrapper is also accepted).", GH_ParamAccess.item);
			pManager[0].Optional = true;
			pManager.AddTextParameter("ID", "ID", "Instance id when the record holds several of this section (gemset.center, gemset.side): the reader then takes <section>.<id> and its Scheme keys move under it. Empty for the single, default instance.", GH_ParamAccess.item);
			pManager[1].Optional = true;
			pManager.AddTextParameter("Defaults", "Defaults", "Capsule defaults for this section as flat JSON, e.g. {\"basket_prong_height\": 5.25}: the values used when the record does not set them. Wire a panel to keep them visible on the canvas. The record always wins.", GH_ParamAccess.item);
			pManager[2].Optional = true;
		}

		protected override void RegisterOutputParams(GH_OutputParamManager pManager)
		{
			pManager.AddGenericParameter("JSON", "JSON", "The eternity record of the design, whole (metal, diameter, gems_, prongs_, bezels_, shank_... keys): wire into the JSON input of the Eternity component. A Panel shows it as JSON.", GH_ParamAccess.item);
			pManager.AddTextParameter("Material", "Material", "Eternity metal material: wire into the Material input of the component.", GH_ParamAccess.item);
			pManager.AddNumberParameter("Diameter", "Diameter", "Ring diameter.", GH_ParamAccess.item);
			pManager.AddTextParameter("Part ID", "Part ID", "This reader's record prefix (<section> or <section>.<id>), to wire into the Part ID input of the component that builds it (or of a Part component).", GH_ParamAccess.item);
		}

		protected override void SolveInstance(IGH_DataAccess DA)
		{
			// Stops before any output is set when the license check fails.
			if (!ArtisanLicense.Require(this)) return;
			if (!ReaderJson.TryReadId(this, DA, 1, out string id)) return;
			DA.SetData(OutPartId, ReaderJson.Path("eternity", id));

			object jInput = null;
			DA.GetData(0, ref jInput);
			// A failed parse becomes an empty object rather than an early return, so the
			// dictionary, material and diameter outputs still get values.
			JToken record = ReaderJson.TryParse(this, jInput, out JObject rec)
				? ReaderJson.Section(rec, "eternity", id)
				: new JObject();

			string defaults = null;
			DA.GetData(2, ref defaults);
			JObject eternity = ReaderJson.WithDefaults(this, record, defaults, "eternity");

			DA.SetData(OutJson, new GH_ParamsDictionary(RecordInput.ToDictionary(eternity, null)));
			// A missing metal key falls back to "GOLD_WHITE_18", and a missing diameter to 16.92.
			DA.SetData(OutMaterial, eternity["metal"] != null ? eternity.Value<string>("metal") : "GOLD_WHITE_18");
			DA.SetData(OutDiameter, eternity["diameter"] != null ? eternity.Value<double>("diameter") : 16.92);
		}

		/// <summary>
		/// Expression-bodied, so each read builds a new array of connectors.
		/// </summary>
		internal static SectionConnector[] Sections => new SectionConnector[]
		{
			new SectionConnector("Gems", "Gems connector: wire into the Gems input of the Eternity.",
				Shanks.Eternity.EternityGemsReaderComponent.BuildConnector),
			new SectionConnector("Prongs", "Prongs connector: wire into the Prongs input of the Eternity.",
				Shanks.Eternity.EternityProngsReaderComponent.BuildConnector),
			new SectionConnector("Bezels", "Bezels connector: wire into the Bezels input of the Eternity.",
				Shanks.Eternity.EternityBezelsReaderComponent.BuildConnector),
			new SectionConnector("Shank Upper", "Shank Upper connector: wire into the Shank Upper input of the Eternity.",
				Shanks.Eternity.EternityShankUpperReaderComponent.BuildConnector),
			new SectionConnector("Shank Lower", "Shank Lower connector: wire into the Shank Lower input of the Eternity.",
				Shanks.Eternity.EternityShankLowerReaderComponent.BuildConnector),
		};

		public override bool Read(GH_IO.Serialization.GH_IReader reader)
			=> ReaderIO.Read(this, reader, base.Read);

		public override GH_Exposure Exposure => GH_Exposure.primary;

		protected override Bitmap Icon => Properties.Resources.GLOBAL_ETERNITY;

		/// <summary>
		/// Grasshopper identifies this component type in saved documents by this GUID, so changing
		/// it breaks existing files.
		/// </summary>
		public override Guid ComponentGuid => new Guid("089db1de-1e7c-4613-a2e9-94b334af980d");
	}
}
