/*
 * Builds a sprue for several pieces at once: a trunk between two points, plus a branch from the
 * trunk to every contact point. SolveInstance merges the piece meshes into one, checks the trunk
 * points and contacts, and copies any supplied diameters onto a SprueMultipleCopies model. It also
 * maps each contact point to its parameter along the trunk line. SprueMultipleCopiesObject then
 * receives the merged mesh, both trunk ends, that map and the model, and its Compute supplies the
 * trunk and branch meshes for the output.
 */
using Grasshopper.Kernel;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;
using ShapesKernel.Models;
using ShapesKernel.Objects;

namespace ArtisanGrasshopper.Components.Manufacturing;

public class SprueMultipleCopiesComponent : GH_Component
{
    public SprueMultipleCopiesComponent()
      : base("Sprue Multiple Copies", "Sprue Multiple Copies",
             "Creates a trunk between two points and a branch from it to each contact point on the pieces",
             "Manufacturing", "Sprues")
    {
    }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        // A fresh model supplies the registered default diameters, so the inputs start from
        // whatever values the model class holds.
        var defaults = new SprueMultipleCopies();

        pManager.AddBooleanParameter("Enable", "Enable", "Enable this sprue", GH_ParamAccess.item, false);
        pManager.AddMeshParameter   ("Pieces", "Pieces", "Piece meshes the branches reach (they are treated as one)", GH_ParamAccess.list);
        pManager.AddPointParameter  ("Trunk Start", "Pt1", "Start of the trunk", GH_ParamAccess.item);
        pManager.AddPointParameter  ("Trunk End", "Pt2", "End of the trunk", GH_ParamAccess.item);
        pManager.AddPointParameter  ("Contact Points", "Contacts", "Contact points on the pieces; each one gets a branch from the closest point of the trunk", GH_ParamAccess.list);

        pManager.AddNumberParameter("Top Diameter", "TopD",
            "Trunk diameter at the end", GH_ParamAccess.item, defaults.TopDiameter);
        pManager.AddNumberParameter("Bottom Diameter", "BottomD",
            "Trunk diameter at the start", GH_ParamAccess.item, defaults.BottomDiameter);
        pManager.AddNumberParameter("Branch Trunk Diameter", "BranchD",
            "Branch diameter where it leaves the trunk", GH_ParamAccess.item, defaults.BranchTrunkDiameter);
        pManager.AddNumberParameter("Branch Contact Diameter", "ContactD",
            "Branch diameter where it meets the piece", GH_ParamAccess.item, defaults.BranchContactDiameter);
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddMeshParameter("Meshes", "Meshes", "Trunk and branch meshes", GH_ParamAccess.list);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        if (!ArtisanLicense.Require(this)) return;

        bool enable = false;
        DA.GetData(0, ref enable);
        if (!enable) return;

        var meshes = new List<Mesh>();
        DA.GetDataList(1, meshes);
        var union = new Mesh();
        // Null or invalid meshes are skipped, and the rest are appended into one mesh, which is
        // how the pieces come to be treated as one target.
        foreach (Mesh m in meshes)
            if (m != null && m.IsValid) union.Append(m);
        // Zero vertices means every piece was either missing or skipped.
        if (union.Vertices.Count == 0)
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "At least one piece mesh is required.");
            return;
        }

        var pt1 = Point3d.Unset;
        var pt2 = Point3d.Unset;
        // Both points must be read, valid and at least 0.001 apart; for example, (0,0,0) and
        // (0,0,0.0005) are rejected as the same point.
        if (!DA.GetData(2, ref pt1) || !DA.GetData(3, ref pt2) ||
            !pt1.IsValid || !pt2.IsValid || pt1.DistanceTo(pt2) < 0.001)
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Two distinct trunk points are required.");
            return;
        }

        var contactPts = new List<Point3d>();
        if (!DA.GetDataList(4, contactPts) || contactPts.Count == 0)
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "At least one contact point is required.");
            return;
        }

        var model = new SprueMultipleCopies();
        // The same variable is reused for all four reads; a diameter is copied onto the model only
        // when its read succeeds, otherwise the model default stays.
        double value = 0;
        if (DA.GetData(5, ref value)) model.TopDiameter = value;
        if (DA.GetData(6, ref value)) model.BottomDiameter = value;
        if (DA.GetData(7, ref value)) model.BranchTrunkDiameter = value;
        if (DA.GetData(8, ref value)) model.BranchContactDiameter = value;

        var axis = new Line(pt1, pt2);
        // Point3d keys compare by coordinates, so duplicate contact points collapse into one
        // entry.
        var contactParameters = new Dictionary<Point3d, double>();
        foreach (Point3d point in contactPts)
            contactParameters[point] = axis.ClosestParameter(point);

        Mesh[]? results = null;
        try
        {
            var obj = new SprueMultipleCopiesObject(union, pt1, pt2, contactParameters, model);
            // An empty array counts as failure here, as do a false result and a null array.
            if (!obj.Compute(out results) || results == null || results.Length == 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                    "Could not compute the sprue. Check that the contact points lie on the pieces.");
                return;
            }
        }
        catch (ArgumentException ex)
        {
            // Only ArgumentException is turned into an error message; any other exception passes
            // out of this method uncaught.
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, ex.Message);
            return;
        }

        DA.SetDataList(0, results);
        Message = $"{results.Length} meshes";
    }

    public override GH_Exposure Exposure => GH_Exposure.primary;
    protected override Bitmap Icon => Properties.Resources.PRINTING_SPRUE_MULTIPLE;
    public override Guid ComponentGuid => new Guid("4C8E1F27-3B6A-49D2-A5C7-9E0B2D4F6A83");
}
