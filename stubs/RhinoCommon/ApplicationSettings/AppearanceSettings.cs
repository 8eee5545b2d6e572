// Stand-in for Rhino's appearance settings (RhinoCommon Rhino.ApplicationSettings.AppearanceSettings).
namespace Rhino.ApplicationSettings
{
  public static partial class AppearanceSettings
  {
    public static bool MenuVisible { get; set; } = true;
  }
}
