// Stands in for Rhino.RhinoDoc's document side: headless documents kept in memory, each with its serial number.
using System;

namespace Rhino
{
  public partial class RhinoDoc : IDisposable
  {
    private static uint _serials;

    /// <summary>The document a command runs on; none until a host opens one.</summary>
    public static RhinoDoc ActiveDoc { get; internal set; }
    public uint RuntimeSerialNumber { get; } = ++_serials;

    /// <summary>A document with no window; the template is not read (the stand-in has none).</summary>
    public static RhinoDoc CreateHeadless(string file3dmTemplatePath) => new RhinoDoc();

    public void Dispose() { }
  }
}
