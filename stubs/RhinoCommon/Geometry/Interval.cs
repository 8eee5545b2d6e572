// Stands in for Rhino.Geometry.Interval: two numbers t0 and t1; Unset is invalid.
namespace Rhino.Geometry
{
  public partial struct Interval
  {
    public double T0 { get; set; }
    public double T1 { get; set; }
    public Interval(double t0, double t1) { T0 = t0; T1 = t1; }
    /// <summary>
    /// Unset here holds NaN at both ends, unlike RhinoCommon, which uses RhinoMath.UnsetValue.
    /// </summary>
    public static Interval Unset => new Interval(double.NaN, double.NaN);
    public bool IsValid => !double.IsNaN(T0) && !double.IsNaN(T1) && !double.IsInfinity(T0) && !double.IsInfinity(T1);
    public double Min => System.Math.Min(T0, T1);
    public double Max => System.Math.Max(T0, T1);
    public double Mid => (T0 + T1) / 2;
    public override string ToString() => System.FormattableString.Invariant($"{T0:0.###} To {T1:0.###}");
  }
}
