// Stands in for Rhino.Geometry.GeometryBase's IDisposable (the server tools dispose temporary Breps and curves): nothing native to free.
using System;

namespace Rhino.Geometry
{
  public abstract partial class GeometryBase : IDisposable
  {
    public void Dispose() { }
  }
}
