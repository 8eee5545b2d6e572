// Stands in for Grasshopper.Instances: the application-wide editor, canvas and their events.
using System;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;

namespace Grasshopper
{
  public static partial class Instances
  {
    public static GH_DocumentEditor DocumentEditor { get; internal set; }
    public static GH_Canvas ActiveCanvas { get; internal set; }
    public static event Action<GH_Canvas> CanvasCreated;

    internal static void OnCanvasCreated(GH_Canvas canvas) => CanvasCreated?.Invoke(canvas);
  }
}
