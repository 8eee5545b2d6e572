/*
 * Grasshopper component that builds an ImageOperation from an image file path, optional clip
 * curves and many optional numeric and boolean inputs, and outputs it wrapped for the relief
 * projection. The path must name an existing file, or nothing is output. Most inputs are copied
 * when present, and some are clamped or filtered on the way. The shared Enabled and Combine Mode
 * inputs sit at 5 and 6, and Mirror and Mirror Origin at 13 and 14. Unlike the curve-based
 * components, this one still outputs an operation when no closed curves are given.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using ShapesKernel.Relief;

namespace ArtisanGrasshopper.Components.Relief;

/// <summary>Relief operation from a grayscale image: white is the full Height. Fitted to the workbench or to the given closed curves.</summary>
public class ReliefImageComponent : GH_Component
{
    public ReliefImageComponent()
        : base(
            "Relief Image",
            "Image",
            "Relief operation: heights from a grayscale image (white = Height), fitted to the workbench or to the given closed curves",
            "Artistic",
            "Relief")
    {
    }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        // The defaults object only feeds the input defaults, so changing a default in
        // ImageOperation changes what the UI shows.
        var defaults = new ImageOperation();
        pManager.AddTextParameter("Image", "Image", "Path to the image file", GH_ParamAccess.item);
        pManager.AddCurveParameter("Curves", "Curves", "Optional closed curves: the image is fitted to their bounds and clipped by them", GH_ParamAccess.list);
        pManager[1].Optional = true;
        pManager.AddNumberParameter("Height", "H", "Height at pure white (negative engraves)", GH_ParamAccess.item, defaults.Height);
        pManager.AddBooleanParameter("Invert", "Invert", "Invert the image (black = Height)", GH_ParamAccess.item, defaults.Invert);
        pManager.AddNumberParameter("Scale", "Scale", "Multiplier over the fitted size", GH_ParamAccess.item, defaults.Scale);
        pManager.AddBooleanParameter("Enabled", "On", "Include this operation in the relief", GH_ParamAccess.item, true);
        pManager.AddTextParameter("Combine Mode", "Mode", "How the layer merges into the field: Add, Subtract, ZMax or ZMin", GH_ParamAccess.item, ReliefCombineMode.Add.ToString());
        pManager.AddNumberParameter("Smooth", "Smooth", "Blur radius over this image's relief (model units, 0 = as sampled): takes the grain of a photo and the tone steps of an 8-bit depth map out of the piece", GH_ParamAccess.item, defaults.Smooth);
        // Each Optional index refers to the parameter registered just above it: 7 Smooth, 8 Scale
        // Y, 9 Offset X, 10 Offset Y, 11 Starting Height, 12 Fit To Curves, 13 Mirror, 14 Mirror
        // Origin.
        pManager[7].Optional = true;
        pManager.AddNumberParameter("Scale Y", "ScaleY", "Multiplier up, to stretch the image to a height of its own (0 = same as Scale)", GH_ParamAccess.item, defaults.ScaleY);
        pManager[8].Optional = true;
        pManager.AddNumberParameter("Offset X", "OffX", "Shift of the image along the workbench X axis from where it is fitted (model units); the clip curves stay put", GH_ParamAccess.item, defaults.OffsetX);
        pManager[9].Optional = true;
        pManager.AddNumberParameter("Offset Y", "OffY", "Shift of the image along the workbench Y axis from where it is fitted (model units); the clip curves stay put", GH_ParamAccess.item, defaults.OffsetY);
        pManager[10].Optional = true;
        pManager.AddNumberParameter("Starting Height", "H0", "Height everything the image covers is lifted by (model units): the base the image stands on", GH_ParamAccess.item, defaults.StartingHeight);
        pManager[11].Optional = true;
        pManager.AddBooleanParameter("Fit To Curves", "Fit", "True: the image is fitted to the bounds of the curves; false: it stays fitted to the workbench and the curves only cut it", GH_ParamAccess.item, defaults.FitToCurves);
        pManager[12].Optional = true;
        pManager.AddIntegerParameter("Mirror", "Mirror", "Mirror copies of the operation about Mirror Origin, along the workbench axes: 0 = None, 1 = X (left and right), 2 = Y (bottom and top), 3 = XY (four copies)", GH_ParamAccess.item, (int)defaults.Mirror);
        pManager[13].Optional = true;
        pManager.AddPointParameter("Mirror Origin", "MO", "World point the mirror axes go through (default: the world origin)", GH_ParamAccess.item, defaults.MirrorOrigin);
        pManager[14].Optional = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddGenericParameter("Operation", "Op", "Relief operation (connect to Relief Project)", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        // A failed license check returns before any output is set.
        if (!ArtisanLicense.Require(this))
            return;

        string? path = null;
        // A missing or blank path returns quietly, with no message and no output.
        if (!DA.GetData(0, ref path) || string.IsNullOrWhiteSpace(path))
            return;

        // Surrounding whitespace is trimmed before the existence check, so a pasted path with a
        // trailing space still resolves.
        path = path!.Trim();
        if (!System.IO.File.Exists(path))
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"File not found: {path}");
            return;
        }

        var curves = new List<Curve>();
        DA.GetDataList(1, curves);
        // The trimmed path is the one stored and the one whose file name is shown in the message.
        var op = new ImageOperation { ImagePath = path };

        double value = 0;
        // The two scratch variables are reused across inputs; each assignment only happens when
        // GetData reports data.
        bool flag = false;
        if (DA.GetData(2, ref value))
            op.Height = value;
        if (DA.GetData(3, ref flag))
            op.Invert = flag;
        // A zero or negative Scale is ignored and the default is kept, so 0 or -1 never shrinks
        // the image to nothing or flips it.
        if (DA.GetData(4, ref value) && value > 0)
            op.Scale = value;
        // ReadCommon covers Enabled at 5 and Combine Mode at 6, which is why the next index read
        // here is 7.
        ReliefOperationInputs.ReadCommon(DA, 5, op, this);
        if (DA.GetData(7, ref value))
        {
            // Out-of-range values are clamped with a warning: 80 becomes 50 and -3 becomes 0.
            if (value < 0 || value > 50)
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Smooth is a blur radius from 0 to 50: clamped.");
            op.Smooth = Math.Max(0, Math.Min(50, value));
        }
        // ScaleY is floored at zero, and per its input description 0 means the same as Scale.
        if (DA.GetData(8, ref value))
            op.ScaleY = Math.Max(0, value);
        if (DA.GetData(9, ref value))
            op.OffsetX = value;
        if (DA.GetData(10, ref value))
            op.OffsetY = value;
        if (DA.GetData(11, ref value))
            op.StartingHeight = value;
        if (DA.GetData(12, ref flag))
            op.FitToCurves = flag;
        ReliefOperationInputs.ReadMirror(DA, 13, op, this);

        // Curves are optional here, so an empty result is allowed. Only open curves raise a
        // warning, and the operation is still output.
        int open = ReliefCurves.AddClosed(curves, op.Curves);
        if (open > 0)
            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"{open} open curve(s) ignored: clipping needs closed curves.");

        DA.SetData(0, new GH_ObjectWrapper(op));
        // The status line shows just the file name; for example, a full path ending in "face.png"
        // shows "face.png".
        Message = System.IO.Path.GetFileName(path);
    }

    public override bool Read(GH_IO.Serialization.GH_IReader reader) => Readers.Primary.ReaderIO.Read(this, reader, base.Read);

    public override GH_Exposure Exposure => GH_Exposure.secondary;
    protected override System.Drawing.Bitmap? Icon => Properties.Resources.RELIEF_IMAGE;
    public override Guid ComponentGuid => new("8C4E1A75-3B9D-4F26-A7E0-5D1C9B3F6E45");
}
