// Stands in for the maker's jewelry geometry kernel (no registry serves it): the rope (threads
// twisted along a curve), its object and its record.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using ShapesKernel.Models;
using ShapesKernel.Serializers.Backend;

namespace ShapesKernel.Models
{
    public partial class Rope
    {
        public bool Infinite { get; set; } = true;
    }
}

namespace ShapesKernel.Objects
{
    public partial class RopeObject
    {
        private const int StepsPerTurn = 16;
        private readonly Curve _curve;
        private readonly Rope _rope;
        public RopeObject(Curve curve, Rope rope) { _curve = curve; _rope = rope; }

        /// <summary>Threads tubes of Diameter, their centres Width / 2 from the curve, each turning Turns times around it over
        /// its length, spread evenly around. On a closed curve an Infinite rope closes on itself; otherwise the threads are capped at the ends.</summary>
        public bool Compute(out Brep brep)
        {
            brep = null;
            var r = _rope;
            double length = _curve?.GetLength() ?? 0;
            if (r.Diameter <= 0 || r.Width < 0 || r.Threads < 1 || r.Turns < 0 || length <= 0) return false;
            bool closed = _curve.IsClosed && r.Infinite;
            int steps = Math.Max(32, r.Turns * StepsPerTurn);
            var path = Enumerable.Range(0, closed ? steps : steps + 1).Select(k => _curve.PointAt(length * k / steps)).ToList();
            var frames = AccessoryShapes.Frames(path, closed);
            var mesh = new Mesh();
            for (int i = 0; i < r.Threads; i++)
            {
                var thread = frames.Select((f, k) =>
                {
                    double a = 2 * Math.PI * ((double)r.Turns * k / steps + (double)i / r.Threads);
                    return f.Origin + f.XAxis * (r.Width / 2 * Math.Cos(a)) + f.YAxis * (r.Width / 2 * Math.Sin(a));
                }).ToList();
                mesh.Append(AccessoryShapes.Pipe(thread, r.Diameter / 2, closed));
            }
            brep = new Brep { Mesh = mesh };
            return true;
        }
    }

    public static partial class RopeBackendSerializer
    {
        /// <summary>The rope's record; its thread count goes under rope_number_of_threads, the key the Rope Reader reads.</summary>
        public static Dictionary<string, object> ToDictionary(Rope rope)
        {
            var record = ModelRecord.Flatten(rope, "rope_");
            record["rope_number_of_threads"] = record["rope_threads"];
            record.Remove("rope_threads");
            return record;
        }
    }
}
