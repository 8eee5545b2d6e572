/*
 * Builds the gem settings for a Two Rows Shank into a GH_ParamsDictionary: enable flag, shape
 * text, size, minimum spacing and vertical shift. After the licence check, each of the five
 * optional inputs is read by index. Its value is written under its own key only when the input is
 * wired, so the output is an empty dictionary when nothing is connected.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using ArtisanGrasshopper.Objects;

namespace ArtisanGrasshopper.Components.Shanks.TwoRowsShank;

/// <summary>
/// Gem parameters as a dictionary for a Two Rows Shank.
/// </summary>
public class TwoRowsShankGemsParametersComponent : GH_Component
  {
    public TwoRowsShankGemsParametersComponent()
      : base("Two Rows Shank - Gems Params", "TwoRows - Gems Params",
             "Gem parameters for a Two Rows Shank", "Shanks", "Shanks") {}

    protected override void RegisterInputParams(GH_InputParamManager p)
    {
      p.AddBooleanParameter("Enable", "Enable", "Place gems on the rails", GH_ParamAccess.item);
      p.AddTextParameter("Gem Shape", "Gem Shape", "Gem shape (ROUND ...)", GH_ParamAccess.item);
      p.AddNumberParameter("Gem Size", "Gem Size", "Gem diameter, in mm", GH_ParamAccess.item);
      p.AddNumberParameter("Min Distance", "Min Distance", "Minimum spacing between gems, in mm", GH_ParamAccess.item);
      p.AddNumberParameter("Move In Z", "Move In Z", "Vertical adjustment of the gems along the face normal, in mm", GH_ParamAccess.item);
      // The bound of 4 covers the five inputs registered above and must track any added port.
      for (int i = 0; i <= 4; i++) p[i].Optional = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager p)
    {
      p.AddGenericParameter("Gems Params", "Gems Params", "Dictionary of gem parameters", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      if (!ArtisanLicense.Require(this)) return;
      var dict = new Dictionary<string, object>();
      bool enable = false;
      string gemShape = null;
      double gemSize = 0, minDistance = 0, moveZ = 0;

      if (DA.GetData(0, ref enable) && Params.Input[0].SourceCount > 0) dict["enable"] = enable;
      // The shape is forwarded as raw text; it is not checked against any list of shape names
      // here.
      if (DA.GetData(1, ref gemShape) && Params.Input[1].SourceCount > 0) dict["gemShape"] = gemShape;
      if (DA.GetData(2, ref gemSize) && Params.Input[2].SourceCount > 0) dict["gemSize"] = gemSize;
      if (DA.GetData(3, ref minDistance) && Params.Input[3].SourceCount > 0) dict["minDistance"] = minDistance;
      // The Move In Z port is published under the key moveZ, which is the name consumers must look
      // up.
      if (DA.GetData(4, ref moveZ) && Params.Input[4].SourceCount > 0) dict["moveZ"] = moveZ;

      // The dictionary is emitted even when empty, once the licence check has passed.
      DA.SetData(0, new GH_ParamsDictionary(dict));
    }

    public override bool Read(GH_IO.Serialization.GH_IReader reader) =>
      Readers.Primary.ReaderIO.Read(this, reader, base.Read);

    public override GH_Exposure Exposure => GH_Exposure.obscure;
    protected override System.Drawing.Bitmap Icon => Properties.Resources.RING_TWOROWS;
    /// <summary>
    /// Saved definitions find this component by this fixed GUID.
    /// </summary>
    public override Guid ComponentGuid => new("7BCA53A1-ECFF-4F68-92EC-4C74A5779FEA");
  }
