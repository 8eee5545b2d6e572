// Stands in for Grasshopper's IGH_DataAccess: reading an input by its name.
using System;
using System.Linq;

namespace Grasshopper.Kernel
{
  public partial interface IGH_DataAccess
  {
    bool GetData<T>(string name, ref T destination);
  }

  internal sealed partial class GH_DataAccess
  {
    public bool GetData<T>(string name, ref T destination)
    {
      int index = _component.Params.Input.FindIndex(p => p.Name == name);
      if (index < 0) throw new ArgumentException("No input named " + name);
      return GetData(index, ref destination);
    }
  }
}
