// Stand-in for Rhino's command classes (RhinoCommon Rhino.Commands): Command, Result, RunMode.
namespace Rhino.Commands
{
  public enum Result { Success, Cancel, Failure }

  public enum RunMode { Interactive, Scripted }

  public abstract partial class Command
  {
    public abstract string EnglishName { get; }

    protected abstract Result RunCommand(RhinoDoc doc, RunMode mode);

    // What Rhino does when the command's name is typed.
    internal Result Run(RhinoDoc doc, RunMode mode) { return RunCommand(doc, mode); }
  }
}
