// Stands in for the maker's jewelry geometry kernel (no registry serves it): milgrain (a row of
// small balls along a curve), its object and its record.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using ShapesKernel.Models;
using ShapesKernel.Serializers.Backend;

namespace ShapesKernel.Models
{
    public partial class Milgrain
    {
        public bool FitToEnd { get; set; } = true;
    }
}

namespace ShapesKernel.Objects
{
    public partial class MilgrainObject
    {
        private readonly Curve _curve;
        private readonly Milgrain _milgrain;
        public MilgrainObject(Curve curve, Milgrain milgrain) { _curve = curve; _milgrain = milgrain; }

        /// <summary>Balls of Diameter centred on the curve, Diameter - Overlapping apart from its start; with FitToEnd the
        /// spacing stretches or shrinks so the row ends on the curve's end (on a closed curve, so it closes evenly).</summary>
        public bool Compute(ref Brep brep)
        {
            double d = _milgrain.Diameter, step = d - _milgrain.Overlapping, length = _curve?.GetLength() ?? 0;
            if (d <= 0 || step <= 0 || length <= 0) return false;
            bool closed = _curve.IsClosed;
            int gaps = _milgrain.FitToEnd ? Math.Max(1, (int)Math.Round(length / step)) : (int)Math.Floor(length / step + 1e-9);
            if (_milgrain.FitToEnd) step = length / gaps;
            int count = closed && gaps * step > length - 1e-9 ? gaps : gaps + 1;
            var mesh = new Mesh();
            foreach (var t in Enumerable.Range(0, count).Select(i => i * step))
                mesh.Append(Mesh.CreateFromSphere(new Sphere(_curve.PointAt(t), d / 2), 12, 8));
            brep = new Brep { Mesh = mesh };
            return true;
        }
    }

    public static partial class MilgrainBackendSerializer
    {
        public static Dictionary<string, object> ToDictionary(Milgrain milgrain) => ModelRecord.Flatten(milgrain, "milgrain_");
    }
}
