// Stands in for the maker's jewelry geometry kernel (no registry serves it): the ring resizer. The
// ring's axis is Y and its head on top (+Z), as the kernel lays rings out.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ShapesKernel.Models
{
    public enum ResizeMode { Uniform, Variable }

    public partial class ResizerShank
    {
        public double RingDistance { get; set; } = 30;
    }

    public partial class ResizerIdentifier
    {
        public bool Enable { get; set; }
        public string RingReference { get; set; } = "";
        public double FontSize { get; set; } = 1.2;
        public double Diameter { get; set; } = 5;
        public double Thickness { get; set; } = 0.8;
        public double Offset { get; set; } = 1;
        public double MoveInZ { get; set; }
    }

    public partial class ResizerSprue : SprueSingle
    {
        public bool Enable { get; set; }
    }

    public partial class Resizer
    {
        public ResizeMode Mode { get; set; } = ResizeMode.Uniform;
        public double Angle { get; set; } = 60;
        public bool ForceBoolean { get; set; }
        public ResizerShank Shank { get; set; } = new ResizerShank();
        public ResizerIdentifier Identifier { get; set; } = new ResizerIdentifier();
        public ResizerSprue Sprue { get; set; } = new ResizerSprue();
    }
}

namespace ShapesKernel.Objects
{
    using ShapesKernel.Models;

    // Uniform scales the ring about its centre by to/from. Variable moves every point out from the
    // centre by the radius change (the band keeps its thickness), except the top band within Angle,
    // which only rises by it. The tag is a disc beside the ring (+X), the sprue a single sprue under it.
    public partial class ResizerObject
    {
        private readonly Mesh _ring;
        private readonly double _from, _to;
        private readonly Resizer _model;

        public ResizerObject(Mesh ring, double fromDiameter, double toDiameter, Resizer model)
        {
            if (fromDiameter <= 0 || toDiameter <= 0) throw new ArgumentException("Diameters must be > 0.");
            _ring = ring; _from = fromDiameter; _to = toDiameter; _model = model;
        }

        public bool Compute(string name, out Mesh resized, out Mesh sprue, out Mesh identifier, out Mesh joined, out List<Curve> textCurves)
        {
            resized = sprue = identifier = joined = null;
            textCurves = new List<Curve>();
            if (_ring == null || !_ring.IsClosed) return false;
            var c = _ring.GetBoundingBox(true).Center;
            resized = _ring.DuplicateMesh();
            if (_model.Mode == ResizeMode.Uniform)
                resized.Transform(Transform.Scale(c, _to / _from));
            else
            {
                double grow = (_to - _from) / 2, half = _model.Angle / 2 * Math.PI / 180;
                for (int i = 0; i < resized.Vertices.Count; i++)
                {
                    var p = resized.Vertices[i];
                    double x = p.X - c.X, z = p.Z - c.Z, r = Math.Sqrt(x * x + z * z);
                    bool head = Math.Abs(Math.Atan2(x, z)) <= half;
                    double k = head || r == 0 ? 1 : (r + grow) / r;
                    resized.Vertices[i] = new Point3f((float)(c.X + x * k), p.Y, (float)(c.Z + z * k + (head ? grow : 0)));
                }
            }
            var box = resized.GetBoundingBox(true);
            var id = _model.Identifier;
            if (id.Enable)
            {
                var at = new Point3d(box.Max.X + id.Offset + id.Diameter / 2, box.Center.Y, box.Center.Z + id.MoveInZ);
                identifier = SprueShapes.Rod(SprueShapes.At(at, 0, -id.Thickness / 2, 0), SprueShapes.At(at, 0, id.Thickness / 2, 0), id.Diameter, id.Diameter);
            }
            if (_model.Sprue.Enable)
            {
                var foot = new Point3d(box.Center.X, box.Center.Y, box.Min.Z - _model.Sprue.Height);
                new SprueSingleObject(resized, foot, _model.Sprue).Compute(out sprue, out Brep _);
            }
            joined = Mesh.CreateBooleanUnion(new[] { resized, identifier, sprue }.Where(m => m != null))[0];
            if (_model.ForceBoolean) { resized = joined; identifier = null; sprue = null; }
            return true;
        }
    }
}
