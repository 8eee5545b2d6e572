/*
 * Collects the gem drill-cutter settings of a Two Rows Shank from eleven optional inputs into one
 * GH_ParamsDictionary output. SolveInstance first runs the licence check. It then reads each input
 * by index and stores the value under a fixed camelCase key only when the read succeeds and a wire
 * feeds that input. An unconnected input leaves its key out instead of writing the local zero or
 * false. Downstream consumers see the keys, not the port names, so renaming a key changes the
 * dictionary they receive.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using ArtisanGrasshopper.Objects;

namespace ArtisanGrasshopper.Components.Shanks.TwoRowsShank;

/// <summary>
/// Gem drill-cutter parameters as a dictionary for a Two Rows Shank.
/// Every size is a percentage of the gem size unless noted; `drillType` is 0 - 3.
/// </summary>
public class TwoRowsShankCuttersParametersComponent : GH_Component
  {
    public TwoRowsShankCuttersParametersComponent()
      : base("Two Rows Shank - Cutters Params", "TwoRows - Cutters Params",
             "Gem drill-cutter parameters for a Two Rows Shank (percentages of the gem size unless noted)",
             "Shanks", "Shanks") {}

    /// <summary>
    /// Registration order fixes the indexes that SolveInstance reads with DA.GetData, so inserting
    /// a port shifts every later index and the key paired with it.
    /// </summary>
    protected override void RegisterInputParams(GH_InputParamManager p)
    {
      p.AddBooleanParameter("Enable", "Enable", "Generate the gem drill cutters", GH_ParamAccess.item);
      p.AddNumberParameter("Height Top", "Height Top", "Cutter top height", GH_ParamAccess.item);
      p.AddNumberParameter("Size Top", "Size Top", "Cutter top size", GH_ParamAccess.item);
      p.AddNumberParameter("Height Crown", "Height Crown", "Cutter crown height", GH_ParamAccess.item);
      p.AddNumberParameter("Gem Inside", "Gem Inside", "How much the cutter bites into the gem", GH_ParamAccess.item);
      p.AddNumberParameter("Height Girdle", "Height Girdle", "Cutter girdle height", GH_ParamAccess.item);
      p.AddNumberParameter("Size Drill", "Size Drill", "Cutter drill size", GH_ParamAccess.item);
      p.AddNumberParameter("Height Pavilion", "Height Pavilion", "Cutter pavilion height", GH_ParamAccess.item);
      p.AddNumberParameter("Size Bottom", "Size Bottom", "Cutter bottom size", GH_ParamAccess.item);
      p.AddNumberParameter("Height Drill", "Height Drill", "Cutter drill height", GH_ParamAccess.item);
      p.AddIntegerParameter("Drill Type", "Drill Type", "Drill shape index (0-3)", GH_ParamAccess.item);
      // Marks inputs 0 to 10 optional, so the component solves with nothing wired; this bound must
      // grow with any new input, or that input stays required.
      for (int i = 0; i <= 10; i++) p[i].Optional = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager p)
    {
      p.AddGenericParameter("Cutters Params", "Cutters Params", "Dictionary of cutter parameters", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      // When the licence check fails, the method returns before SetData, so the output carries no
      // dictionary for this solution.
      if (!ArtisanLicense.Require(this)) return;
      var dict = new Dictionary<string, object>();
      bool enable = false;
      // These zeros and the false above serve only as ref targets for GetData; an unread value is
      // never copied into the dictionary.
      double heightTop = 0, sizeTop = 0, heightCrown = 0, gemInside = 0, heightGirdle = 0;
      double sizeDrill = 0, heightPavilion = 0, sizeBottom = 0, heightDrill = 0;
      int drillType = 0;

      // The SourceCount test skips a value set on the port without a wire, even though GetData
      // returns it, so only wired values are forwarded.
      if (DA.GetData(0, ref enable) && Params.Input[0].SourceCount > 0) dict["enable"] = enable;
      if (DA.GetData(1, ref heightTop) && Params.Input[1].SourceCount > 0) dict["heightTop"] = heightTop;
      if (DA.GetData(2, ref sizeTop) && Params.Input[2].SourceCount > 0) dict["sizeTop"] = sizeTop;
      if (DA.GetData(3, ref heightCrown) && Params.Input[3].SourceCount > 0) dict["heightCrown"] = heightCrown;
      if (DA.GetData(4, ref gemInside) && Params.Input[4].SourceCount > 0) dict["gemInside"] = gemInside;
      if (DA.GetData(5, ref heightGirdle) && Params.Input[5].SourceCount > 0) dict["heightGirdle"] = heightGirdle;
      if (DA.GetData(6, ref sizeDrill) && Params.Input[6].SourceCount > 0) dict["sizeDrill"] = sizeDrill;
      if (DA.GetData(7, ref heightPavilion) && Params.Input[7].SourceCount > 0) dict["heightPavilion"] = heightPavilion;
      if (DA.GetData(8, ref sizeBottom) && Params.Input[8].SourceCount > 0) dict["sizeBottom"] = sizeBottom;
      if (DA.GetData(9, ref heightDrill) && Params.Input[9].SourceCount > 0) dict["heightDrill"] = heightDrill;
      // The drill type is forwarded as given; nothing here holds it within 0 to 3.
      if (DA.GetData(10, ref drillType) && Params.Input[10].SourceCount > 0) dict["drillType"] = drillType;

      DA.SetData(0, new GH_ParamsDictionary(dict));
    }

    /// <summary>
    /// Deserialisation is delegated to the shared ReaderIO helper, which receives base.Read as a
    /// callback.
    /// </summary>
    public override bool Read(GH_IO.Serialization.GH_IReader reader) =>
      Readers.Primary.ReaderIO.Read(this, reader, base.Read);

    public override GH_Exposure Exposure => GH_Exposure.obscure;
    protected override System.Drawing.Bitmap Icon => Properties.Resources.RING_TWOROWS;
    /// <summary>
    /// Grasshopper matches saved definitions to this component by its GUID, so the value must not
    /// change.
    /// </summary>
    public override Guid ComponentGuid => new("1D8AF0B6-DF2D-4D97-8D83-675C0968E8E0");
  }
