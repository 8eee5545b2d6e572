// Stand-in for Rhino's skin base class (RhinoCommon Rhino.Runtime.Skin): Rhino reads its name and icon
// at start-up and tells it when the main window exists.
using System.Drawing;

namespace Rhino.Runtime
{
  public abstract partial class Skin
  {
    protected virtual string ApplicationName => "Rhinoceros";

    protected virtual Bitmap MainRhinoIcon => null;

    protected virtual void OnMainFrameWindowCreated() { }

    // What Rhino asks of the skin at start-up.
    internal string Name => ApplicationName;
    internal Bitmap Icon => MainRhinoIcon;
    internal void MainFrameWindowCreated() { OnMainFrameWindowCreated(); }
  }
}
