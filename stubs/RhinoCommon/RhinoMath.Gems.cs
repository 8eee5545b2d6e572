// Stands in for Rhino.RhinoMath: angle conversion and the unset value.
using System;

namespace Rhino
{
  public static partial class RhinoMath
  {
    public const double UnsetValue = -1.23432101234321e+308;
    public static double ToRadians(double degrees) => degrees * Math.PI / 180;
  }
}
