// Stands in for the Rhino.Geometry.Curve members the gems-on-curves components call: the tangent at a
// parameter, reversing, and a parameter from a normalised one.
namespace Rhino.Geometry
{
  public partial class Curve
  {
    /// <summary>The unit direction of the polyline segment at the parameter (arc length).</summary>
    public Vector3d TangentAt(double t)
    {
      for (int i = 1; i < Points.Count; i++)
      {
        double s = (Points[i] - Points[i - 1]).Length;
        if (s <= 0) continue;
        if (t <= s || i == Points.Count - 1) { var d = Points[i] - Points[i - 1]; d.Unitize(); return d; }
        t -= s;
      }
      return new Vector3d(0, 0, 0);
    }

    public bool Reverse() { Points.Reverse(); return true; }
  }

  public partial struct Interval
  {
    /// <summary>The parameter at the normalised position (0 at T0, 1 at T1).</summary>
    public double ParameterAt(double normalizedParameter) => T0 + (T1 - T0) * normalizedParameter;
  }

  public partial struct Vector3d
  {
    public void Reverse() => this = new Vector3d(-X, -Y, -Z);
  }
}
