// Stands in for Grasshopper's canvas attributes and drawing helpers: layout keeps bounds, the
// mouse answers "ignored", and rendering draws nothing (there is no canvas here).
using System;
using System.Drawing;
using System.Windows.Forms;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;

namespace Grasshopper.Kernel
{
  public static partial class GH_FontServer
  {
    public static Font StandardBold { get; } = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Bold);
    public static Font Small { get; } = new Font(FontFamily.GenericSansSerif, 6);
  }

  public interface IGH_Attributes
  {
    RectangleF Bounds { get; set; }
  }
}

namespace Grasshopper.Kernel.Attributes
{
  public abstract partial class GH_Attributes<T> : IGH_Attributes where T : GH_DocumentObject
  {
    protected GH_Attributes(T owner) { Owner = owner; }
    public T Owner { get; }
    public RectangleF Bounds { get; set; } = new RectangleF(0, 0, 100, 40);
    public bool Selected { get; set; }
    public PointF InputGrip => new PointF(Bounds.Left, Bounds.Y + Bounds.Height / 2);
    public PointF OutputGrip => new PointF(Bounds.Right, Bounds.Y + Bounds.Height / 2);
    protected virtual void Layout() { }
    protected virtual void Render(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel) { }
    public virtual GH_ObjectResponse RespondToMouseDoubleClick(GH_Canvas sender, GH_CanvasMouseEvent e) => GH_ObjectResponse.Ignore;
  }

  public partial class GH_ComponentAttributes : GH_Attributes<GH_Component>
  {
    public GH_ComponentAttributes(GH_Component owner) : base(owner) { }
  }

  public partial class GH_FloatingParamAttributes : GH_Attributes<GH_DocumentObject>
  {
    public GH_FloatingParamAttributes(GH_DocumentObject owner) : base(owner) { }
  }
}

namespace Grasshopper.GUI
{
  public enum GH_ObjectResponse { Ignore, Capture, Release, Handled }

  public partial class GH_CanvasMouseEvent
  {
    public GH_CanvasMouseEvent(MouseButtons button, PointF canvasLocation) { Button = button; CanvasLocation = canvasLocation; }
    public MouseButtons Button { get; }
    public PointF CanvasLocation { get; }
  }

}

namespace Grasshopper.GUI.Canvas
{
  public enum GH_CanvasChannel { Groups, Wires, Objects, Overlay, First = Groups, Last = Overlay }
  public enum GH_Palette { Normal, Hidden, Locked, Warning, Error, Black, White, Grey, Blue, Pink, Brown, Transparent }

  public partial class GH_Viewport
  {
    public float Zoom { get; set; } = 1f;
  }

  public partial class GH_Canvas
  {
    public GH_Viewport Viewport { get; } = new GH_Viewport();
  }

  public partial class GH_PaletteStyle
  {
    public GH_PaletteStyle(Color fill, Color edge, Color text) { Fill = fill; Edge = edge; Text = text; }
    public Color Fill { get; }
    public Color Edge { get; }
    public Color Text { get; }
  }

  public static partial class GH_CapsuleRenderEngine
  {
    /// <summary>
    /// Always Normal here, whatever the owner; Grasshopper chooses the palette from the owner's
    /// state, such as locked, hidden, or carrying warnings or errors.
    /// </summary>
    public static GH_Palette GetImpliedPalette(object owner) => GH_Palette.Normal;
    /// <summary>
    /// Gives a fixed grey fill and black edge, ignoring palette, selection and hidden, and only
    /// locked greys the text; Grasshopper's style follows the palette and the selection.
    /// </summary>
    public static GH_PaletteStyle GetImpliedStyle(GH_Palette palette, bool selected, bool locked, bool hidden) =>
      new GH_PaletteStyle(Color.LightGray, Color.Black, locked ? Color.Gray : Color.Black);
  }

  public partial class GH_Capsule : IDisposable
  {
    private GH_Capsule(RectangleF box) { Box = box; }
    public RectangleF Box { get; }
    public static GH_Capsule CreateCapsule(RectangleF box, GH_Palette palette, int radius, int highlight) => new GH_Capsule(box);
    public void AddOutputGrip(float y) { }
    public void AddInputGrip(float y) { }
    public void Render(Graphics graphics, bool selected, bool locked, bool hidden) { }
    public void Dispose() { }
  }
}
