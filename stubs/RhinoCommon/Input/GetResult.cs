// Stand-in for Rhino's getter results (RhinoCommon Rhino.Input.GetResult).
namespace Rhino.Input
{
  public enum GetResult { Nothing, Option, Cancel }
}
