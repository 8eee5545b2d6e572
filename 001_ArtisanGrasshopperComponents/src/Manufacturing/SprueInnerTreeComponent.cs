/*
 * Builds an inner sprue tree as meshes from a base point and contact points, with separate top and
 * bottom diameters and a height. SolveInstance gathers inputs in parameter order and stops early
 * when disabled or when no contact points arrive. It then builds a SprueInnerTree model and passes
 * it, with the points, to SprueInnerTreeObject. The meshes from its Compute call go to the one
 * list output, and the component message shows how many there are.
 */
using Grasshopper.Kernel;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;
using ShapesKernel.Models;
using ShapesKernel.Objects;


namespace ArtisanGrasshopper.Components.Manufacturing;

public class SprueInnerTreeComponent : GH_Component
{
    public SprueInnerTreeComponent()
      : base("Sprue Inner Tree", "Sprue Inner Tree", "Creates an inner sprue tree from a base point and contact points", "Manufacturing", "Sprues")
    {
    }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        pManager.AddBooleanParameter("Enable", "Enable", "Enable this sprue tree", GH_ParamAccess.item, false);
        pManager[0].Optional = true;

        // Unset is the default base point, so with nothing connected the object receives
        // Point3d.Unset rather than the origin.
        pManager.AddPointParameter("Base Point", "Base Pt", "Base point for the sprue tree", GH_ParamAccess.item, Point3d.Unset);
        pManager[1].Optional = true;

        pManager.AddPointParameter("Contact Points", "Contact Pts", "Contact points for branches", GH_ParamAccess.list);

        pManager.AddNumberParameter("Top Diameter", "Top Dia.", "Top diameter", GH_ParamAccess.item, 3.0);
        pManager[3].Optional = true;

        pManager.AddNumberParameter("Bottom Diameter", "Bottom Dia.", "Bottom diameter", GH_ParamAccess.item, 5.0);
        pManager[4].Optional = true;

        pManager.AddNumberParameter("Contact Diameter", "Contact Dia.", "Branch contact diameter", GH_ParamAccess.item, 0.8);
        pManager[5].Optional = true;

        pManager.AddNumberParameter("Height", "H", "Tree height", GH_ParamAccess.item, 10.0);
        pManager[6].Optional = true;

        pManager.AddTextParameter("Symmetry", "Sym", "Symmetry mode: NONE, X, Y, QUAD", GH_ParamAccess.item, "NONE");
        pManager[7].Optional = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddGeometryParameter("Meshes", "Meshes", "Resulting meshes", GH_ParamAccess.list);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        if (!ArtisanLicense.Require(this)) return;

        Point3d basePt = Point3d.Unset;
        var contactPts = new List<Point3d>();
        // These locals only matter if a GetData call leaves them untouched; each one matches its
        // registered default.
        double topD = 3.0;
        double bottomD = 5.0;
        double contactD = 0.8;
        double height = 10.0;
        string symmetry = "NONE";
        bool enable = false;

        DA.GetData(0, ref enable);
        // Returning before any other read keeps a disabled component silent, with no warning even
        // when contacts are missing.
        if (!enable) return;

        DA.GetData(1, ref basePt);
        if (!DA.GetDataList(2, contactPts) || contactPts.Count == 0)
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "At least one contact point is required.");
            return;
        }

        DA.GetData(3, ref topD);
        DA.GetData(4, ref bottomD);
        DA.GetData(5, ref contactD);
        DA.GetData(6, ref height);
        DA.GetData(7, ref symmetry);

        // Each input maps one-to-one onto the model; unlike the branch component, the tree height
        // and bottom diameter come from the user here.
        var model = new SprueInnerTree
        {
            TopDiameter = topD,
            BottomDiameter = bottomD,
            BranchContactDiameter = contactD,
            Height = height,
            Symmetry = ParseSymmetry(symmetry),
        };

        var sprueObj = new SprueInnerTreeObject(null, basePt, contactPts.ToArray(), model);
        Mesh[]? meshes = null;
        // A false result or a null array counts as failure; an empty array still passes and gives
        // the message "0 meshes".
        if (!sprueObj.Compute(out meshes) || meshes == null)
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Could not compute sprue tree.");
            return;
        }

        DA.SetDataList(0, meshes);
        Message = $"{meshes.Length} meshes";
    }

    private static SprueSymmetryMode ParseSymmetry(string v)
    {
        // Uses the same tolerant parse as the branch component: the text is trimmed and matched
        // ignoring case, and null or unmatched text becomes NONE.
        return Enum.TryParse(v?.Trim(), true, out SprueSymmetryMode m) ? m : SprueSymmetryMode.NONE;
    }

    public override GH_Exposure Exposure => GH_Exposure.primary;
    protected override Bitmap Icon => Properties.Resources._3DPRINTING_INNER_SPRUE;
    public override Guid ComponentGuid => new Guid("9D8D5D9B-6E1B-4B53-8A9D-3F5B18D779A1");
}
