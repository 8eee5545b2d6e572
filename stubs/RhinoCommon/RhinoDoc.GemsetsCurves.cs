// Stands in for the Rhino.RhinoDoc object-table members the gems-on-curves components call (adding a
// curve or a mesh, deleting several objects), and lets the Grasshopper host open the active document.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("GrasshopperHost")]

namespace Rhino.DocObjects.Tables
{
  public partial class ObjectTable
  {
    public Guid AddCurve(Curve curve) => Add(curve);
    public Guid AddMesh(Mesh mesh) => Add(mesh);
    /// <summary>The number of objects deleted.</summary>
    public int Delete(IEnumerable<Guid> objectIds, bool quiet) => objectIds.ToList().Count(id => Delete(id, quiet));
  }
}
