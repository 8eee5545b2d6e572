/*
 * Grasshopper utility components for gem layouts. Each component returns before reading input when
 * ArtisanLicense.Require fails, then reads the wrapped gems through GemUtil.ReadGems and writes
 * lists to its outputs. GemUtil resolves a gem's plane, reading an unset plane as world XY, and
 * maps gems or girdle curves from world XY onto a plane. The collision, curve, prong-centre and
 * offset components build geometry from those planes, meshes and curves. The flip and rotate
 * components make new gems on a changed plane and mesh them, and the colour component rounds each
 * width to 0.05 and looks it up in a fixed palette.
 */
using Grasshopper.Kernel;

namespace ArtisanGrasshopper.Components.Gems.Utilities;

/// <summary>
/// Shared helpers for the gem utility components.
/// </summary>
internal static class GemUtil
{
    /// <summary>
    /// Collects the gems from list input index, or returns an empty list when nothing is supplied.
    /// Wrappers that are null or hold no gem are dropped, so indices into the result count only the
    /// surviving gems and can differ from input positions.
    /// </summary>
    public static System.Collections.Generic.List<ShapesKernel.Gems.GemObject> ReadGems(Grasshopper.Kernel.IGH_DataAccess DA, int index)
    {
        var wrappers = new System.Collections.Generic.List<GH_GemObject>();
        var gems = new System.Collections.Generic.List<ShapesKernel.Gems.GemObject>();
        if (!DA.GetDataList(index, wrappers)) return gems;
        foreach (var wrapper in wrappers)
            if (wrapper?.Value is { } gem) gems.Add(gem);
        return gems;
    }

    /// <summary>
    /// Wraps a copy of the gem placed on another plane.
    /// </summary>
    public static GH_GemObject OnPlane(ShapesKernel.Gems.GemObject gem, Rhino.Geometry.Plane plane)
    {
        // The transform goes straight from world XY to the new plane, so any earlier GemTransform
        // is replaced rather than composed with the new placement.
        var moved = new ShapesKernel.Gems.GemObject(gem.GemTemplate, gem.Gem) { Plane = plane, GemTransform = Rhino.Geometry.Transform.PlaneToPlane(Rhino.Geometry.Plane.WorldXY, plane) };
        return new GH_GemObject(moved);
    }

    /// <summary>
    /// An unset plane is read as world XY, so a gem that was never placed counts as sitting at the
    /// origin. Every component gets a gem's position through this.
    /// </summary>
    public static Rhino.Geometry.Plane PlaneOf(ShapesKernel.Gems.GemObject gem)
        => gem.Plane == Rhino.Geometry.Plane.Unset ? Rhino.Geometry.Plane.WorldXY : gem.Plane;

    /// <summary>
    /// Returns null when the gem yields no curve. Otherwise the transform is applied in place to
    /// the returned curve, moving it from world XY onto the gem's plane.
    /// </summary>
    public static Rhino.Geometry.Curve? GirdleCurve(ShapesKernel.Gems.GemObject gem)
    {
        var curve = gem.GetCurve();
        if (curve is null) return null;
        curve.Transform(Rhino.Geometry.Transform.PlaneToPlane(Rhino.Geometry.Plane.WorldXY, PlaneOf(gem)));
        return curve;
    }
}

/// <summary>
/// Which gems touch each other, found by intersecting their meshes.
/// </summary>
public class GemCollisionsComponent : GH_Component
{
    public GemCollisionsComponent()
        : base("Gem Collisions", "Gem Collisions", "Finds the pairs of gems whose meshes intersect", "Diamonds", "Utilities") { }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
        => pManager.AddParameter(new Param_GemObject(), "Gems", "Gems", "Gems to check", GH_ParamAccess.list);

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddBooleanParameter("Collides", "Collides", "Per gem: true when it intersects another gem", GH_ParamAccess.list);
        pManager.AddIntegerParameter("Pairs A", "A", "First index of each colliding pair", GH_ParamAccess.list);
        pManager.AddIntegerParameter("Pairs B", "B", "Second index of each colliding pair", GH_ParamAccess.list);
        pManager.AddIntegerParameter("Count", "N", "Number of colliding pairs", GH_ParamAccess.item);
    }

    protected override void SolveInstance(Grasshopper.Kernel.IGH_DataAccess DA)
    {
        // When the licence check fails, the solve stops here and no output is set.
        if (!ArtisanLicense.Require(this)) return;
        var gems = GemUtil.ReadGems(DA, 0);

        var meshes = new System.Collections.Generic.List<Rhino.Geometry.Mesh?>();
        var boxes = new System.Collections.Generic.List<Rhino.Geometry.BoundingBox>();
        foreach (var gem in gems)
        {
            Rhino.Geometry.Mesh? mesh = null;
            // A gem whose meshing throws keeps a null entry, so meshes and boxes stay
            // index-aligned with gems and the loops below can skip it.
            try { mesh = gem.GetMesh(); } catch { }
            meshes.Add(mesh);
            // An empty box stands in for a missing mesh. It is never tested, because the null
            // checks run first.
            boxes.Add(mesh?.GetBoundingBox(false) ?? Rhino.Geometry.BoundingBox.Empty);
        }

        var collides = new bool[gems.Count];
        var pairsA = new System.Collections.Generic.List<int>();
        var pairsB = new System.Collections.Generic.List<int>();

        // Each unordered pair is visited once with i below j, so n gems cost n(n-1)/2 checks; 4
        // gems give 6 pairs.
        for (int i = 0; i < gems.Count; i++)
        {
            if (meshes[i] is null) continue;
            for (int j = i + 1; j < gems.Count; j++)
            {
                if (meshes[j] is null) continue;
                // Boxes that do not overlap give an invalid intersection box, so the slower mesh
                // test runs only for pairs that could touch.
                if (!Rhino.Geometry.BoundingBox.Intersection(boxes[i], boxes[j]).IsValid) continue;
                var lines = Rhino.Geometry.Intersect.Intersection.MeshMeshFast(meshes[i], meshes[j]);
                // Any intersection polyline counts as a collision. A null or empty result means
                // the meshes do not cross.
                if (lines is null || lines.Length == 0) continue;
                // Both gems are flagged, and the pair is recorded once with the lower index in
                // Pairs A.
                collides[i] = collides[j] = true;
                pairsA.Add(i);
                pairsB.Add(j);
            }
        }

        DA.SetDataList(0, collides);
        DA.SetDataList(1, pairsA);
        DA.SetDataList(2, pairsB);
        // This counts pairs, not colliding gems: three gems that all touch give 3 pairs, with all
        // three Collides flags true.
        DA.SetData(3, pairsA.Count);
        Message = pairsA.Count == 0 ? "clean" : $"{pairsA.Count} collisions";
    }

    public override bool IsPreviewCapable => false;
    public override Grasshopper.Kernel.GH_Exposure Exposure => Grasshopper.Kernel.GH_Exposure.primary;
    protected override System.Drawing.Bitmap Icon => ArtisanGrasshopper.Properties.Resources.GEM_UTIL_COLLISION;
    /// <summary>
    /// Grasshopper finds saved instances by this id, so it must not change. The components here
    /// differ only in its last digit.
    /// </summary>
    public override System.Guid ComponentGuid => new System.Guid("D9C2E5A8-4B7F-4A13-9E6D-2F8B1C4A7D81");
}

/// <summary>
/// An interpolated curve running through the gem centres, in the order given — the
/// spine of a row of stones.
/// </summary>
public class CurveFromGemsComponent : GH_Component
{
    public CurveFromGemsComponent()
        : base("Curve From Gems", "Curve From Gems", "Interpolated curve through the gem centres, in the order given", "Diamonds", "Utilities") { }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        pManager.AddParameter(new Param_GemObject(), "Gems", "Gems", "Gems, in order", GH_ParamAccess.list);
        pManager.AddIntegerParameter("Degree", "Degree", "Curve degree", GH_ParamAccess.item, 3);
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddCurveParameter("Curve", "Curve", "Curve through the centres", GH_ParamAccess.item);
        pManager.AddPointParameter("Centers", "Centers", "Gem centres", GH_ParamAccess.list);
    }

    protected override void SolveInstance(Grasshopper.Kernel.IGH_DataAccess DA)
    {
        if (!ArtisanLicense.Require(this)) return;
        var gems = GemUtil.ReadGems(DA, 0);
        int degree = 3;
        // Degree stays 3 when the input is empty.
        DA.GetData(1, ref degree);

        var points = new System.Collections.Generic.List<Rhino.Geometry.Point3d>();
        // A gem's centre is its plane origin, which is the world origin for an unset plane.
        foreach (var gem in gems) points.Add(GemUtil.PlaneOf(gem).Origin);
        // Centres are written before the count check, so they appear even when too few gems stop
        // the curve.
        DA.SetDataList(1, points);

        if (points.Count < 2)
        {
            AddRuntimeMessage(Grasshopper.Kernel.GH_RuntimeMessageLevel.Warning, "At least two gems are needed.");
            return;
        }
        // Values below 1 are raised to 1. The interpolation can still return null, which is
        // handled below.
        var curve = Rhino.Geometry.Curve.CreateInterpolatedCurve(points, System.Math.Max(1, degree));
        if (curve is null)
        {
            AddRuntimeMessage(Grasshopper.Kernel.GH_RuntimeMessageLevel.Warning, "Could not interpolate a curve through the centres.");
            return;
        }
        DA.SetData(0, curve);
    }

    public override bool IsPreviewCapable => false;
    public override Grasshopper.Kernel.GH_Exposure Exposure => Grasshopper.Kernel.GH_Exposure.primary;
    protected override System.Drawing.Bitmap Icon => ArtisanGrasshopper.Properties.Resources.GEM_UTIL_CURVE_FROM_GEMS;
    public override System.Guid ComponentGuid => new System.Guid("D9C2E5A8-4B7F-4A13-9E6D-2F8B1C4A7D82");
}

/// <summary>
/// The circle that fits between three neighbouring gems, so a prong can be built at
/// that point.
/// </summary>
public class CenterBetweenGemsComponent : GH_Component
{
    public CenterBetweenGemsComponent()
        : base("Center Between Gems", "Center Between", "Circles tangent to every three neighbouring gems: where the shared prongs go", "Diamonds", "Utilities") { }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        pManager.AddParameter(new Param_GemObject(), "Gems", "Gems", "Gems", GH_ParamAccess.list);
        pManager.AddNumberParameter("Triangle Factor", "Factor", "How unequal a triangle of gems may be to still count as neighbours (0-1)", GH_ParamAccess.item, 0.2);
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddCircleParameter("Circles", "Circles", "Tangent circles between neighbouring gems", GH_ParamAccess.list);
        pManager.AddPointParameter("Centers", "Centers", "Their centres", GH_ParamAccess.list);
    }

    protected override void SolveInstance(Grasshopper.Kernel.IGH_DataAccess DA)
    {
        if (!ArtisanLicense.Require(this)) return;
        var gems = GemUtil.ReadGems(DA, 0);
        double factor = 0.2;
        // The factor stays 0.2 when the input is empty.
        DA.GetData(1, ref factor);

        // Work on each stone's own centre plane, skipping stones at the same centre.
        var centers = new System.Collections.Generic.List<Rhino.Geometry.Plane>();
        var diameters = new System.Collections.Generic.List<double>();
        foreach (var gem in gems)
        {
            var plane = GemUtil.PlaneOf(gem);
            // When centres coincide, the first stone and its size are kept. This keeps zero-length
            // sides out of the triangle fit.
            bool duplicate = false;
            foreach (var kept in centers)
                if (kept.Origin.DistanceTo(plane.Origin) < 1e-6) { duplicate = true; break; }
            if (duplicate) continue;
            centers.Add(plane);
            // SizeX is read as the diameter. The centers and diameters lists stay index-aligned.
            diameters.Add(gem.Gem.SizeX);
        }

        int count = centers.Count;
        var pts = new Rhino.Geometry.Point3d[count];
        var circles = new Rhino.Geometry.NurbsCurve[count];
        for (int i = 0; i < count; i++)
        {
            pts[i] = centers[i].Origin;
            // Each girdle is modelled as a circle on the stone's own plane with radius SizeX/2.
            // TryProngCircle refits against these curves.
            circles[i] = new Rhino.Geometry.Circle(centers[i], diameters[i] / 2.0).ToNurbsCurve();
        }

        var prongs = new System.Collections.Generic.List<Rhino.Geometry.Circle>();
        for (int i = 0; i < count; i++)
            for (int j = i + 1; j < count; j++)
            {
                // Stones count as neighbours when their centre distance is below the sum of their
                // diameters: two 1.0 stones 1.5 apart pass, but 2.0 apart do not. The pair is
                // tested before the k loop, so distant pairs never enter it.
                if (pts[i].DistanceTo(pts[j]) >= diameters[i] + diameters[j]) continue;
                // Triples are visited with i<j<k, so each is tried once, and all three sides must
                // pass the neighbour test.
                for (int k = j + 1; k < count; k++)
                {
                    if (pts[i].DistanceTo(pts[k]) >= diameters[i] + diameters[k]) continue;
                    if (pts[j].DistanceTo(pts[k]) >= diameters[j] + diameters[k]) continue;
                    if (!TryProngCircle(i, j, k, pts, diameters, circles, factor, out var prong)) continue;

                    // Adjacent triples can yield the same prong, so a circle whose centre lies
                    // within 1e-3 of one already kept is dropped.
                    bool duplicate = false;
                    foreach (var kept in prongs)
                        if (kept.Center.DistanceTo(prong.Center) < 1e-3) { duplicate = true; break; }
                    if (!duplicate) prongs.Add(prong);
                }
            }

        DA.SetDataList(0, prongs);
        var outCenters = new System.Collections.Generic.List<Rhino.Geometry.Point3d>();
        foreach (var circle in prongs) outCenters.Add(circle.Center);
        DA.SetDataList(1, outCenters);
        Message = $"{prongs.Count} centers";
    }

    /// <summary>
    /// One circle tangent to three gems: first fitted tangent to the three lines joining
    /// their centres, then refitted tangent to each gem's girdle circle.
    /// </summary>
    private static bool TryProngCircle(int i, int j, int k,
        Rhino.Geometry.Point3d[] centers, System.Collections.Generic.IList<double> diameters, Rhino.Geometry.NurbsCurve[] circles,
        double factor, out Rhino.Geometry.Circle circle)
    {
        // On every failure the out parameter holds Unset.
        circle = Rhino.Geometry.Circle.Unset;

        // A very unequal triangle is not a prong between neighbours — skip it.
        double d1 = centers[i].DistanceTo(centers[j]);
        double d2 = centers[i].DistanceTo(centers[k]);
        double d3 = centers[j].DistanceTo(centers[k]);
        double min = System.Math.Min(d1, System.Math.Min(d2, d3));
        double max = System.Math.Max(d1, System.Math.Max(d2, d3));
        // Rejection needs both conditions: the sides spread by more than factor times the longest
        // side, and the longest side exceeds 1.2 times every diameter. For sides 1.0, 1.0, 1.5 and
        // factor 0.2, the spread 0.5 exceeds 0.3. With 1.0 stones, 1.5 exceeds 1.2 and the triple
        // is dropped; with 1.3 stones, 1.5 is under 1.56 and the triple is kept.
        if ((max - min) > max * factor && max > diameters[i] * 1.2 && max > diameters[j] * 1.2 && max > diameters[k] * 1.2)
            return false;

        var l1 = new Rhino.Geometry.Line(centers[i], centers[j]).ToNurbsCurve();
        var l2 = new Rhino.Geometry.Line(centers[i], centers[k]).ToNurbsCurve();
        var l3 = new Rhino.Geometry.Line(centers[j], centers[k]).ToNurbsCurve();
        // The fit is tangent to the three sides of the centre triangle, seeded at their midpoints,
        // and only gives a starting circle.
        var guess = Rhino.Geometry.Circle.TryFitCircleTTT(l1, l2, l3, l1.Domain.Mid, l2.Domain.Mid, l3.Domain.Mid);
        if (!guess.IsValid) return false;

        // Snap onto each gem so the prong is tangent to all three.
        circles[i].ClosestPoint(guess.Center, out double t1);
        circles[j].ClosestPoint(guess.Center, out double t2);
        circles[k].ClosestPoint(guess.Center, out double t3);
        // If either fit is invalid, the triple is rejected without output.
        var fitted = Rhino.Geometry.Circle.TryFitCircleTTT(circles[i], circles[j], circles[k], t1, t2, t3);
        if (!fitted.IsValid) return false;

        circle = fitted;
        return true;
    }

    public override bool IsPreviewCapable => false;
    public override Grasshopper.Kernel.GH_Exposure Exposure => Grasshopper.Kernel.GH_Exposure.primary;
    protected override System.Drawing.Bitmap Icon => ArtisanGrasshopper.Properties.Resources.GEM_UTIL_CENTER_BETWEEN;
    public override System.Guid ComponentGuid => new System.Guid("D9C2E5A8-4B7F-4A13-9E6D-2F8B1C4A7D83");
}

/// <summary>
/// The gem's girdle edge pushed outwards or drawn in on the gem plane.
/// </summary>
public class GemOffsetComponent : GH_Component
{
    public GemOffsetComponent()
        : base("Gem Offset", "Gem Offset", "Girdle curve of each gem offset outwards (or inwards with a negative value) on the gem plane", "Diamonds", "Utilities") { }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        pManager.AddParameter(new Param_GemObject(), "Gems", "Gems", "Gems", GH_ParamAccess.list);
        pManager.AddNumberParameter("Offset", "Offset", "Offset distance (negative = inwards)", GH_ParamAccess.item, 0.3);
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddCurveParameter("Curves", "Curves", "Offset curves, one per gem", GH_ParamAccess.list);
        pManager.AddCurveParameter("Girdles", "Girdles", "Girdle curves, one per gem", GH_ParamAccess.list);
    }

    protected override void SolveInstance(Grasshopper.Kernel.IGH_DataAccess DA)
    {
        if (!ArtisanLicense.Require(this)) return;
        var gems = GemUtil.ReadGems(DA, 0);
        double offset = 0.3;
        DA.GetData(1, ref offset);
        // Without an active document the tolerance falls back to 0.001. It serves both as the
        // offset tolerance and as the distance below which no offset is made.
        double tolerance = Rhino.RhinoDoc.ActiveDoc?.ModelAbsoluteTolerance ?? 0.001;

        var curves = new System.Collections.Generic.List<Rhino.Geometry.Curve>();
        var girdles = new System.Collections.Generic.List<Rhino.Geometry.Curve>();
        int failed = 0;
        foreach (var gem in gems)
        {
            var girdle = GemUtil.GirdleCurve(gem);
            if (girdle is null) { failed++; continue; }
            // The girdle is added before the offset is tried. When an offset fails, Girdles holds
            // more curves than Curves and the two lists no longer line up by index.
            girdles.Add(girdle);

            var plane = GemUtil.PlaneOf(gem);
            // Offsetting follows the orientation of the supplied plane, so flip the
            // plane when it points against the girdle's own plane.
            if (girdle.TryGetPlane(out var girdlePlane) && girdlePlane.ZAxis.IsParallelTo(plane.ZAxis) == -1) plane.Flip();

            // An offset smaller than the tolerance, such as 0 or 0.0005 with the 0.001 fallback,
            // passes the girdle itself through, so the same curve appears in both outputs.
            var result = System.Math.Abs(offset) < tolerance
                ? new[] { girdle }
                : girdle.Offset(plane, offset, tolerance, Rhino.Geometry.CurveOffsetCornerStyle.Sharp);
            // A null result, or one that splits into several pieces, counts as a failure. Curves
            // therefore gets exactly one curve per gem that succeeds.
            if (result is null || result.Length != 1) { failed++; continue; }
            curves.Add(result[0]);
        }
        // Failed gems are reported as one warning with their count, and the outputs are still set.
        if (failed > 0) AddRuntimeMessage(Grasshopper.Kernel.GH_RuntimeMessageLevel.Warning, $"{failed} gem(s) could not be offset.");
        DA.SetDataList(0, curves);
        DA.SetDataList(1, girdles);
    }

    public override bool IsPreviewCapable => false;
    public override Grasshopper.Kernel.GH_Exposure Exposure => Grasshopper.Kernel.GH_Exposure.primary;
    protected override System.Drawing.Bitmap Icon => ArtisanGrasshopper.Properties.Resources.GEM_UTIL_OFFSET;
    public override System.Guid ComponentGuid => new System.Guid("D9C2E5A8-4B7F-4A13-9E6D-2F8B1C4A7D84");
}

/// <summary>
/// The same gem with its table pointing the other way.
/// </summary>
public class GemsFlipComponent : GH_Component
{
    public GemsFlipComponent()
        : base("Gems Flip", "Gems Flip", "Flips the plane of each gem (table pointing the other way)", "Diamonds", "Utilities") { }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
        => pManager.AddParameter(new Param_GemObject(), "Gems", "Gems", "Gems", GH_ParamAccess.list);

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddParameter(new Param_GemObject(), "Gems", "Gems", "Flipped gems", GH_ParamAccess.list);
        pManager.AddMeshParameter("Meshes", "Meshes", "Flipped gem meshes", GH_ParamAccess.list);
    }

    protected override void SolveInstance(Grasshopper.Kernel.IGH_DataAccess DA)
    {
        if (!ArtisanLicense.Require(this)) return;
        var gems = GemUtil.ReadGems(DA, 0);

        var outGems = new System.Collections.Generic.List<GH_GemObject>();
        var meshes = new System.Collections.Generic.List<Rhino.Geometry.Mesh>();
        foreach (var gem in gems)
        {
            var plane = GemUtil.PlaneOf(gem);
            // Plane.Flip swaps the X and Y axes and reverses Z, so the centre stays put while the
            // table faces the other way. The plane is a struct copy, so the input gem's Plane is
            // not touched.
            plane.Flip();
            var moved = GemUtil.OnPlane(gem, plane);
            outGems.Add(moved);
            Rhino.Geometry.Mesh? mesh = null;
            // A mesh that throws or comes back null is left out. Meshes can therefore be shorter
            // than Gems and is not index-aligned with it.
            try { mesh = moved.Value.GetMesh(); } catch { }
            if (mesh is not null) meshes.Add(mesh);
        }
        DA.SetDataList(0, outGems);
        DA.SetDataList(1, meshes);
    }

    public override Grasshopper.Kernel.GH_Exposure Exposure => Grasshopper.Kernel.GH_Exposure.primary;
    protected override System.Drawing.Bitmap Icon => ArtisanGrasshopper.Properties.Resources.GEM_UTIL_FLIP;
    public override System.Guid ComponentGuid => new System.Guid("D9C2E5A8-4B7F-4A13-9E6D-2F8B1C4A7D85");
}

/// <summary>
/// The same gem with its table rotated about its own axis.
/// </summary>
public class RotateGemsComponent : GH_Component
{
    public RotateGemsComponent()
        : base("Rotate Gems", "Rotate Gems", "Rotates each gem about its own axis (positive = left, negative = right)", "Diamonds", "Utilities") { }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        pManager.AddParameter(new Param_GemObject(), "Gems", "Gems", "Gems", GH_ParamAccess.list);
        pManager.AddNumberParameter("Angle", "Angle", "Rotation angle (degrees)", GH_ParamAccess.item, 45.0);
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddParameter(new Param_GemObject(), "Gems", "Gems", "Rotated gems", GH_ParamAccess.list);
        pManager.AddMeshParameter("Meshes", "Meshes", "Rotated gem meshes", GH_ParamAccess.list);
    }

    protected override void SolveInstance(Grasshopper.Kernel.IGH_DataAccess DA)
    {
        if (!ArtisanLicense.Require(this)) return;
        var gems = GemUtil.ReadGems(DA, 0);
        double angle = 45.0;
        // The angle stays 45 degrees when the input is empty.
        DA.GetData(1, ref angle);

        var outGems = new System.Collections.Generic.List<GH_GemObject>();
        var meshes = new System.Collections.Generic.List<Rhino.Geometry.Mesh>();
        foreach (var gem in gems)
        {
            var plane = GemUtil.PlaneOf(gem);
            // Degrees become radians, so 45 gives about 0.785. The plane turns about its own Z
            // axis through its origin, so the centre stays fixed; by the right-hand rule a
            // positive angle turns counter-clockwise seen from the plane's Z side.
            plane.Rotate(Rhino.RhinoMath.ToRadians(angle), plane.ZAxis, plane.Origin);
            var moved = GemUtil.OnPlane(gem, plane);
            outGems.Add(moved);
            Rhino.Geometry.Mesh? mesh = null;
            // As with flipping, meshing failures are omitted, so Meshes may not line up with Gems.
            try { mesh = moved.Value.GetMesh(); } catch { }
            if (mesh is not null) meshes.Add(mesh);
        }
        DA.SetDataList(0, outGems);
        DA.SetDataList(1, meshes);
    }

    public override Grasshopper.Kernel.GH_Exposure Exposure => Grasshopper.Kernel.GH_Exposure.primary;
    protected override System.Drawing.Bitmap Icon => ArtisanGrasshopper.Properties.Resources.GEM_UTIL_ROTATE;
    public override System.Guid ComponentGuid => new System.Guid("D9C2E5A8-4B7F-4A13-9E6D-2F8B1C4A7D86");
}

/// <summary>
/// A colour per gem by its size, with the plugin's size palette.
/// </summary>
public class GemsColorBySizeComponent : GH_Component
{
    public GemsColorBySizeComponent()
        : base("Gems Color By Size", "Color By Size", "A colour per gem by its size, with the plugin's size palette (0.8 to 3.5 mm in 0.1 mm steps)", "Diamonds", "Utilities") { }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
        => pManager.AddParameter(new Param_GemObject(), "Gems", "Gems", "Gems", GH_ParamAccess.list);

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddColourParameter("Colors", "Colors", "One colour per gem", GH_ParamAccess.list);
        pManager.AddNumberParameter("Sizes", "Sizes", "Gem sizes (X), rounded to 0.05", GH_ParamAccess.list);
        pManager.AddNumberParameter("Distinct Sizes", "Distinct", "The distinct sizes found, sorted", GH_ParamAccess.list);
    }

    protected override void SolveInstance(Grasshopper.Kernel.IGH_DataAccess DA)
    {
        if (!ArtisanLicense.Require(this)) return;
        var gems = GemUtil.ReadGems(DA, 0);

        var colors = new System.Collections.Generic.List<System.Drawing.Color>();
        var sizes = new System.Collections.Generic.List<double>();
        var distinct = new System.Collections.Generic.List<double>();
        foreach (var gem in gems)
        {
            // Width is snapped to the nearest multiple of 0.05: 1.23 gives 24.6, which rounds to
            // 25, giving 1.25. Math.Round's default sends exact ties to the even multiple.
            double size = System.Math.Round(gem.Gem.SizeX / 0.05) * 0.05;
            sizes.Add(size);
            colors.Add(ColorFor(size));
            // Contains compares doubles exactly. Widths that round to the same multiple give the
            // same value here, so they collapse to one entry.
            if (!distinct.Contains(size)) distinct.Add(size);
        }
        // The distinct sizes are sorted ascending only after the loop. Colors and Sizes keep the
        // input order of the gems.
        distinct.Sort();
        DA.SetDataList(0, colors);
        DA.SetDataList(1, sizes);
        DA.SetDataList(2, distinct);
        Message = $"{distinct.Count} sizes";
    }

    /// <summary>
    /// Below 0.9 mm maps to the first entry; from 0.9 mm up, one entry per 0.1 mm step,
    /// capped at the last.
    /// </summary>
    private static System.Drawing.Color ColorFor(double size)
    {
        // Every size under 0.9, including zero or negative widths, shares entry 0.
        if (size < 0.9) return Palette[0];
        // Floating-point division can land a boundary size just below a whole number, and the 1e-9
        // nudge keeps it on its own step. Worked: 1.0 gives (1.0-0.9)/0.1, about 1, floor 1, plus
        // 1, so entry 2; 0.9 gives entry 1.
        int index = (int)System.Math.Floor((size - 0.9) / 0.1 + 1e-9) + 1;
        // The palette has 28 entries, indexed 0 to 27. 3.5 gives index 27, and anything larger is
        // capped there. A half-step size such as 1.25 shares the entry of 1.2.
        return Palette[System.Math.Min(index, Palette.Length - 1)];
    }

    /// <summary>
    /// Reads three two-digit hexadecimal pairs as red, green and blue, with full alpha. The string
    /// needs at least six characters or Substring throws.
    /// </summary>
    private static System.Drawing.Color Hex(string rgb)
        => System.Drawing.Color.FromArgb(
            System.Convert.ToInt32(rgb.Substring(0, 2), 16),
            System.Convert.ToInt32(rgb.Substring(2, 2), 16),
            System.Convert.ToInt32(rgb.Substring(4, 2), 16));

    /// <summary>
    /// Built once when the type initialises. ColorFor relies on its length for the upper cap.
    /// </summary>
    private static readonly System.Drawing.Color[] Palette =
    {
        Hex("FF0000"), Hex("00FF00"), Hex("0000FF"), Hex("FFFF00"), Hex("00FFFF"),
        Hex("FF00FF"), Hex("FFA500"), Hex("800080"), Hex("A52A2A"), Hex("FFC0CB"),
        Hex("00FF00"), Hex("4B0082"), Hex("EE82EE"), Hex("FFD700"), Hex("C0C0C0"),
        Hex("40E0D0"), Hex("FA8072"), Hex("008080"), Hex("808000"), Hex("800000"),
        Hex("000080"), Hex("FF7F50"), Hex("D2691E"), Hex("DC143C"), Hex("9932CC"),
        Hex("7FFFD4"), Hex("F5F5DC"), Hex("7FFF00")
    };

    public override bool IsPreviewCapable => false;
    public override Grasshopper.Kernel.GH_Exposure Exposure => Grasshopper.Kernel.GH_Exposure.primary;
    protected override System.Drawing.Bitmap Icon => ArtisanGrasshopper.Properties.Resources.GEM_UTIL_COLOR_BY_SIZE;
    public override System.Guid ComponentGuid => new System.Guid("D9C2E5A8-4B7F-4A13-9E6D-2F8B1C4A7D87");
}
