// Stand-in for Rhino's plug-in base class (RhinoCommon Rhino.PlugIns.PlugIn): Rhino creates it and calls OnLoad.
namespace Rhino.PlugIns
{
  public enum LoadReturnCode { Success, ErrorShowDialog }

  public abstract partial class PlugIn
  {
    protected virtual LoadReturnCode OnLoad(ref string errorMessage) { return LoadReturnCode.Success; }

    // What Rhino does when it loads the plug-in.
    internal LoadReturnCode Load(ref string errorMessage) { return OnLoad(ref errorMessage); }
  }
}
