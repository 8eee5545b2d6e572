/*
 * Packs the rail and channel settings of a Two Rows Shank into a GH_ParamsDictionary. These cover
 * layout mode with its angles, rail mode, cut orientation, channel sizes, margins, fit tolerance
 * and rotation. All fourteen inputs are optional. After the licence check, each input that is both
 * wired and readable is written under its key, and the rest are omitted. The descriptions tie
 * several inputs to one layout or rail mode, yet every wired value is forwarded whatever mode is
 * chosen.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using ArtisanGrasshopper.Objects;

namespace ArtisanGrasshopper.Components.Shanks.TwoRowsShank;

/// <summary>
/// Rail / channel parameters as a dictionary for a Two Rows Shank.
/// </summary>
public class TwoRowsShankRailParametersComponent : GH_Component
  {
    public TwoRowsShankRailParametersComponent()
      : base("Two Rows Shank - Rail Params", "TwoRows - Rail Params",
             "Rail / channel parameters for a Two Rows Shank", "Shanks", "Shanks") {}

    protected override void RegisterInputParams(GH_InputParamManager p)
    {
      // The modes are free text; the strings named in the descriptions are not enforced by this
      // component.
      p.AddTextParameter("Layout Mode", "Layout Mode", "Rail layout: FULL, SIDE_ANGLE or TOP_ANGLE", GH_ParamAccess.item);
      p.AddNumberParameter("Start Angle", "Start Angle", "SIDE_ANGLE only: start angle in degrees", GH_ParamAccess.item);
      p.AddNumberParameter("End Angle", "End Angle", "SIDE_ANGLE only: end angle in degrees", GH_ParamAccess.item);
      p.AddNumberParameter("Top Angle", "Top Angle", "TOP_ANGLE only: aperture centered on the top, in degrees", GH_ParamAccess.item);
      p.AddTextParameter("Rail Mode", "Rail Mode", "SINGLE (one wide channel for both rows) or DOUBLE (one channel per row)", GH_ParamAccess.item);
      p.AddTextParameter("Cut Orientation", "Cut Orientation", "DOUBLE only: ANGLED (channels follow the face angle) or HORIZONTAL (flat channels)", GH_ParamAccess.item);
      p.AddNumberParameter("Width", "Width", "Channel width along the face, in mm", GH_ParamAccess.item);
      p.AddNumberParameter("Offset", "Offset", "Channel carved depth into the band, in mm", GH_ParamAccess.item);
      p.AddNumberParameter("Central Wall", "Central Wall", "DOUBLE only: width of the metal wall left between the two rows, in mm", GH_ParamAccess.item);
      p.AddNumberParameter("Outer Border", "Outer Border", "SINGLE only: outer metal rim per side, in mm", GH_ParamAccess.item);
      p.AddNumberParameter("Row Spacing", "Row Spacing", "SINGLE only: gap between the two gem rows (edge to edge), in mm", GH_ParamAccess.item);
      p.AddNumberParameter("End Margin", "End Margin", "Gap between each channel end and the nearest gem (edge to edge), in mm", GH_ParamAccess.item);
      p.AddNumberParameter("Fit Tolerance", "Fit Tolerance", "Spine rebuild fit tolerance, in mm", GH_ParamAccess.item);
      p.AddNumberParameter("Rotation", "Rotation", "Rotates the gem direction around the rail tangent, in degrees", GH_ParamAccess.item);
      // Inputs 0 to 13 become optional; the bound has to match the fourteen registrations above.
      for (int i = 0; i <= 13; i++) p[i].Optional = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager p)
    {
      p.AddGenericParameter("Rail Params", "Rail Params", "Dictionary of rail parameters", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      if (!ArtisanLicense.Require(this)) return;
      var dict = new Dictionary<string, object>();
      // The text inputs start as null, and an unwired text port adds no key at all.
      string layoutMode = null, railMode = null, cutOrientation = null;
      double startAngle = 0, endAngle = 0, topAngle = 0;
      double railWidth = 0, railOffset = 0, centralWall = 0, outerBorder = 0, rowSpacing = 0;
      double endMargin = 0, fitTolerance = 0, rotation = 0;

      // Each line pairs an input index with a key; if the index drifts from the registration
      // order, values land under the wrong key.
      if (DA.GetData(0, ref layoutMode) && Params.Input[0].SourceCount > 0) dict["layoutMode"] = layoutMode;
      if (DA.GetData(1, ref startAngle) && Params.Input[1].SourceCount > 0) dict["startAngle"] = startAngle;
      if (DA.GetData(2, ref endAngle) && Params.Input[2].SourceCount > 0) dict["endAngle"] = endAngle;
      if (DA.GetData(3, ref topAngle) && Params.Input[3].SourceCount > 0) dict["topAngle"] = topAngle;
      if (DA.GetData(4, ref railMode) && Params.Input[4].SourceCount > 0) dict["railMode"] = railMode;
      if (DA.GetData(5, ref cutOrientation) && Params.Input[5].SourceCount > 0) dict["cutOrientation"] = cutOrientation;
      // Width and Offset are published as railWidth and railOffset rather than under their port
      // names.
      if (DA.GetData(6, ref railWidth) && Params.Input[6].SourceCount > 0) dict["railWidth"] = railWidth;
      if (DA.GetData(7, ref railOffset) && Params.Input[7].SourceCount > 0) dict["railOffset"] = railOffset;
      if (DA.GetData(8, ref centralWall) && Params.Input[8].SourceCount > 0) dict["centralWall"] = centralWall;
      if (DA.GetData(9, ref outerBorder) && Params.Input[9].SourceCount > 0) dict["outerBorder"] = outerBorder;
      if (DA.GetData(10, ref rowSpacing) && Params.Input[10].SourceCount > 0) dict["rowSpacing"] = rowSpacing;
      if (DA.GetData(11, ref endMargin) && Params.Input[11].SourceCount > 0) dict["endMargin"] = endMargin;
      if (DA.GetData(12, ref fitTolerance) && Params.Input[12].SourceCount > 0) dict["fitTolerance"] = fitTolerance;
      // Rotation is passed on in degrees as entered, with no conversion to radians here.
      if (DA.GetData(13, ref rotation) && Params.Input[13].SourceCount > 0) dict["rotation"] = rotation;

      // An empty dictionary is still output when nothing is wired.
      DA.SetData(0, new GH_ParamsDictionary(dict));
    }

    public override bool Read(GH_IO.Serialization.GH_IReader reader) =>
      Readers.Primary.ReaderIO.Read(this, reader, base.Read);

    public override GH_Exposure Exposure => GH_Exposure.obscure;
    protected override System.Drawing.Bitmap Icon => Properties.Resources.RING_TWOROWS;
    /// <summary>
    /// Saved definitions locate this component by this GUID, so it must stay constant.
    /// </summary>
    public override Guid ComponentGuid => new("21D41163-CB35-497D-8246-FCBF2015E265");
  }
