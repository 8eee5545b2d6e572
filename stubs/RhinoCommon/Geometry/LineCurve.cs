// Stands in for Rhino.Geometry.LineCurve: a curve of one straight segment.
namespace Rhino.Geometry
{
  public partial class LineCurve : Curve
  {
    public LineCurve(Line line) : base(new[] { line.From, line.To }) { }
  }
}
