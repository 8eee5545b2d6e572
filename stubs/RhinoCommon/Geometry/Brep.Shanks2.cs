// Stands in for RhinoCommon's Brep: volume and boolean difference on the carried mesh.
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
  public partial class Brep
  {
    public double GetVolume() => Mesh.Volume();

    /// <summary>The stand-in cannot cut meshes: each solid of the first set comes back whole (a copy).</summary>
    public static Brep[] CreateBooleanDifference(IEnumerable<Brep> firstSet, IEnumerable<Brep> secondSet, double tolerance) =>
      firstSet?.Where(b => b != null).Select(b => new Brep { Mesh = b.Mesh.DuplicateMesh() }).ToArray() ?? new Brep[0];
  }
}
