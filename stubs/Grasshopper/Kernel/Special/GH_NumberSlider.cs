// Stands in for Grasshopper's slider, toggle and panel: free-standing parameters whose data is
// the slider's value, the toggle's state or the panel's text.
using System;
using Grasshopper.GUI.Base;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace Grasshopper.GUI.Base
{
  public enum GH_SliderAccuracy { Float, Integer, Even, Odd }

  public partial class GH_SliderBase
  {
    public GH_SliderAccuracy Type { get; set; } = GH_SliderAccuracy.Float;
    public decimal Minimum { get; set; } = 0m;
    public decimal Maximum { get; set; } = 1m;
    public int DecimalPlaces { get; set; } = 3;
    public decimal Value { get; set; }
  }
}

namespace Grasshopper.Kernel.Special
{
  public partial class GH_NumberSlider : GH_Param<GH_Number>
  {
    public GH_NumberSlider() : base("Number Slider", "Slider", "Numeric slider for single values", "Params", "Input", GH_ParamAccess.item) { }
    public override Guid ComponentGuid => new Guid("57da07bd-ecab-415d-9d86-af36d7073abc");
    public GH_SliderBase Slider { get; } = new GH_SliderBase();

    /// <summary>Clamps the value to the slider's range and rounds it to its accuracy.</summary>
    public bool SetSliderValue(decimal value)
    {
      value = Math.Max(Slider.Minimum, Math.Min(Slider.Maximum, value));
      // Even and Odd are rounded like Integer here, to the nearest whole number. Grasshopper's
      // slider instead keeps them to even or odd values only.
      Slider.Value = Slider.Type == GH_SliderAccuracy.Float ? Math.Round(value, Slider.DecimalPlaces) : Math.Round(value);
      return true;
    }

    public override void ComputeData()
    {
      Data.Clear();
      Data.Append(new GH_Number((double)Slider.Value), new GH_Path(0));
    }
  }

  public partial class GH_BooleanToggle : GH_Param<GH_Boolean>
  {
    public GH_BooleanToggle() : base("Boolean Toggle", "Toggle", "Boolean (true/false) toggle", "Params", "Input", GH_ParamAccess.item) { }
    public override Guid ComponentGuid => new Guid("2e78987b-9dfb-42a2-8b76-3923ac8bd91a");
    public bool Value { get; set; }

    public override void ComputeData()
    {
      Data.Clear();
      Data.Append(new GH_Boolean(Value), new GH_Path(0));
    }
  }

  public partial class GH_Panel : GH_Param<GH_String>
  {
    public GH_Panel() : base("Panel", "Panel", "A panel for custom notes and text values", "Params", "Input", GH_ParamAccess.item) { }
    public override Guid ComponentGuid => new Guid("59e0b89a-e487-49f8-bab8-b5bab16be14c");
    public string UserText { get; set; } = string.Empty;

    public override void ComputeData()
    {
      CollectData();
      if (SourceCount == 0) Data.Append(new GH_String(UserText), new GH_Path(0));
    }
  }
}
