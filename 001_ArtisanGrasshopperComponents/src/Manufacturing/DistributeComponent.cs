/*
 * Lays a tree of geometry out in a row along X for a build tray, where each branch (or each item,
 * when the tree has a single branch) becomes one piece whose parts share one bounding box and one
 * translation. SolveInstance first groups the input into pieces, then walks them in order while a
 * running X cursor advances by each piece's width plus its gap, so a piece's position depends on
 * the widths of all earlier pieces. Placed geometry is output as duplicates under the piece's
 * path, and each translation used is collected in a separate list.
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
/// Lines pieces up in a row, each resting on Z = 0 with its back edge on
/// Y = 0 and a gap to the next along X. Every branch of the input tree is
/// one piece, and its parts are placed together. The transform of each
/// piece is also returned.
/// </summary>
public class DistributeComponent : GH_Component
{
    /// <summary>
    /// Fraction of a piece's own width left empty after it; also the default of the Gap input.
    /// </summary>
    private const double DefaultGapFactor = 0.1;

    public DistributeComponent()
      : base("Distribute", "Distribute",
             "Lines the pieces up in a row along X, each resting on Z = 0 with its back edge on Y = 0 and a gap to the next, ready for the build tray",
             "Manufacturing", "Layout")
    {
    }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        pManager.AddGeometryParameter("Pieces", "Pieces",
            "The pieces to line up: one branch per piece (a branch holds the parts that travel together). A single branch is taken as one piece per item",
            GH_ParamAccess.tree);
        pManager.AddNumberParameter("Gap", "Gap",
            "Gap between pieces as a fraction of each piece's width", GH_ParamAccess.item,
            DefaultGapFactor);
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddGeometryParameter("Pieces", "Pieces", "The pieces in their new place, one branch per piece", GH_ParamAccess.tree);
        pManager.AddTransformParameter("Transforms", "Xforms", "The translation applied to each piece", GH_ParamAccess.list);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        if (!ArtisanLicense.Require(this)) return;
        if (!DA.GetDataTree(0, out GH_Structure<IGH_GeometricGoo> pieces) || pieces.IsEmpty) return;

        double gap = DefaultGapFactor;
        DA.GetData(1, ref gap);
        // A negative gap would pull the next piece back into this one, so it is clamped to zero.
        if (gap < 0) gap = 0;

        // One piece per branch. A single branch is taken as one piece per item.
        var groups = new List<KeyValuePair<GH_Path, List<IGH_GeometricGoo>>>();
        // With one branch there is nothing to group by, so each item becomes its own piece under a
        // new sub-path: items in {0} come out under {0;0}, {0;1} and so on.
        if (pieces.PathCount == 1)
        {
            GH_Path root = pieces.Paths[0];
            int index = 0;
            foreach (IGH_GeometricGoo geometry in pieces.Branches[0])
                groups.Add(new KeyValuePair<GH_Path, List<IGH_GeometricGoo>>(
                    root.AppendElement(index++),
                    new List<IGH_GeometricGoo> { geometry }));
        }
        else
        {
            for (int i = 0; i < pieces.PathCount; i++)
                groups.Add(new KeyValuePair<GH_Path, List<IGH_GeometricGoo>>(
                    pieces.Paths[i],
                    new List<IGH_GeometricGoo>(pieces.Branches[i])));
        }

        var result = new GH_Structure<IGH_GeometricGoo>();
        var transforms = new List<Transform>();
        // Left X edge for the next piece, starting at the origin.
        double cursorX = 0;
        int placed = 0;

        foreach (KeyValuePair<GH_Path, List<IGH_GeometricGoo>> group in groups)
        {
            var bbox = BoundingBox.Empty;
            foreach (IGH_GeometricGoo geometry in group.Value)
            {
                // A null item gives an empty box, which is invalid and so adds nothing to the
                // union.
                BoundingBox piece = geometry?.Boundingbox ?? BoundingBox.Empty;
                if (piece.IsValid) bbox.Union(piece);
            }

            // A branch with no valid box gets no transform and does not move the cursor, so
            // Transforms can hold fewer entries than there are output branches.
            if (!bbox.IsValid)
            {
                // A branch without valid geometry travels through unchanged.
                foreach (IGH_GeometricGoo geometry in group.Value) result.Append(geometry, group.Key);
                continue;
            }

            // Moves min X to the cursor, max Y to 0 and min Z to 0, so each piece lies on the
            // negative-Y side of the axis. For example, a box X 5..15, Y -2..4, Z 3..8 with the
            // cursor at 0 gives the translation (-5, -4, -3).
            Transform xform = Transform.Translation(cursorX - bbox.Min.X, -bbox.Max.Y, -bbox.Min.Z);
            foreach (IGH_GeometricGoo geometry in group.Value)
            {
                if (geometry == null) continue;
                // Each item is duplicated before transforming, so the input objects keep their
                // place.
                result.Append(geometry.DuplicateGeometry().Transform(xform), group.Key);
            }
            transforms.Add(xform);

            placed++;
            // The cursor advances by width times (1 + gap): a piece 10 wide with gap 0.1 moves the
            // cursor 11, so the next piece starts 1 unit past this one.
            cursorX += bbox.Diagonal.X * (1 + gap);
        }

        DA.SetDataTree(0, result);
        DA.SetDataList(1, transforms);
        Message = $"{placed} pieces";
    }

    public override GH_Exposure Exposure => GH_Exposure.primary;
    protected override Bitmap Icon => Properties.Resources.MANUFACTURING_DISTRIBUTE;
    public override Guid ComponentGuid => new("D1B6E4A8-7F29-4C53-8E0A-3A9C5F2B7D64");
}
