// Stands in for Grasshopper's value list: a free-standing parameter whose data is the value of
// its selected items. An expression in quotes gives text, a number gives a number.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel.Special
{
  public enum GH_ValueListMode { CheckList, DropDown, Sequence, Cycle }

  public partial class GH_ValueListItem
  {
    public GH_ValueListItem(string name, string expression) { Name = name; Expression = expression; }
    public string Name { get; set; }
    public string Expression { get; set; }
    public bool Selected { get; set; }

    public IGH_Goo Value
    {
      get
      {
        var e = Expression.Trim();
        if (e.Length >= 2 && e.StartsWith("\"") && e.EndsWith("\"")) return new GH_String(e.Substring(1, e.Length - 2));
        if (double.TryParse(e, NumberStyles.Float, CultureInfo.InvariantCulture, out var d)) return new GH_Number(d);
        if (bool.TryParse(e, out var b)) return new GH_Boolean(b);
        return new GH_String(e);
      }
    }
  }

  public partial class GH_ValueList : GH_Param<IGH_Goo>
  {
    public GH_ValueList()
      : base("Value List", "List", "Provides a list of preset values to choose from", "Params", "Input", GH_ParamAccess.list) { }

    public override Guid ComponentGuid => new Guid("5c1a3e0f-6b8e-4c1f-9a55-3d7a1e2b9c40");
    public GH_ValueListMode ListMode { get; set; } = GH_ValueListMode.DropDown;
    public List<GH_ValueListItem> ListItems { get; } = new List<GH_ValueListItem>();
    public List<GH_ValueListItem> SelectedItems => ListItems.Where(i => i.Selected).ToList();

    /// <summary>Selects the one item at this index (drop-down behaviour).</summary>
    public void SelectItem(int index)
    {
      for (int i = 0; i < ListItems.Count; i++) ListItems[i].Selected = i == index;
    }

    public override void ComputeData()
    {
      Data.Clear();
      Data.EnsurePath(new GH_Path(0)).AddRange(SelectedItems.Select(i => i.Value));
    }
  }
}
