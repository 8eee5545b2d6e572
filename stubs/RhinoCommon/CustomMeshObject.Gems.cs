// Stands in for Rhino.DocObjects.Custom.CustomMeshObject and the ObjectTable calls that add one to a
// document and change an object's attributes.
using Rhino.DocObjects;
using Rhino.Geometry;

namespace Rhino.DocObjects.Custom
{
  /// <summary>A document object of a plug-in's own class around a mesh.</summary>
  public partial class CustomMeshObject : RhinoObject
  {
    protected CustomMeshObject() { Geometry = new Mesh(); }
    protected CustomMeshObject(Mesh mesh) { Geometry = mesh; }
  }
}

namespace Rhino.DocObjects.Tables
{
  public partial class ObjectTable
  {
    public bool AddRhinoObject(Custom.CustomMeshObject meshObject) { Insert(meshObject); return true; }

    public bool ModifyAttributes(RhinoObject obj, ObjectAttributes newAttributes, bool quiet)
    {
      if (obj == null || newAttributes == null || !All.Contains(obj)) return false;
      obj.Attributes = newAttributes.Duplicate();
      return true;
    }
  }
}
