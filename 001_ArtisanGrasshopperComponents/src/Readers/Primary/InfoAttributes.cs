/*
 * Adds a caption strip below the standard component body that shows the owner's design name and
 * date, and opens the owner's edit dialog on a left double-click. Layout grows the bounds and
 * stores the strip rectangle in _caption, which Render then draws into.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel.Attributes;

namespace ArtisanGrasshopper.Components.Readers.Primary
{
    public class InfoAttributes : GH_ComponentAttributes
    {
        private const int CaptionHeight = 30;
        private const int Margin = 3;

        private readonly InfoComponent _owner;
        private RectangleF _caption;

        public InfoAttributes(InfoComponent owner) : base(owner)
        {
            _owner = owner;
        }

        protected override void Layout()
        {
            base.Layout();
            var b = Bounds;
            // The old bounds b are kept so that b.Bottom is the top of the new strip; the text
            // area is inset 3 px on each side and is 27 px tall.
            Bounds = new RectangleF(b.X, b.Y, b.Width, b.Height + CaptionHeight);
            _caption = new RectangleF(b.X + Margin, b.Bottom, b.Width - 2 * Margin, CaptionHeight - 3);
        }

        protected override void Render(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel)
        {
            base.Render(canvas, graphics, channel);
            if (channel != GH_CanvasChannel.Objects) return;
            // Below half zoom the caption text is not drawn at all.
            if (canvas.Viewport.Zoom < 0.5f) return;

            // ShownName and ShownDate take priority over DesignName and Date whenever they are not
            // null.
            string name = _owner.ShownName ?? _owner.DesignName;
            string date = _owner.ShownDate ?? _owner.Date;
            if (string.IsNullOrWhiteSpace(name)) name = "(no name)";

            using (var format = new StringFormat
            {
                Alignment = StringAlignment.Center,
                Trimming = StringTrimming.EllipsisCharacter
            })
            using (var brush = new SolidBrush(Color.FromArgb(Owner.Locked ? 110 : 40, 40, 40)))
            {
                // Text stays on one line and is cut with an ellipsis; the brush is lighter grey
                // when the owner is locked.
                format.FormatFlags |= StringFormatFlags.NoWrap;
                // The 27 px caption is split into two 13.5 px rows, the name above and the date
                // below.
                var nameRect = new RectangleF(_caption.X, _caption.Y, _caption.Width, _caption.Height / 2);
                var dateRect = new RectangleF(_caption.X, _caption.Y + _caption.Height / 2, _caption.Width, _caption.Height / 2);
                graphics.DrawString(name, GH_FontServer.StandardBold, brush, nameRect, format);
                graphics.DrawString(date, GH_FontServer.Small, brush, dateRect, format);
            }
        }

        public override GH_ObjectResponse RespondToMouseDoubleClick(GH_Canvas sender, GH_CanvasMouseEvent e)
        {
            // Bounds includes the caption, so a double-click anywhere on the component opens the
            // dialog.
            if (e.Button == MouseButtons.Left && Bounds.Contains(e.CanvasLocation))
            {
                _owner.ShowEditDialog();
                return GH_ObjectResponse.Handled;
            }

            return base.RespondToMouseDoubleClick(sender, e);
        }
    }
}
