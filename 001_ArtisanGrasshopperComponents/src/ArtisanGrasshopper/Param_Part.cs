/*
 * Registers GH_Part as a hidden Grasshopper parameter under Artisan > Params and gives it a
 * viewport preview. The preview members hand off to the base class's Preview_ helpers, which draw
 * the stored items that support preview, so each part draws its own metal and gems.
 */
namespace ArtisanGrasshopper
{
  using Grasshopper.Kernel;
  using Grasshopper.Kernel.Types;
  using Rhino.Geometry;
  using System;

  /// <summary>
  /// Provides a Grasshopper Param interface to a Part, with a 3D preview
  /// of its geometry.
  /// </summary>
  public class Param_Part : GH_Param<GH_Part>, IGH_PreviewObject
  {
    #region constructors

    public Param_Part()
      : base(new GH_InstanceDescription("Part", "Part",
        "A named part of the jewel for the web exporters (record prefix, geometry, material)",
        "Artisan", "Params"))
    { }

    public override GH_Exposure Exposure => GH_Exposure.hidden;

    public override Guid ComponentGuid => new Guid("4C1E7B2A-9D3F-4E58-A6C1-2F7B9E0D3A61");

    /// <summary>
    /// This is the preview toggle that IGH_PreviewObject requires; it starts false, so the
    /// parameter shows its preview by default.
    /// </summary>
    public bool Hidden { get; set; }

    public bool IsPreviewCapable => true;

    public BoundingBox ClippingBox => Preview_ComputeClippingBox();

    public void DrawViewportMeshes(IGH_PreviewArgs args)
      => Preview_DrawMeshes(args);

    public void DrawViewportWires(IGH_PreviewArgs args)
      => Preview_DrawWires(args);
    #endregion constructors
  }
}
