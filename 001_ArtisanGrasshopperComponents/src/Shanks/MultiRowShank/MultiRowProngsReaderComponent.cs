/*
 * Reads the prong bead settings of a pave (multi-row) shank from its record, giving the shared
 * MultiRowSectionReaderComponent base a field table and the name of the matching params component.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ShapesKernel.Models;
using System;

namespace ArtisanGrasshopper.Components.Shanks.MultiRowShank;

public class MultiRowProngsReaderComponent : MultiRowSectionReaderComponent
{
	public MultiRowProngsReaderComponent()
		: base(
			"Pave Shank Prongs Reader",
			"PaveShankProngs",
			"Reads the prong (bead) parameters of a Pave Shank from its Pave dictionary.")
	{
	}

	/// <summary>
	/// Returns the static table, shared by every instance.
	/// </summary>
	internal override MultiRowField[] Fields => FieldList;

	/// <summary>
	/// Names the params component whose inputs these fields line up with.
	/// </summary>
	protected override string ConnectorTarget => "Pave Shank - Prongs Params";

	public override Guid ComponentGuid => new("802A1C8D-AC49-43BA-8902-12AE5C1FB4C4");

	/// <summary>
	/// Eight fields: setting mode is text and the rest are numbers in mm. Several short names
	/// differ from their keys: setting_mode pairs with typeProng, height with prongHeight,
	/// extension_for_mfg with extensionForManufacturing, and move_in_z with prongMoveInZ, shown as
	/// Over Girdle.
	/// </summary>
	private static readonly MultiRowField[] FieldList =
	{
		MultiRowField.Text   ("multi_row_prongs_setting_mode",         "Setting Mode",             "Setting Mode", "NONE or SHARED.",                                            "typeProng"),
		MultiRowField.Number("multi_row_prongs_diameter",             "Diameter",                   "Diameter",    "Diameter of every bead, in mm.",                              "diameter"),
		MultiRowField.Number("multi_row_prongs_edge_offset",         "Edge Offset",                "Edge Offset", "Outward push of the band-edge beads, in mm.",                "edgeOffset"),
		MultiRowField.Number("multi_row_prongs_end_offset",           "End Offset",                 "End Offset",  "Row-end bead offset (- inward / + outward), in mm.",          "endOffset"),
		MultiRowField.Number("multi_row_prongs_height",              "Height",                    "Height",      "Length of the prong bead, in mm.",                            "prongHeight"),
		MultiRowField.Number("multi_row_prongs_gem_inside",          "Gem Inside",                "Gem Inside",  "Bead lateral bite into the gem, in mm.",                       "gemInside"),
		MultiRowField.Number("multi_row_prongs_move_in_z",          "Over Girdle",                "Over Girdle", "How far the top of the prong bead sits above the gem girdle, in mm.", "prongMoveInZ"),
		MultiRowField.Number("multi_row_prongs_extension_for_mfg", "Extension For Manufacturing", "Extension Mfg.", "Prong extension in MANUFACTURING mode, in mm.",               "extensionForManufacturing"),
	};
}
