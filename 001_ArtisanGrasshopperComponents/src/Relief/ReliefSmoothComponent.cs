using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using ShapesKernel.Relief;

namespace ArtisanGrasshopper.Components.Relief;

/// <summary>
/// Builds a <see cref="DeferredSmoothOperation"/>: a progressive blur applied
/// to the field from wherever the earlier operations left it, optionally gated
/// to the areas around the given points.
/// </summary>
public class ReliefSmoothComponent : GH_Component
{
    public ReliefSmoothComponent() : base(
        "Relief Smooth", "Smooth",
        "Relief operation: blurs the operations below it, over the whole relief " +
        "or only around the given points",
        "Artistic", "Relief")
    {
    }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        // Only BlurRadius takes its default from SmoothOperation. Radius and Strength defaults are
        // duplicated from the field initialisers of DeferredSmoothOperation.
        var defaults = new SmoothOperation();
        pManager.AddPointParameter("Points", "Pts",
            "Dab centres (world points on the workbench). Empty: the whole relief is smoothed",
            GH_ParamAccess.list);
        pManager[0].Optional = true;
        pManager.AddNumberParameter("Radius", "R", "Dab radius (model units)",
            GH_ParamAccess.item, 2.0);
        pManager.AddNumberParameter("Strength", "S", "Dab strength (0-1)",
            GH_ParamAccess.item, 1.0);
        pManager.AddNumberParameter("Blur Radius", "Blur", "Blur kernel radius (model units)",
            GH_ParamAccess.item, defaults.BlurRadius);
        pManager.AddBooleanParameter("Enabled", "On", "Include this operation in the relief",
            GH_ParamAccess.item, true);
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddGenericParameter("Operation", "Op",
            "Relief operation (connect to Relief Project)", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        if (!ArtisanLicense.Require(this)) return;

        var points = new List<Point3d>();
        DA.GetDataList(0, points);
        var op = new DeferredSmoothOperation();
        double d = 0;
        bool enabled = true;
        if (DA.GetData(1, ref d)) op.Radius = Math.Max(0, d);
        // Strength is clamped to 0..1, and Radius and Blur Radius are floored at 0, so a negative
        // input gives no dab rather than an error.
        if (DA.GetData(2, ref d)) op.Strength = (float)Math.Max(0, Math.Min(1, d));
        if (DA.GetData(3, ref d)) op.BlurRadius = Math.Max(0, d);
        if (DA.GetData(4, ref enabled)) op.Enabled = enabled;
        // Invalid points are dropped silently. If every point is invalid, the operation smooths
        // the whole relief.
        foreach (var point in points) if (point.IsValid) op.Points.Add(point);
        DA.SetData(0, new GH_ObjectWrapper(op));
        // The message reports valid points only.
        Message = op.Points.Count == 0 ? "whole relief" : $"{op.Points.Count} dabs";
    }

    public override GH_Exposure Exposure => GH_Exposure.secondary;
    protected override Bitmap Icon => Properties.Resources.RELIEF_SMOOTH;
    public override Guid ComponentGuid => new("8C4E1A75-3B9D-4F26-A7E0-5D1C9B3F6E48");
}

/// <summary>
/// A <see cref="SmoothOperation"/> whose dab centres arrive as workbench
/// points: <see cref="Prepare"/> remaps them into the grid-space coordinates
/// the brush expects before every recompute.
/// </summary>
public class DeferredSmoothOperation : SmoothOperation
{
    public List<Point3d> Points { get; } = new();
    public double Radius = 2.0;
    public float Strength = 1f;

    /// <summary>
    /// Rebuilds the dab mask from the current points: the whole field when
    /// there are none, otherwise one remapped dab per point. Called for every
    /// deferred operation before each recompute.
    /// </summary>
    public void Prepare(ReliefProject project)
    {
        // The grid is ensured first so Values matches the project's current resolution before it
        // is written.
        EnsureGrid(project);
        if (Points.Count == 0)
        {
            // No points means a full mask of 1, so the blur applies everywhere at full strength.
            for (int i = 0; i < Values.Length; i++) Values[i] = 1f;
            return;
        }
        foreach (var point in Points)
        {
            project.Workbench.RemapToPlaneSpace(point, out var local);
            // This maps the plane-local X, centred on the origin, to 0..1 across the width: with
            // width 10, local X of -5 gives u 0 and local X of 2.5 gives u 0.75.
            double u = (local.X + project.WorldWidth * 0.5) / project.WorldWidth;
            // Points off the relief give u or v outside 0..1. Any out-of-range dab goes to Dab
            // unchanged.
            double v = (local.Y + project.WorldHeight * 0.5) / project.WorldHeight;
            Dab(project, u, v, Radius, Strength);
        }
    }
}
