/*
 * Merges the given solids, surfaces and meshes into one repaired mesh, using AutomaticRepair
 * settings and an AutomaticRepairObject. SolveInstance passes the ArtisanLicense check, the Enable
 * toggle and the Rhino major-version test before doing any work. It then converts the inputs to
 * GeometryBase, copies the user's settings onto a fresh AutomaticRepair and calls Compute once.
 * The mesh, closed flag, shell count and naked-edge count go to the four outputs in that order,
 * and the component message sums up whether the result is closed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.Geometry;
using ShapesKernel.Models;
using ShapesKernel.Objects;

namespace ArtisanGrasshopper.Components.Manufacturing;

/// <summary>
/// Repairs the pieces into a single printable mesh: closes gaps, fixes normals
/// and makes the result watertight.
/// </summary>
public class AutomaticRepairComponent : GH_Component
{
    /// <inheritdoc />
    public AutomaticRepairComponent()
        : base("Automatic Repair", "Automatic Repair",
            "Repairs the pieces into a single printable mesh: closes gaps, fixes normals and makes the result watertight (the Print Model). Rhino 8 or higher",
            "Manufacturing", "Printing")
    { }

    /// <inheritdoc />
    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        // A default-constructed AutomaticRepair supplies the starting values of Precision and Fill
        // Holes, so those inputs open with the model's own defaults.
        var defaults = new AutomaticRepair();
        pManager.AddBooleanParameter("Enable", "Enable", "Enable the repair (a long operation: Rhino stays busy while it computes)", GH_ParamAccess.item, false);
        pManager.AddGeometryParameter("Geometry", "Geometry", "Solids, surfaces or meshes to repair into one mesh (gems are usually left out)", GH_ParamAccess.list);
        pManager.AddNumberParameter("Precision", "Precision", "Repair precision in mm: smaller is more faithful and slower", GH_ParamAccess.item, defaults.Presicion);
        pManager.AddBooleanParameter("Fill Holes", "FillHoles", "Close the holes of the input before wrapping", GH_ParamAccess.item, defaults.FillHoles);
        pManager.AddNumberParameter("Min Edge Length", "MinEdge", "Meshing: minimum edge length (0 = the analysis defaults)", GH_ParamAccess.item, 0);
        pManager.AddNumberParameter("Max Edge Length", "MaxEdge", "Meshing: maximum edge length (0 = the analysis defaults)", GH_ParamAccess.item, 0);
    }

    /// <inheritdoc />
    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddMeshParameter("Mesh", "Mesh", "The repaired, printable mesh", GH_ParamAccess.item);
        pManager.AddBooleanParameter("Closed", "Closed", "True when the result is watertight", GH_ParamAccess.item);
        pManager.AddIntegerParameter("Shells", "Shells", "Number of disjoint shells in the result", GH_ParamAccess.item);
        pManager.AddIntegerParameter("Naked Edges", "Naked", "Number of naked edges left", GH_ParamAccess.item);
    }

    /// <inheritdoc />
    protected override void SolveInstance(IGH_DataAccess DA)
    {
        // When Require returns false the solve stops before any input is read, leaving every
        // output empty.
        if (!ArtisanLicense.Require(this)) return;

        bool enable = false;
        DA.GetData(0, ref enable);
        // Enable is registered as false, so nothing is computed and all outputs stay empty until
        // the user turns it on.
        if (!enable) return;
        // Only the major version is compared, so any 8.x release passes.
        if (RhinoApp.Version.Major < 8)
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Automatic Repair requires Rhino 8 or higher.");
            return;
        }

        var geoms = new List<IGH_GeometricGoo>();
        DA.GetDataList(1, geoms);
        var baked = new List<GeometryBase>();
        foreach (var goo in geoms)
        {
            // Null items, and items that GH_Convert cannot turn into GeometryBase, are dropped
            // silently; the warning below fires only when none are left.
            if (goo == null) continue;
            var g = GH_Convert.ToGeometryBase(goo);
            if (g != null) baked.Add(g);
        }
        if (baked.Count == 0)
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Nothing to repair: at least one solid, surface or mesh is required.");
            return;
        }

        var repair = new AutomaticRepair();
        double pres = 0;
        bool fillHoles = false;
        // A precision of 0 or less is ignored and the model default stays: Precision 0 keeps the
        // value seeded when the inputs were registered.
        if (DA.GetData(2, ref pres) && pres > 0) repair.Presicion = pres;
        if (DA.GetData(3, ref fillHoles)) repair.FillHoles = fillHoles;

        // Optional meshing bounds override (inputs 4/5; set either to apply).
        double minEdge = 0, maxEdge = 0;
        DA.GetData(4, ref minEdge);
        DA.GetData(5, ref maxEdge);
        if (minEdge > 0 || maxEdge > 0)
        {
            // Either bound alone switches to Advanced: MinEdge 0.2 with MaxEdge 0 sets only
            // MinEdgeLength and leaves MaxEdgeLength at whatever MeshParameters already holds.
            repair.MeshParameters.SettingsMode = AutomaticRepairSettingsMode.Advanced;
            if (minEdge > 0) repair.MeshParameters.MinEdgeLength = minEdge;
            if (maxEdge > 0) repair.MeshParameters.MaxEdgeLength = maxEdge;
        }

        try
        {
            // The using declaration disposes the repair object when the try block ends, including
            // on the early return after a failed Compute.
            using var repairObj = new AutomaticRepairObject(baked.ToArray(), repair);
            // A false return and a null mesh are handled alike: a warning and no outputs.
            if (!repairObj.Compute(out var mesh, out var closed, out var shells, out var naked) || mesh == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "This geometry could not be repaired. Try a different precision.");
                return;
            }
            DA.SetData(0, mesh);
            DA.SetData(1, closed);
            DA.SetData(2, shells);
            DA.SetData(3, naked);
            // The message reads "closed", or the naked-edge count such as "12 naked edges".
            Message = closed ? "closed" : $"{naked} naked edges";
        }
        catch (ArgumentException e)
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, e.Message);
        }
    }

    /// <inheritdoc />
    public override GH_Exposure Exposure => GH_Exposure.primary;

    /// <inheritdoc />
    protected override Bitmap Icon => Properties.Resources.MANUFACTURING_AUTOMATIC_REPAIR;

    /// <inheritdoc />
    public override Guid ComponentGuid => new Guid("F3A9C7E1-5D28-4B64-A0F2-8C6E1B4D7A95");
}
