/*
 * Lets the user pick an asset for an AssetSelectorComponent by double-clicking the component on
 * the Grasshopper canvas. A left double-click reads the cached list from AssetsLocalService and
 * shows it in a modal Eto list dialog. Double-clicking a row stores that Asset on the owner and
 * expires the owner's solution so it recomputes.
 */
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel.Attributes;

namespace ArtisanGrasshopper.Components.Assets;

public class AssetSelectorAttributes : GH_ComponentAttributes
{
    private readonly AssetSelectorComponent owner;

    public AssetSelectorAttributes(AssetSelectorComponent owner) : base(owner)
    {
        this.owner = owner;
    }

    public override GH_ObjectResponse RespondToMouseDoubleClick(GH_Canvas sender, GH_CanvasMouseEvent e)
    {
        // Other mouse buttons keep Grasshopper's default double-click handling.
        if (e.Button != System.Windows.Forms.MouseButtons.Left)
            return base.RespondToMouseDoubleClick(sender, e);

        var assets = AssetsLocalService.GetAssets();
        // GetAssets returns null when loading fails, so both a null and an empty list end in a
        // message and no dialog.
        if (assets == null || assets.Length == 0)
        {
            Rhino.UI.Dialogs.ShowMessage("No assets available.", "Asset Selector");
            return GH_ObjectResponse.Handled;
        }

        // Create dialog with assets
        var dialog = new Eto.Forms.Dialog
        {
            Title = "Select Asset",
            ClientSize = new Eto.Drawing.Size(500, 400)
        };

        var listBox = new Eto.Forms.ListBox();
        // Rows are added in array order, which lets SelectedIndex index straight back into assets.
        foreach (var asset in assets)
        {
            listBox.Items.Add(new Eto.Forms.ListItem
            {
                Text = $"{asset.Id} - {asset.Name} ({asset.Type})"
            });
        }

        listBox.MouseDoubleClick += (s, ev) =>
        {
            // A double-click that hits no row leaves SelectedIndex at -1 and is ignored.
            if (listBox.SelectedIndex >= 0)
            {
                owner.SelectedAsset = assets[listBox.SelectedIndex];
                dialog.Close();
                // Refresh the component
                owner.ExpireSolution(true);
            }
        };

        dialog.Content = listBox;
        dialog.ShowModal();

        return GH_ObjectResponse.Handled;
    }
}
