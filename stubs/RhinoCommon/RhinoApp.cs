// Stand-in for Rhino's application object (RhinoCommon Rhino.RhinoApp): the command line is standard output.
using System;

namespace Rhino
{
  public static partial class RhinoApp
  {
    public static void WriteLine(string message) { Console.WriteLine(message); }
  }
}
