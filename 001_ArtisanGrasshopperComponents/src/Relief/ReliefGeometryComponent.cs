/*
 * Grasshopper component that gathers meshes, SubDs and anything with a brep form into a
 * GeometryOperation and outputs it wrapped as a generic object. Each input goes through GH_Convert
 * and is duplicated, so the operation holds its own geometry. Items of other types are counted and
 * reported in one warning. The shared Enabled, Combine Mode and Mirror inputs are read through
 * ReliefOperationInputs at the indices where they were registered.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using ShapesKernel.Relief;

namespace ArtisanGrasshopper.Components.Relief;

/// <summary>Relief operation from 3D geometry: meshes, breps or SubDs sitting over the field, projected onto the workbench plane.</summary>
public class ReliefGeometryComponent : GH_Component
{
    public ReliefGeometryComponent()
        : base(
            "Relief Geometry",
            "Geometry",
            "Relief operation: heights from meshes, breps or SubDs sitting over the workbench plane",
            "Artistic",
            "Relief")
    {
    }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        // The defaults object only seeds the input defaults; SolveInstance builds its own fresh
        // operation.
        var defaults = new GeometryOperation();
        pManager.AddGeometryParameter("Geometry", "Geo", "Meshes, breps or SubDs over the workbench plane", GH_ParamAccess.list);
        pManager.AddNumberParameter("Feather", "Feather", "Edge blend distance (0 = hard edge)", GH_ParamAccess.item, defaults.Feather);
        pManager.AddBooleanParameter("Enabled", "On", "Include this operation in the relief", GH_ParamAccess.item, true);
        pManager.AddTextParameter("Combine Mode", "Mode", "How the layer merges into the field: Add, Subtract, ZMax or ZMin", GH_ParamAccess.item, ReliefCombineMode.Add.ToString());
        pManager.AddIntegerParameter("Mirror", "Mirror", "Mirror copies of the operation about Mirror Origin, along the workbench axes: 0 = None, 1 = X (left and right), 2 = Y (bottom and top), 3 = XY (four copies)", GH_ParamAccess.item, (int)defaults.Mirror);
        // Index 4 is Mirror and 5 is Mirror Origin in registration order; these must move together
        // with the index passed to ReadMirror.
        pManager[4].Optional = true;
        pManager.AddPointParameter("Mirror Origin", "MO", "World point the mirror axes go through (default: the world origin)", GH_ParamAccess.item, defaults.MirrorOrigin);
        pManager[5].Optional = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddGenericParameter("Operation", "Op", "Relief operation (connect to Relief Project)", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        // A failed license check leaves the output unset and skips all reading.
        if (!ArtisanLicense.Require(this))
            return;

        var inputs = new List<IGH_GeometricGoo>();
        DA.GetDataList(0, inputs);
        var op = new GeometryOperation();

        double value = 0;
        // Feather is floored at zero, so -0.5 becomes a hard edge of 0.
        if (DA.GetData(1, ref value))
            op.Feather = Math.Max(0, value);
        // Index 2 is Enabled and 3 is Combine Mode, which is why Mirror reading starts at 4.
        ReliefOperationInputs.ReadCommon(DA, 2, op, this);
        ReliefOperationInputs.ReadMirror(DA, 4, op, this);

        int ignored = 0;
        foreach (IGH_GeometricGoo input in inputs)
        {
            // A failed conversion yields null, which the null-conditional carries through to the
            // ignored count. Duplicating keeps the operation from sharing the instance held by the
            // input.
            GeometryBase? geometry = GH_Convert.ToGeometryBase(input)?.Duplicate();
            // HasBrepForm accepts breps, surfaces and extrusions alike. Each branch that passes
            // implies a non-null geometry, which is why the null-forgiving add is sound.
            if (geometry is Mesh || geometry is SubD || geometry?.HasBrepForm == true)
                op.Geometry.Add(geometry!);
            else
                ignored++;
        }

        if (ignored > 0)
            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"{ignored} item(s) ignored: only meshes, breps, surfaces, extrusions and SubDs are projected.");

        // When nothing usable remains, a warning is shown and no operation is output.
        if (op.Geometry.Count == 0)
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No geometry.");
            return;
        }

        DA.SetData(0, new GH_ObjectWrapper(op));
        // The message counts the kept objects, not the inputs, so 5 inputs with 2 ignored shows "3
        // objects".
        Message = $"{op.Geometry.Count} objects";
    }

    public override bool Read(GH_IO.Serialization.GH_IReader reader) => Readers.Primary.ReaderIO.Read(this, reader, base.Read);

    public override GH_Exposure Exposure => GH_Exposure.secondary;
    protected override System.Drawing.Bitmap? Icon => Properties.Resources.RELIEF_GEOMETRY;
    public override Guid ComponentGuid => new("8C4E1A75-3B9D-4F26-A7E0-5D1C9B3F6E47");
}
