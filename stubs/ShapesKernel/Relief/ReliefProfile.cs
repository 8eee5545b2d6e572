// Stands in for the kernel's relief height profiles: a named curve from the edge (t = 0) to the
// peak (t = 1), the presets, and the user's saved profile library (a JSON list of profiles).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace ShapesKernel.Relief
{
    public partial class ReliefProfile
    {
        public string Name { get; set; } = "";
        // (t, height) pairs, both 0 to 1, in increasing t.
        public List<double[]> Points { get; set; } = new List<double[]>();

        public double Evaluate(double t)
        {
            if (Points.Count < 2) return t;
            for (int i = 1; i < Points.Count; i++)
                if (t <= Points[i][0] || i == Points.Count - 1)
                {
                    double[] a = Points[i - 1], b = Points[i];
                    double f = b[0] > a[0] ? Math.Max(0, Math.Min(1, (t - a[0]) / (b[0] - a[0]))) : 1;
                    return a[1] + (b[1] - a[1]) * f;
                }
            return Points[Points.Count - 1][1];
        }

        private static ReliefProfile Sampled(string name, Func<double, double> height) => new ReliefProfile
        {
            Name = name,
            Points = Enumerable.Range(0, 33).Select(i => new[] { i / 32.0, height(i / 32.0) }).ToList()
        };

        public static ReliefProfile Round() => Sampled("Round", t => Math.Sqrt(1 - (1 - t) * (1 - t)));
        public static ReliefProfile Smooth() => Sampled("Smooth", t => t * t * (3 - 2 * t));
        public static ReliefProfile Chamfer() => Sampled("Chamfer", t => t);
        public static ReliefProfile Plateau() => Sampled("Plateau", t => Math.Min(1, 4 * t));

        public static IEnumerable<ReliefProfile> Presets() => new[] { Round(), Smooth(), Chamfer(), Plateau() };
    }

    public static partial class ReliefProfileLibrary
    {
        public static List<ReliefProfile> Load(string path) =>
            JsonConvert.DeserializeObject<List<ReliefProfile>>(File.ReadAllText(path)) ?? new List<ReliefProfile>();
    }
}
