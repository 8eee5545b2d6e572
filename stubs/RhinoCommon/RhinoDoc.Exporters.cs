// Stands in for the Rhino document members the exporters call: layer state, adding a layer and the
// objects on a layer.
using System.Linq;

namespace Rhino.DocObjects
{
  public partial class Layer
  {
    public bool IsVisible { get; set; } = true;
    public bool IsLocked { get; set; }
    public bool IsDeleted { get; internal set; }
  }
}

namespace Rhino.DocObjects.Tables
{
  public partial class LayerTable
  {
    /// <summary>The new layer's index.</summary>
    public new int Add(Layer layer)
    {
      layer.Index = Count;
      base.Add(layer);
      return layer.Index;
    }
  }

  public partial class ObjectTable
  {
    public RhinoObject[] FindByLayer(Layer layer) => layer == null ? new RhinoObject[0] : All.Where(o => o.Attributes.LayerIndex == layer.Index).ToArray();
  }
}
