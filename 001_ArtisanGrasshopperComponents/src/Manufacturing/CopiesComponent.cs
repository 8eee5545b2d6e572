/*
 * Repeats a piece made of one or more objects in a straight row toward negative Y. SolveInstance
 * unions the bounding boxes of all items to get a single depth. It then builds count+1
 * translations spaced by that depth plus the gap, and appends a duplicate of every item under one
 * branch per copy, with branch 0 holding the unmoved original. The transform list runs parallel to
 * those branches.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace ArtisanGrasshopper.Components.Manufacturing;

/// <summary>
/// Lays out copies of a piece in a row along -Y, spaced by the piece's bounding
/// box depth plus a gap.
/// </summary>
public class CopiesComponent : GH_Component
{
    /// <inheritdoc />
    public CopiesComponent()
        : base("Copies", "Copies",
            "Lays copies of a piece in a row along -Y, each copy shifted by the piece's bounding box depth plus a gap, so multi-part pieces keep their parts together",
            "Manufacturing", "Layout")
    { }

    /// <inheritdoc />
    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        pManager.AddGeometryParameter("Piece", "Piece", "The piece to copy: one or several objects that move together", GH_ParamAccess.list);
        pManager.AddIntegerParameter("Copies", "N", "Number of copies to add (the original is kept as copy 0)", GH_ParamAccess.item, 1);
        pManager.AddNumberParameter("Gap", "Gap", "Extra distance between consecutive copies", GH_ParamAccess.item, 0);
    }

    /// <inheritdoc />
    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddGeometryParameter("Copies", "Copies", "The original and its copies, one branch per copy", GH_ParamAccess.tree);
        pManager.AddTransformParameter("Transforms", "Xforms", "The translation of each copy (identity for the original)", GH_ParamAccess.list);
    }

    /// <inheritdoc />
    protected override void SolveInstance(IGH_DataAccess DA)
    {
        if (!ArtisanLicense.Require(this)) return;

        var piece = new List<IGH_GeometricGoo>();
        // An empty or missing piece list ends the solve with no outputs and no message.
        if (!DA.GetDataList(0, piece) || piece.Count == 0) return;

        int count = 1;
        DA.GetData(1, ref count);
        double gap = 0;
        DA.GetData(2, ref gap);
        // A negative count is clamped to 0, which still outputs the original as branch 0.
        if (count < 0) count = 0;

        var bbox = BoundingBox.Empty;
        foreach (var g in piece)
        {
            // Null items add nothing to the box; if no item has a valid box, the warning below
            // fires.
            var b = g != null ? g.Boundingbox : BoundingBox.Empty;
            if (b.IsValid) bbox.Union(b);
        }
        if (!bbox.IsValid)
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "The piece has no valid geometry.");
            return;
        }

        // Pitch is the Y extent of the combined box plus the gap, with a negative gap counted as
        // 0: a piece 10 deep with Gap 2 gives a pitch of 12, so copy 3 moves by -36.
        double pitch = bbox.Diagonal.Y + Math.Max(0, gap);
        var trees = new GH_Structure<IGH_GeometricGoo>();
        var transforms = new List<Transform>();
        // Branches extend the path of the branch being solved, so a piece from {0} yields {0;0},
        // {0;1} and so on, and pieces from different branches stay apart.
        var target = DA.ParameterTargetPath(0);
        // The bound is inclusive: N copies give N+1 branches and N+1 transforms.
        for (int i = 0; i <= count; i++)
        {
            var t = Transform.Translation(0, -i * pitch, 0);
            var path = target.AppendElement(i);
            foreach (var g in piece)
            {
                if (g == null) continue;
                var dup = g.DuplicateGeometry();
                // Copy 0 is duplicated but not moved, matching the zero translation recorded for
                // it below.
                trees.Append(i == 0 ? dup : dup.Transform(t), path);
            }
            transforms.Add(t);
        }

        DA.SetDataTree(0, trees);
        DA.SetDataList(1, transforms);
        Message = $"{count} copies";
    }

    /// <inheritdoc />
    public override GH_Exposure Exposure => GH_Exposure.primary;

    /// <inheritdoc />
    protected override Bitmap Icon => Properties.Resources.MANUFACTURING_COPIES;

    /// <inheritdoc />
    public override Guid ComponentGuid => new Guid("A7D3F5B9-2C61-4E8A-9F04-6B1D8C3E5A27");
}
