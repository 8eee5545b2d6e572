/*
 * Once the first canvas exists, the code waits for the document editor's window handle and posts a
 * tab reorder onto its UI thread. The reorder searches the editor's control tree for the ribbon
 * and moves the tabs named in TabOrder to the end, in that list's order. It then lays the ribbon
 * out again.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Grasshopper.GUI;
using Grasshopper.GUI.Ribbon;
using Grasshopper.Kernel;

namespace ArtisanGrasshopper
{
    public class ArtisanTabOrderPriority : GH_AssemblyPriority
    {
        private static readonly string[] TabOrder = { "Artisan", "Artistic", "Diamonds", "Shanks", "Accessories", "Readers", "Capsules" };

        public override GH_LoadingInstruction PriorityLoad()
        {
            // Any exception here is swallowed, so loading still proceeds.
            try { ArtisanLicense.EnsureArtisanLoaded(); } catch { }
            Grasshopper.Instances.CanvasCreated += OnCanvasCreated;
            return GH_LoadingInstruction.Proceed;
        }

        private void OnCanvasCreated(Grasshopper.GUI.Canvas.GH_Canvas canvas)
        {
            // Unsubscribing makes the reorder run only for the first canvas.
            Grasshopper.Instances.CanvasCreated -= OnCanvasCreated;
            var editor = Grasshopper.Instances.DocumentEditor;
            if (editor == null) return;
            // BeginInvoke needs a window handle, so without one the call waits for HandleCreated.
            if (editor.IsHandleCreated) editor.BeginInvoke(new Action(() => ReorderTabs(editor)));
            else editor.HandleCreated += (s, e) => editor.BeginInvoke(new Action(() => ReorderTabs(editor)));
        }

        private static void ReorderTabs(Control root)
        {
            GH_Ribbon ribbon = FindRibbon(root);
            if (ribbon == null) return;

            var tabs = ribbon.Tabs;
            // Matching ignores case, absent names are dropped, and the result follows TabOrder's
            // order. If the ribbon has only "Shanks" and "Artisan", the result is Artisan then
            // Shanks.
            var artisanTabs = TabOrder
                .Select(name => tabs.FirstOrDefault(t => string.Equals(t.NameFull, name, StringComparison.OrdinalIgnoreCase)))
                .Where(t => t != null)
                .ToList();
            if (artisanTabs.Count == 0) return;

            // The other tabs keep their relative order ahead of the moved ones.
            var rest = tabs.Where(t => !artisanTabs.Contains(t)).ToList();
            tabs.Clear();
            tabs.AddRange(rest);
            tabs.AddRange(artisanTabs);
            ribbon.LayoutRibbon();
        }

        private static GH_Ribbon FindRibbon(Control control)
        {
            if (control is GH_Ribbon ribbon) return ribbon;
            // This is a depth-first search that returns the first ribbon in child order.
            return control.Controls.Cast<Control>().Select(FindRibbon).FirstOrDefault(r => r != null);
        }
    }
}
