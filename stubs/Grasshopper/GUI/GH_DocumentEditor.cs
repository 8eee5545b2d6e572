// Stands in for Grasshopper's editor window, canvas and ribbon: real WinForms controls that draw
// nothing. The editor holds the ribbon (one tab per category) and the canvas, and announces the
// canvas through Instances.CanvasCreated as Grasshopper does.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Grasshopper.GUI.Canvas;
using Grasshopper.GUI.Ribbon;

namespace Grasshopper.GUI
{
  public partial class GH_DocumentEditor : Form
  {
    public GH_DocumentEditor(IEnumerable<string> tabNames)
    {
      var ribbon = new GH_Ribbon();
      ribbon.Tabs.AddRange(tabNames.Select(n => new GH_RibbonTab(n)));
      var canvas = new GH_Canvas();
      var top = new Panel();
      top.Controls.Add(ribbon);
      Controls.Add(canvas);
      Controls.Add(top);
      Instances.DocumentEditor = this;
      Instances.ActiveCanvas = canvas;
      Instances.OnCanvasCreated(canvas);
    }
  }
}

namespace Grasshopper.GUI.Canvas
{
  public partial class GH_Canvas : Control { }
}

namespace Grasshopper.GUI.Ribbon
{
  public partial class GH_Ribbon : Control
  {
    public List<GH_RibbonTab> Tabs { get; } = new List<GH_RibbonTab>();
    public void LayoutRibbon() => Invalidate();
  }

  public partial class GH_RibbonTab
  {
    public GH_RibbonTab(string name) { NameFull = name; }
    public string NameFull { get; }
  }
}
