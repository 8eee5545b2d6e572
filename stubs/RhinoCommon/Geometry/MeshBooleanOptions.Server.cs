// Stands in for Rhino.Geometry.MeshBooleanOptions and the Mesh.CreateBooleanUnion overload that takes
// them: the union of Mesh.Manufacturing.cs (the meshes appended), refused once the token is cancelled.
using System.Collections.Generic;
using System.Threading;
using Rhino.Commands;

namespace Rhino.Geometry
{
  public partial class MeshBooleanOptions
  {
    public CancellationToken CancellationToken { get; set; }
  }

  public partial class Mesh
  {
    public static Mesh[] CreateBooleanUnion(IEnumerable<Mesh> meshes, MeshBooleanOptions options, out Result commandResult)
    {
      if (options?.CancellationToken.IsCancellationRequested == true) { commandResult = Result.Cancel; return null; }
      var union = CreateBooleanUnion(meshes);
      commandResult = union.Length > 0 ? Result.Success : Result.Failure;
      return union;
    }
  }
}
