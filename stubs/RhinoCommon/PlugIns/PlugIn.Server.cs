// Stands in for Rhino.PlugIns.PlugIn.GetPlugInInfo and PlugInInfo: what is known of a plug-in by its id.
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace Rhino.PlugIns
{
  public class PlugInInfo
  {
    public bool IsLoaded { get; internal set; }
    public string FileName { get; internal set; }
  }

  public abstract partial class PlugIn
  {
    /// <summary>Null when no assembly in the process carries the id.</summary>
    public static PlugInInfo GetPlugInInfo(Guid id)
    {
      var assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a =>
        a.GetCustomAttributes(typeof(GuidAttribute), false).OfType<GuidAttribute>().Any(g => Guid.TryParse(g.Value, out var v) && v == id));
      return assembly == null ? null : new PlugInInfo { IsLoaded = true, FileName = assembly.Location };
    }
  }
}
