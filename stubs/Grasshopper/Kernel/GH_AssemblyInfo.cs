// Stands in for Grasshopper's plug-in metadata and load hooks: GH_AssemblyInfo and GH_AssemblyPriority.
using System;
using System.Drawing;

namespace Grasshopper.Kernel
{
  public abstract partial class GH_AssemblyInfo
  {
    public virtual string Name => GetType().Assembly.GetName().Name;
    public virtual Bitmap Icon => null;
    public virtual string Description => "";
    public virtual Guid Id => Guid.Empty;
    public virtual string AuthorName => "";
    public virtual string AuthorContact => "";
    public virtual string AssemblyVersion => GetType().Assembly.GetName().Version.ToString();
  }

  public enum GH_LoadingInstruction { Proceed, Abort }

  public abstract partial class GH_AssemblyPriority
  {
    public abstract GH_LoadingInstruction PriorityLoad();
  }

  public enum GH_ParamAccess { item, list, tree }
  public enum GH_RuntimeMessageLevel { Blank, Remark, Warning, Error }
  public enum GH_ParameterSide { Input, Output }

  [Flags]
  public enum GH_Exposure
  {
    hidden = 0, primary = 2, secondary = 4, tertiary = 8, quarternary = 16, quinary = 32,
    senary = 64, septenary = 128, obscure = 65536
  }
}
