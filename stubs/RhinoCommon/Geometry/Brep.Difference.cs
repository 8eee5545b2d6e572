// Stands in for RhinoCommon's Brep: volume and boolean difference on the carried mesh.
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
  public partial class Brep
  {
    public double GetVolume() => Mesh.Volume();

    /// <summary>The mesh difference of the carried meshes (Mesh.CreateBooleanDifference: faces kept or dropped whole).</summary>
    public static Brep[] CreateBooleanDifference(IEnumerable<Brep> firstSet, IEnumerable<Brep> secondSet, double tolerance) =>
      Mesh.CreateBooleanDifference(firstSet.Where(b => b != null).Select(b => b.Mesh), secondSet.Where(b => b != null).Select(b => b.Mesh))
        .Select(m => new Brep { Mesh = m }).ToArray();
  }
}
