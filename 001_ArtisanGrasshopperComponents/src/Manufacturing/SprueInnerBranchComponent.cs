/*
 * Builds inner sprue branch meshes for a Grasshopper definition from a base point and a list of
 * contact points. SolveInstance reads the enable flag first, then the base point and contacts,
 * then the diameters and symmetry text. It fills a SprueInnerBranches model and hands it, with the
 * points, to SprueInnerBranchObject, whose Compute produces the meshes for the single output. A
 * failed step leaves the output empty; a warning is added except when the component is disabled or
 * the license check fails.
 */
using Grasshopper.Kernel;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;
using ShapesKernel.Models;
using ShapesKernel.Objects;


namespace ArtisanGrasshopper.Components.Manufacturing;

public class SprueInnerBranchComponent : GH_Component
{
    public SprueInnerBranchComponent()
      : base("Sprue Inner Branch", "Sprue Inner Branch", "Creates an inner sprue branch from a base point and contact points", "Manufacturing", "Sprues")
    {
    }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        pManager.AddBooleanParameter("Enable", "Enable", "Enable this sprue branch", GH_ParamAccess.item, false);
        // Optional inputs let the component solve with nothing connected, using the registered
        // default; the contact list at index 2 is left required.
        pManager[0].Optional = true;

        pManager.AddPointParameter("Base Point", "Pt1", "Base point for the sprue branch", GH_ParamAccess.item, Point3d.Unset);
        pManager[1].Optional = true;

        pManager.AddPointParameter("Contact Points", "Contacts", "Contact points for branches", GH_ParamAccess.list);

        pManager.AddNumberParameter("Centre Diameter", "Centre Dia.", "Centre diameter", GH_ParamAccess.item, 3.0);
        pManager[3].Optional = true;

        pManager.AddNumberParameter("Contact Diameter", "Contact Dia", "Contact diameter", GH_ParamAccess.item, 0.8);
        pManager[4].Optional = true;

        pManager.AddTextParameter("Symmetry", "Sym", "Symmetry mode: NONE, X, Y, QUAD", GH_ParamAccess.item, "NONE");
        pManager[5].Optional = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddMeshParameter("Meshes", "Meshes", "Resulting meshes", GH_ParamAccess.list);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        if (!ArtisanLicense.Require(this)) return;

        Point3d basePt = Point3d.Unset;
        var contactPts = new List<Point3d>();
        double centreD = 3.0;
        double contactD = 0.8;
        string symmetry = "NONE";
        bool enable = false;


        DA.GetData(0, ref enable);
        // Disabled is the default, so a new instance produces nothing and shows no warning until
        // Enable is set true.
        if (!enable) return;

        DA.GetData(1, ref basePt);
        // A failed read and an empty list both end here, and the diameters and symmetry are only
        // read once contacts exist.
        if (!DA.GetDataList(2, contactPts) || contactPts.Count == 0)
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "At least one contact point is required.");
            return;
        }

        DA.GetData(3, ref centreD);
        DA.GetData(4, ref contactD);
        DA.GetData(5, ref symmetry);


        // Height and BottomDiameter are fixed at zero for this model; only the centre diameter,
        // which feeds TopDiameter, and the contact diameter come from inputs.
        var model = new SprueInnerBranches
        {
            Height = 0.0,
            TopDiameter = centreD,
            BottomDiameter = 0.0,
            BranchContactDiameter = contactD,
            Symmetry = ParseSymmetry(symmetry),
        };

        var sprueObj = new SprueInnerBranchObject(null, basePt, contactPts.ToArray(), model);
        Mesh[]? meshes = null;
        // Compute must both report success and hand back an array; either failure gives the same
        // warning and no output.
        if (!sprueObj.Compute(out meshes) || meshes == null)
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Could not compute sprue branch.");
            return;
        }

        DA.SetDataList(0, meshes);
        Message = $"{meshes.Length} meshes";
    }


    private static SprueSymmetryMode ParseSymmetry(string v)
    {
        // Parses the trimmed text ignoring case, so " quad " matches a member named QUAD; null,
        // empty or unknown text falls back to NONE, while a numeric string parses to that number
        // even if no member has it.
        return Enum.TryParse(v?.Trim(), true, out SprueSymmetryMode m) ? m : SprueSymmetryMode.NONE;
    }

    public override GH_Exposure Exposure => GH_Exposure.primary;
    protected override Bitmap Icon => Properties.Resources.PRINTING_INNER_BRANCHES;
    public override Guid ComponentGuid => new Guid("A1B2C3D4-E5F6-7890-ABCD-EF1234567890");
}
