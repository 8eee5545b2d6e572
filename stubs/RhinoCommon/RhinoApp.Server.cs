// Stands in for Rhino.RhinoApp's version and UI thread: the stand-in is Rhino 8, and its one thread is the UI thread.
using System;

namespace Rhino
{
  public static partial class RhinoApp
  {
    public static Version Version => new Version(8, 0);
    public static bool InvokeRequired => false;
    public static void InvokeOnUiThread(Delegate method, params object[] args) { method.DynamicInvoke(args); }
  }
}
