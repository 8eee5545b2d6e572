// Stands in for Rhino.Geometry.Interval: a parameter range.
namespace Rhino.Geometry
{
  public partial struct Interval
  {
    public Interval(double t0, double t1) { T0 = t0; T1 = t1; }
    public double T0 { get; set; }
    public double T1 { get; set; }
    public double Mid => (T0 + T1) / 2;
  }
}
