// Stands in for Grasshopper's point goo. A point also casts from text "x,y,z", as
// Grasshopper reads a typed point.
using System.Globalization;
using System.Linq;
using Rhino.Geometry;

namespace Grasshopper.Kernel.Types
{
  public partial class GH_Point : GH_Goo<Point3d>
  {
    public GH_Point() { }
    public GH_Point(Point3d v) : base(v) { }
    public override bool IsValid => Value.IsValid;

    public override bool CastFrom(object source)
    {
      if (source is IGH_Goo goo) source = goo.ScriptVariable();
      if (!(source is string text)) return base.CastFrom(source);
      var parts = text.Trim('{', '}', '(', ')', ' ').Split(',');
      var xyz = new double[3];
      if (parts.Length != 3 || parts.Where((p, i) => !double.TryParse(p, NumberStyles.Float, CultureInfo.InvariantCulture, out xyz[i])).Any()) return false;
      Value = new Point3d(xyz[0], xyz[1], xyz[2]);
      return true;
    }

    public override string ToString() => Value.ToString();
  }
}
