// Stand-in for Rhino's document (RhinoCommon Rhino.RhinoDoc): the object a command runs on.
namespace Rhino
{
  public partial class RhinoDoc
  {
  }
}
