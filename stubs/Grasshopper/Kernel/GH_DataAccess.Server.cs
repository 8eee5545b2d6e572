// Stands in for Grasshopper's rule that an item output set twice in one solve keeps the last value
// (the server tools clear their GLB output first and set it again at the end).
using System.Collections.Generic;

namespace Grasshopper.Kernel
{
  internal sealed partial class GH_DataAccess
  {
    /// <summary>Outputs given an item in the current solve.</summary>
    private readonly HashSet<int> _setThisSolve = new HashSet<int>();
  }
}
