// Stands in for Rhino's message box: the message goes to standard output (no window here).
namespace Rhino.UI
{
  public static partial class Dialogs
  {
    public static void ShowMessage(string message, string title) => RhinoApp.WriteLine(title + ": " + message);
  }
}
