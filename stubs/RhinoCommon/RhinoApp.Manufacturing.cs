// Stand-in for Rhino's application object (RhinoCommon Rhino.RhinoApp): the version this stand-in plays, Rhino 8.
using System;

namespace Rhino
{
  public static partial class RhinoApp
  {
    public static Version Version => new Version(8, 0);
  }
}
