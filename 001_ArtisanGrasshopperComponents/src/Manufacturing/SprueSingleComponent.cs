/*
 * Builds a single sprue from a base point, a height, top and bottom sizes in X and Y, and an
 * inside ring offset. SolveInstance reads every input into locals and copies them onto a
 * SprueSingle model. It passes the model, with the point, to SprueSingleObject, whose Compute
 * returns both a mesh and a Brep. Only the mesh reaches the one item output.
 */
using Grasshopper.Kernel;
using Rhino.Geometry;
using System;
using System.Drawing;
using ShapesKernel.Models;
using ShapesKernel.Objects;

namespace ArtisanGrasshopper.Components.Manufacturing;

public class SprueSingleComponent : GH_Component
{
    public SprueSingleComponent()
      : base("Sprue Single", "Sprue Single", "Creates a single sprue from a base point and parameters", "Manufacturing", "Sprues")
    {
    }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        pManager.AddBooleanParameter("Enable", "Enable", "Enable this sprue", GH_ParamAccess.item, false);
        pManager[0].Optional = true;

        // The base point defaults to the origin, so a sprue is still placed when nothing is
        // connected.
        pManager.AddPointParameter("Base Point", "Pt", "Base point for the sprue", GH_ParamAccess.item, Point3d.Origin);
        pManager[1].Optional = true;

        pManager.AddNumberParameter("Height", "H", "Sprue height", GH_ParamAccess.item, 2.0);
        pManager[2].Optional = true;

        pManager.AddNumberParameter("Top X", "TopX", "Top X size", GH_ParamAccess.item, 1.5);
        pManager[3].Optional = true;

        pManager.AddNumberParameter("Top Y", "TopY", "Top Y size", GH_ParamAccess.item, 1.5);
        pManager[4].Optional = true;

        pManager.AddNumberParameter("Bottom X", "BottomX", "Bottom X size", GH_ParamAccess.item, 1.5);
        pManager[5].Optional = true;

        pManager.AddNumberParameter("Bottom Y", "BottomY", "Bottom Y size", GH_ParamAccess.item, 1.5);
        pManager[6].Optional = true;

        pManager.AddNumberParameter("Inside Ring", "Inside", "Inside ring offset", GH_ParamAccess.item, 0.2);
        pManager[7].Optional = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddMeshParameter("Sprue Mesh", "Mesh", "Sprue mesh", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        if (!ArtisanLicense.Require(this)) return;

        Point3d point = Point3d.Origin;
        double height = 2.0;
        double topX = 1.5;
        double topY = 1.5;
        double bottomX = 3.0;
        double bottomY = 1.5;
        double insideRing = 0.2;
        bool enable = false;

        DA.GetData(0, ref enable);
        // Nothing is read or computed while Enable is false, which is its default.
        if (!enable) return;

        DA.GetData(1, ref point);
        DA.GetData(2, ref height);
        DA.GetData(3, ref topX);
        DA.GetData(4, ref topY);
        DA.GetData(5, ref bottomX);
        DA.GetData(6, ref bottomY);
        DA.GetData(7, ref insideRing);

        var model = new SprueSingle
        {
            Height = height,
            TopX = topX,
            TopY = topY,
            BottomX = bottomX,
            BottomY = bottomY,
            InsideRing = insideRing,
        };

        var sprueObj = new SprueSingleObject(null, point, model);
        Mesh? mesh = null;
        Brep? sprue = null;
        // Compute must succeed and return both results; if either the mesh or the Brep is null the
        // warning appears, even though only the mesh would be output.
        if (!sprueObj.Compute(out mesh, out sprue) || mesh == null || sprue == null)
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Could not compute sprue.");
            return;
        }

        DA.SetData(0, mesh);
        // The message is a fixed label rather than a count, since the output holds a single mesh.
        Message = "Sprue Single";
    }

    public override GH_Exposure Exposure => GH_Exposure.primary;
    protected override Bitmap Icon => Properties.Resources.PRINTING_SPRUE_SINGLE;
    public override Guid ComponentGuid => new Guid("C7A2A2E5-5E7E-4E55-8D9E-8B3A5E7C0F31");
}
