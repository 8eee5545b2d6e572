// Stands in for Grasshopper's preview and bake interfaces: data and parameters that draw into the
// viewport (nothing is drawn here: there is no viewport) and data that bakes into a Rhino document.
using System;
using System.Drawing;
using System.Linq;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace Grasshopper.Kernel
{
  public interface IGH_PreviewArgs
  {
    DisplayPipeline Display { get; }
    Color WireColour { get; }
    DisplayMaterial ShadeMaterial { get; }
  }

  public partial class GH_PreviewWireArgs
  {
    public GH_PreviewWireArgs(DisplayPipeline pipeline, Color color) { Pipeline = pipeline; Color = color; }
    public DisplayPipeline Pipeline { get; }
    public Color Color { get; }
  }

  public partial class GH_PreviewMeshArgs
  {
    public GH_PreviewMeshArgs(DisplayPipeline pipeline, DisplayMaterial material) { Pipeline = pipeline; Material = material; }
    public DisplayPipeline Pipeline { get; }
    public DisplayMaterial Material { get; }
  }

  public interface IGH_PreviewData
  {
    BoundingBox ClippingBox { get; }
    void DrawViewportWires(GH_PreviewWireArgs args);
    void DrawViewportMeshes(GH_PreviewMeshArgs args);
  }

  public interface IGH_PreviewObject
  {
    bool Hidden { get; set; }
    bool IsPreviewCapable { get; }
    BoundingBox ClippingBox { get; }
    void DrawViewportWires(IGH_PreviewArgs args);
    void DrawViewportMeshes(IGH_PreviewArgs args);
  }

  public interface IGH_BakeAwareData
  {
    bool BakeGeometry(RhinoDoc doc, ObjectAttributes att, out Guid obj_guid);
  }

  public partial class GH_Param<T>
  {
    /// <summary>The box around the previewable data.</summary>
    protected BoundingBox Preview_ComputeClippingBox()
    {
      var box = BoundingBox.Empty;
      foreach (var d in Data.AllData(true).OfType<IGH_PreviewData>()) box.Union(d.ClippingBox);
      return box;
    }

    protected void Preview_DrawWires(IGH_PreviewArgs args)
    {
      foreach (var d in Data.AllData(true).OfType<IGH_PreviewData>()) d.DrawViewportWires(new GH_PreviewWireArgs(args.Display, args.WireColour));
    }

    protected void Preview_DrawMeshes(IGH_PreviewArgs args)
    {
      foreach (var d in Data.AllData(true).OfType<IGH_PreviewData>()) d.DrawViewportMeshes(new GH_PreviewMeshArgs(args.Display, args.ShadeMaterial));
    }
  }
}
