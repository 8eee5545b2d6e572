// Stands in for Rhino.PlugIns.PlugIn.LoadPlugIn: Rhino loads a plug-in by its id. Here a plug-in
// counts as loaded when an assembly in the process carries that id as its GuidAttribute.
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace Rhino.PlugIns
{
  public abstract partial class PlugIn
  {
    public static bool LoadPlugIn(Guid id) =>
      AppDomain.CurrentDomain.GetAssemblies().Any(a =>
        a.GetCustomAttributes(typeof(GuidAttribute), false).OfType<GuidAttribute>().Any(g => Guid.TryParse(g.Value, out var v) && v == id));
  }
}
