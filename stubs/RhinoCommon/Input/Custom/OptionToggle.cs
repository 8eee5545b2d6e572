// Stand-in for Rhino's two-valued command option (RhinoCommon Rhino.Input.Custom.OptionToggle).
namespace Rhino.Input.Custom
{
  public partial class OptionToggle
  {
    public OptionToggle(bool initialValue, string offValue, string onValue)
    {
      CurrentValue = initialValue;
      OffValue = offValue;
      OnValue = onValue;
    }

    public bool CurrentValue { get; set; }
    internal string OffValue { get; }
    internal string OnValue { get; }
    internal string Text => CurrentValue ? OnValue : OffValue;
  }
}
