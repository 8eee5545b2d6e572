/*
 * Reads the drill-cutter settings of a pave (multi-row) shank out of its record. The shared
 * MultiRowSectionReaderComponent base receives the list of fields to read and the name of the
 * params component whose inputs these fields match. Each field pairs a record key under
 * multi_row_cutters_ with a short camel-case name, for example multi_row_cutters_height_top with
 * heightTop.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ShapesKernel.Models;
using System;

namespace ArtisanGrasshopper.Components.Shanks.MultiRowShank;

public class MultiRowCuttersReaderComponent : MultiRowSectionReaderComponent
{
	public MultiRowCuttersReaderComponent()
		: base(
			"Pave Shank Cutters Reader",
			"PaveShankCutters",
			"Reads the gem drill-cutter parameters of a Pave Shank from its Pave dictionary.")
	{
	}

	/// <summary>
	/// Returns the static table, so every instance shares the same array.
	/// </summary>
	internal override MultiRowField[] Fields => FieldList;

	/// <summary>
	/// Names the params component whose inputs correspond to these fields.
	/// </summary>
	protected override string ConnectorTarget => "Pave Shank - Cutters Params";

	public override Guid ComponentGuid => new("725FAB48-3B03-407E-8616-47433EA76790");

	/// <summary>
	/// One boolean, nine numbers and one integer; drillType is the only integer, and the 0 to 3
	/// range in its description is not checked here.
	/// </summary>
	private static readonly MultiRowField[] FieldList =
	{
		MultiRowField.Boolean("multi_row_cutters_enable",        "Enable",          "Enable",           "Generate the gem drill cutters.",                     "enable"),
		MultiRowField.Number("multi_row_cutters_height_top",    "Height Top",         "Height Top",       "Cutter top height.",                                  "heightTop"),
		MultiRowField.Number("multi_row_cutters_size_top",      "Size Top",           "Size Top",         "Cutter top size.",                                    "sizeTop"),
		MultiRowField.Number("multi_row_cutters_height_crown", "Height Crown",       "Height Crown",     "Cutter crown height.",                                "heightCrown"),
		MultiRowField.Number("multi_row_cutters_gem_inside",    "Gem Inside",          "Gem Inside",       "How much the cutter bites into the gem.",             "gemInside"),
		MultiRowField.Number("multi_row_cutters_height_girdle", "Height Girdle",      "Height Girdle",    "Cutter girdle height.",                               "heightGirdle"),
		MultiRowField.Number("multi_row_cutters_size_drill",    "Size Drill",         "Size Drill",       "Cutter drill size.",                                  "sizeDrill"),
		MultiRowField.Number("multi_row_cutters_height_pavilion","Height Pavilion",    "Height Pavilion",  "Cutter pavilion height.",                             "heightPavilion"),
		MultiRowField.Number("multi_row_cutters_size_bottom",   "Size Bottom",        "Size Bottom",      "Cutter bottom size.",                                 "sizeBottom"),
		MultiRowField.Number("multi_row_cutters_height_drill",  "Height Drill",       "Height Drill",     "Cutter drill height.",                                "heightDrill"),
		MultiRowField.Integer("multi_row_cutters_drill_type",   "Drill Type",         "Drill Type",       "Drill shape index (0-3).",                            "drillType"),
	};
}
