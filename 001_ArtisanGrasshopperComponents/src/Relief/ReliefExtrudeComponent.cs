/*
 * Grasshopper component that turns a list of curves and numeric inputs into an ExtrudeOperation
 * and outputs it wrapped for a downstream relief component. SolveInstance reads its inputs by the
 * index order set in RegisterInputParams. It copies the closed curves through
 * ReliefCurves.AddClosed, warns about open ones, and outputs nothing when no closed curve remains.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using ShapesKernel.Relief;

namespace ArtisanGrasshopper.Components.Relief;

/// <summary>Relief operation from closed curves: raises (or engraves, negative height) the area inside.</summary>
public class ReliefExtrudeComponent : GH_Component
{
    public ReliefExtrudeComponent()
        : base(
            "Relief Extrude",
            "Extrude",
            "Relief operation: raises (or engraves, with a negative height) the area inside closed curves",
            "Artistic",
            "Relief")
    {
    }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        // A fresh operation supplies the default values shown on the inputs, so the UI defaults
        // and the runtime defaults come from one place.
        var defaults = new ExtrudeOperation();
        pManager.AddCurveParameter("Curves", "Curves", "Closed curves, on or projected onto the workbench plane", GH_ParamAccess.list);
        pManager.AddNumberParameter("Height", "H", "Extrusion height (negative engraves)", GH_ParamAccess.item, defaults.Height);
        pManager.AddNumberParameter("Feather", "Feather", "Edge blend distance (0 = hard edge)", GH_ParamAccess.item, defaults.Feather);
        pManager.AddBooleanParameter("Enabled", "On", "Include this operation in the relief", GH_ParamAccess.item, true);
        pManager.AddTextParameter("Combine Mode", "Mode", "How the layer merges into the field: Add, Subtract, ZMax or ZMin", GH_ParamAccess.item, ReliefCombineMode.Add.ToString());
        pManager.AddIntegerParameter("Mirror", "Mirror", "Mirror copies of the operation about Mirror Origin, along the workbench axes: 0 = None, 1 = X (left and right), 2 = Y (bottom and top), 3 = XY (four copies)", GH_ParamAccess.item, (int)defaults.Mirror);
        // Indices count registration order: 5 is Mirror and 6 is Mirror Origin, so inserting an
        // input above them shifts these and every DA.GetData index.
        pManager[5].Optional = true;
        pManager.AddPointParameter("Mirror Origin", "MO", "World point the mirror axes go through (default: the world origin)", GH_ParamAccess.item, defaults.MirrorOrigin);
        pManager[6].Optional = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddGenericParameter("Operation", "Op", "Relief operation (connect to Relief Project)", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        // When the license check fails, the method returns before setting any output, so Op stays
        // empty.
        if (!ArtisanLicense.Require(this))
            return;

        var curves = new List<Curve>();
        DA.GetDataList(0, curves);
        var op = new ExtrudeOperation();

        // One scratch variable serves each numeric input; a GetData that finds no data leaves the
        // operation's default in place.
        double value = 0;
        if (DA.GetData(1, ref value))
            op.Height = value;
        // Feather is floored at zero, so -2 becomes 0, a hard edge. Height is not clamped, because
        // a negative value engraves.
        if (DA.GetData(2, ref value))
            op.Feather = Math.Max(0, value);
        // Index 3 is where Enabled starts, followed by Combine Mode at 4.
        ReliefOperationInputs.ReadCommon(DA, 3, op, this);
        // Index 5 is where Mirror starts, followed by Mirror Origin at 6.
        ReliefOperationInputs.ReadMirror(DA, 5, op, this);

        // Null curves are skipped without counting; only open curves add to the warning count.
        int open = ReliefCurves.AddClosed(curves, op.Curves);
        if (open > 0)
            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"{open} open curve(s) ignored: the extrusion needs closed curves.");

        // When no closed curve remains, a warning is shown and the output is left unset rather
        // than passing on an empty operation.
        if (op.Curves.Count == 0)
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No closed curves.");
            return;
        }

        DA.SetData(0, new GH_ObjectWrapper(op));
        // The height is shown with up to two decimals, so 1.5 shows as "1.5" and 3 as "3".
        Message = $"{op.Curves.Count} curves · {op.Height:0.##}";
    }

    public override bool Read(GH_IO.Serialization.GH_IReader reader) => Readers.Primary.ReaderIO.Read(this, reader, base.Read);

    public override GH_Exposure Exposure => GH_Exposure.secondary;
    protected override System.Drawing.Bitmap? Icon => Properties.Resources.RELIEF_EXTRUDE;
    public override Guid ComponentGuid => new("8C4E1A75-3B9D-4F26-A7E0-5D1C9B3F6E43");
}
