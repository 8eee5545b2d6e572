using System.Collections.Generic;
using Rhino.Geometry;

namespace ArtisanGrasshopper.Components.Relief;

/// <summary>Collects closed curves for relief operations.</summary>
internal static class ReliefCurves
{
    /// <summary>Adds copies of the closed curves to the target; returns how many open curves were skipped.</summary>
    public static int AddClosed(IEnumerable<Curve> source, List<Curve> target)
    {
        int open = 0;
        foreach (Curve curve in source)
        {
            // Null entries are skipped without counting as open.
            if (curve is null)
                continue;
            if (!curve.IsClosed)
            {
                open++;
                continue;
            }
            // Copies are stored so later changes to the input curves do not reach the operation.
            target.Add(curve.DuplicateCurve());
        }
        return open;
    }
}
