// Stands in for the maker's jewelry geometry kernel (no registry serves it): the baguette and the
// cabochon built from their models as stacked outlines (MeshShapes.Loft) and placed on the plane.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using ShapesKernel.Models;

namespace ShapesKernel.Objects
{
    public partial class BaguetteObject
    {
        private readonly Baguette _stone;
        private readonly Plane _plane;
        public BaguetteObject(Baguette stone, Plane plane) { _stone = stone; _plane = plane; }

        /// <summary>Length along the plane's Y (top width at +Y), girdle between z = 0 and -girdle, table above, culet below;
        /// the level named by AlignmentVertical sits on the plane, then MoveInZ and Angle apply.</summary>
        public bool Compute(ref Mesh mesh)
        {
            var s = _stone;
            double width = Math.Max(s.TopWidth, s.BottomWidth);
            if (s.Length <= 0 || s.TopWidth <= 0 || s.BottomWidth <= 0 || s.DepthPercentage <= 0) return false;
            double parts = s.CrownDepth + s.GirdleDepth + s.PavilionDepth;
            if (parts <= 0) return false;
            double depth = width * s.DepthPercentage / 100, crown = depth * s.CrownDepth / parts, girdle = depth * s.GirdleDepth / parts, pavilion = depth * s.PavilionDepth / parts;
            var outline = new List<Point3d>
            {
                new Point3d(s.BottomWidth / 2, -s.Length / 2, 0), new Point3d(s.TopWidth / 2, s.Length / 2, 0),
                new Point3d(-s.TopWidth / 2, s.Length / 2, 0), new Point3d(-s.BottomWidth / 2, -s.Length / 2, 0),
            };
            double table = s.TablePercentage / 100.0;
            var culet = MeshShapes.Scale(outline, s.PavilionScale, Math.Min(1, s.CuletLength / s.Length), -girdle - pavilion);
            var top = MeshShapes.Scale(outline, table, table, crown);
            mesh = MeshShapes.Loft(new IList<Point3d>[]
            {
                new[] { MeshShapes.Centre(culet) }, culet, MeshShapes.Scale(outline, 1, 1, -girdle), outline, top, new[] { MeshShapes.Centre(top) },
            });
            string align = (s.AlignmentVertical ?? string.Empty).Trim().ToLowerInvariant();
            double lift = (align == "table" ? -crown : align == "culet" ? girdle + pavilion : 0) + s.MoveInZ;
            mesh.Transform(Transform.Rotation(Rhino.RhinoMath.ToRadians(s.Angle), Vector3d.ZAxis, Point3d.Origin) * Transform.Translation(0, 0, lift));
            MeshShapes.Place(mesh, _plane);
            return true;
        }
    }

    public partial class CabochonObject
    {
        private readonly Cabochon _cabochon;
        private readonly Plane _plane;
        public CabochonObject(Cabochon cabochon, Plane plane) { _cabochon = cabochon; _plane = plane; }

        /// <summary>A girdle band of GirdleHeight (narrowing by GirdleAngle) under a dome of height Z; flat-tip types stop the dome
        /// at a flat top, buffed tips are half as high, double bevels add a pavilion below (its angle Angle, 30 degrees when 0).
        /// X is the radius for Round, else the width; Y the length.</summary>
        public bool Compute(ref Brep brep)
        {
            var c = _cabochon;
            double sx = c.Shape == CabochonShape.Round ? 2 * c.X : c.X, sy = c.Shape == CabochonShape.Round ? 2 * c.X : c.Y;
            if (sx <= 0 || sy <= 0 || c.Z <= 0) return false;
            var kind = c.Shape switch
            {
                CabochonShape.Rectangular => OutlineKind.Cushion, CabochonShape.Heart => OutlineKind.Heart, CabochonShape.Pear => OutlineKind.Pear,
                CabochonShape.Marquise => OutlineKind.Marquise, CabochonShape.Diamond => OutlineKind.Rhombus, _ => OutlineKind.Ellipse,
            };
            var outline = MeshShapes.Outline(kind, sx, sy);
            string type = c.Type.ToString();
            double dome = type.StartsWith("Buffed") ? c.Z / 2 : c.Z, stop = type.StartsWith("Flat") ? Math.PI / 3 : Math.PI / 2;
            double shrink = 1 - Math.Tan(Rhino.RhinoMath.ToRadians(c.GirdleAngle)) * c.GirdleHeight / (Math.Min(sx, sy) / 2);
            var rings = new List<IList<Point3d>>();
            if (type.EndsWith("DoubleBevel"))
            {
                double angle = Rhino.RhinoMath.ToRadians(c.Angle > 0 ? c.Angle : 30);
                rings.Add(new[] { new Point3d(0, 0, -Math.Tan(angle) * Math.Min(sx, sy) / 2) });
            }
            else rings.Add(new[] { Point3d.Origin });
            rings.Add(MeshShapes.Scale(outline, shrink, shrink, 0));
            for (int k = 0; k <= 6; k++)
            {
                double a = stop * k / 6;
                rings.Add(MeshShapes.Scale(outline, Math.Cos(a), Math.Cos(a), c.GirdleHeight + dome * Math.Sin(a)));
            }
            if (stop < Math.PI / 2) rings.Add(new[] { new Point3d(0, 0, c.GirdleHeight + dome * Math.Sin(stop)) });
            else rings[rings.Count - 1] = new[] { new Point3d(0, 0, c.GirdleHeight + dome) };
            brep = new Brep { Mesh = MeshShapes.Place(MeshShapes.Loft(rings), _plane) };
            return true;
        }
    }
}
