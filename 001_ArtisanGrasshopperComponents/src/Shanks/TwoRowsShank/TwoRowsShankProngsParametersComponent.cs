/*
 * Gathers the prong settings of a Two Rows Shank from ten optional inputs into a
 * GH_ParamsDictionary. Each wired input that yields data is copied under a key. In several cases
 * that key differs from the port name: Setting Mode becomes typeProng, Over Girdle becomes
 * prongMoveInZ, and Automatic Diameter becomes automaticProngDiameter. Unwired inputs are left
 * out. The licence check runs first and ends the solve without output if it fails.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using ArtisanGrasshopper.Objects;

namespace ArtisanGrasshopper.Components.Shanks.TwoRowsShank;

/// <summary>
/// Prong parameters as a dictionary for a Two Rows Shank.
/// </summary>
public class TwoRowsShankProngsParametersComponent : GH_Component
  {
    public TwoRowsShankProngsParametersComponent()
      : base("Two Rows Shank - Prongs Params", "TwoRows - Prongs Params",
             "Prong parameters for a Two Rows Shank", "Shanks", "Shanks") {}

    protected override void RegisterInputParams(GH_InputParamManager p)
    {
      p.AddTextParameter("Setting Mode", "Setting Mode", "Prong setting mode: NONE or SHARED", GH_ParamAccess.item);
      p.AddNumberParameter("External Diameter", "External Diameter", "Diameter of the outer prongs, in mm", GH_ParamAccess.item);
      p.AddNumberParameter("Internal Diameter", "Internal Diameter", "SINGLE rail only: diameter of the shared central prongs, in mm", GH_ParamAccess.item);
      p.AddNumberParameter("Distance", "Distance", "Transverse separation of the prongs (+ apart / - closer), in mm", GH_ParamAccess.item);
      p.AddIntegerParameter("End Prong Count", "End Prong Count", "Rail end finish: 1 = single centred prong, 2 = one per side", GH_ParamAccess.item);
      p.AddNumberParameter("Height", "Height", "Length of the prong bead, in mm (what does not protrude sinks into the rail)", GH_ParamAccess.item);
      p.AddNumberParameter("Gem Inside", "Gem Inside", "How much each prong overlaps the gem (lateral bite), in mm", GH_ParamAccess.item);
      p.AddNumberParameter("Over Girdle", "Over Girdle", "How far the top of the prong bead sits above the gem girdle, in mm", GH_ParamAccess.item);
      p.AddNumberParameter("Extension For Manufacturing", "Extension Mfg.", "Prong extension for MANUFACTURING mode, in mm", GH_ParamAccess.item);
      p.AddBooleanParameter("Automatic Diameter", "Automatic Diameter", "Derive the prong diameter automatically from the gem size", GH_ParamAccess.item);
      // Inputs 0 through 9 are optional; extending the registration without raising this bound
      // leaves the new port required.
      for (int i = 0; i <= 9; i++) p[i].Optional = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager p)
    {
      p.AddGenericParameter("Prongs Params", "Prongs Params", "Dictionary of prong parameters", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      if (!ArtisanLicense.Require(this)) return;
      var dict = new Dictionary<string, object>();
      string typeProng = null;
      double externalDiameter = 0, internalDiameter = 0, distance = 0;
      int endProngCount = 0;
      double prongHeight = 0, gemInside = 0, prongMoveInZ = 0;
      double extensionForManufacturing = 0;
      bool automaticProngDiameterBool = false;

      // The setting mode text is stored as typeProng without being checked against NONE or SHARED.
      if (DA.GetData(0, ref typeProng) && Params.Input[0].SourceCount > 0) dict["typeProng"] = typeProng;
      if (DA.GetData(1, ref externalDiameter) && Params.Input[1].SourceCount > 0) dict["externalDiameter"] = externalDiameter;
      if (DA.GetData(2, ref internalDiameter) && Params.Input[2].SourceCount > 0) dict["internalDiameter"] = internalDiameter;
      if (DA.GetData(3, ref distance) && Params.Input[3].SourceCount > 0) dict["distance"] = distance;
      // The end prong count is stored as entered; values other than 1 or 2 are not rejected here.
      if (DA.GetData(4, ref endProngCount) && Params.Input[4].SourceCount > 0) dict["endProngCount"] = endProngCount;
      if (DA.GetData(5, ref prongHeight) && Params.Input[5].SourceCount > 0) dict["prongHeight"] = prongHeight;
      if (DA.GetData(6, ref gemInside) && Params.Input[6].SourceCount > 0) dict["gemInside"] = gemInside;
      // Over Girdle is read into prongMoveInZ and published under that key, so consumers must look
      // it up as prongMoveInZ rather than by the port name.
      if (DA.GetData(7, ref prongMoveInZ) && Params.Input[7].SourceCount > 0) dict["prongMoveInZ"] = prongMoveInZ;
      if (DA.GetData(8, ref extensionForManufacturing) && Params.Input[8].SourceCount > 0) dict["extensionForManufacturing"] = extensionForManufacturing;
      // Only a wired boolean adds automaticProngDiameter; an unwired port omits the key instead of
      // sending false.
      if (DA.GetData(9, ref automaticProngDiameterBool) && Params.Input[9].SourceCount > 0) dict["automaticProngDiameter"] = automaticProngDiameterBool;

      // The dictionary goes out even when no input is wired, so downstream components receive an
      // empty dictionary rather than nothing.
      DA.SetData(0, new GH_ParamsDictionary(dict));
    }

    /// <summary>
    /// Reading goes through the shared ReaderIO helper, which is handed base.Read to call.
    /// </summary>
    public override bool Read(GH_IO.Serialization.GH_IReader reader) =>
      Readers.Primary.ReaderIO.Read(this, reader, base.Read);

    public override GH_Exposure Exposure => GH_Exposure.obscure;
    protected override System.Drawing.Bitmap Icon => Properties.Resources.RING_TWOROWS;
    /// <summary>
    /// Fixed GUID that ties saved definitions to this component; changing it orphans existing
    /// instances.
    /// </summary>
    public override Guid ComponentGuid => new("8A7E15A4-40CE-4CAE-9DB3-443CC6DC3871");
  }
