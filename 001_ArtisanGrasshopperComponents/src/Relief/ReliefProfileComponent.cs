/*
 * Grasshopper component that builds a ProfileOperation from closed curves, a profile name and
 * height, width and feather inputs, and outputs it wrapped for the relief projection. The profile
 * name is resolved through ReliefProfiles.Find, which checks the presets first and then the saved
 * library files. An unknown name keeps the operation's default profile and raises a warning. The
 * shared inputs are read through ReliefOperationInputs at the indices where they were registered,
 * and the output stays unset when no closed curve is left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using ShapesKernel.Relief;

namespace ArtisanGrasshopper.Components.Relief;

/// <summary>Relief operation from closed curves with a named height profile (Round, Chamfer, Plateau or a saved library profile).</summary>
public class ReliefProfileComponent : GH_Component
{
    public ReliefProfileComponent()
        : base(
            "Relief Profile",
            "Profile",
            "Relief operation: puffs the area inside closed curves with a height profile (Round, Smooth, Chamfer, Plateau or a profile from your library)",
            "Artistic",
            "Relief")
    {
    }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        // The defaults seed the input values; the Inflate default is derived by checking whether
        // the default mode is ToCurves.
        var defaults = new ProfileOperation();
        pManager.AddCurveParameter("Curves", "Curves", "Closed curves, on or projected onto the workbench plane", GH_ParamAccess.list);
        pManager.AddTextParameter("Profile", "Profile", "Profile name: Round, Smooth, Chamfer, Plateau, or one saved in the Artisan profile library", GH_ParamAccess.item, defaults.Profile.Name);
        pManager.AddNumberParameter("Height", "H", "Peak height (negative engraves)", GH_ParamAccess.item, defaults.Height);
        pManager.AddNumberParameter("Starting Height", "H0", "Height at the curve edge", GH_ParamAccess.item, defaults.StartingHeight);
        pManager.AddBooleanParameter("Inflate", "Inflate", "True: the profile stretches to peak at the deepest point; false: fixed Profile Width from the edge", GH_ParamAccess.item, defaults.InflateMode == ReliefInflateMode.ToCurves);
        pManager.AddNumberParameter("Profile Width", "PW", "Profile width from the edge (when Inflate is false)", GH_ParamAccess.item, defaults.ProfileWidth);
        pManager.AddNumberParameter("Feather", "Feather", "Edge blend distance (0 = hard edge)", GH_ParamAccess.item, defaults.Feather);
        pManager.AddBooleanParameter("Enabled", "On", "Include this operation in the relief", GH_ParamAccess.item, true);
        pManager.AddTextParameter("Combine Mode", "Mode", "How the layer merges into the field: Add, Subtract, ZMax or ZMin", GH_ParamAccess.item, ReliefCombineMode.Add.ToString());
        pManager.AddIntegerParameter("Mirror", "Mirror", "Mirror copies of the operation about Mirror Origin, along the workbench axes: 0 = None, 1 = X (left and right), 2 = Y (bottom and top), 3 = XY (four copies)", GH_ParamAccess.item, (int)defaults.Mirror);
        // Index 9 is Mirror and 10 is Mirror Origin; both must stay aligned with the index passed
        // to ReadMirror.
        pManager[9].Optional = true;
        pManager.AddPointParameter("Mirror Origin", "MO", "World point the mirror axes go through (default: the world origin)", GH_ParamAccess.item, defaults.MirrorOrigin);
        pManager[10].Optional = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddGenericParameter("Operation", "Op", "Relief operation (connect to Relief Project)", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        // A failed license check leaves the output unset.
        if (!ArtisanLicense.Require(this))
            return;

        var curves = new List<Curve>();
        DA.GetDataList(0, curves);
        var op = new ProfileOperation();

        string? profileName = null;
        double value = 0;
        bool inflate = false;
        // A blank or missing name skips the lookup entirely, so the default profile stays without
        // any warning.
        if (DA.GetData(1, ref profileName) && !string.IsNullOrWhiteSpace(profileName))
        {
            // The name is trimmed before the case-insensitive lookup, so " round " matches a
            // preset named "Round".
            ReliefProfile? profile = ReliefProfiles.Find(profileName!.Trim());
            // When the lookup fails, op.Profile keeps the default set by the ProfileOperation
            // constructor, and only a warning is added.
            if (profile is null)
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Profile '{profileName}' not found: using Round.");
            else
                op.Profile = profile;
        }
        if (DA.GetData(2, ref value))
            op.Height = value;
        if (DA.GetData(3, ref value))
            op.StartingHeight = value;
        // True maps to ToCurves, where the profile peaks at the deepest point; false maps to
        // ByDistance, which uses Profile Width.
        if (DA.GetData(4, ref inflate))
            op.InflateMode = inflate ? ReliefInflateMode.ToCurves : ReliefInflateMode.ByDistance;
        // Negative widths and feathers are floored at zero, so -1 becomes 0.
        if (DA.GetData(5, ref value))
            op.ProfileWidth = Math.Max(0, value);
        if (DA.GetData(6, ref value))
            op.Feather = Math.Max(0, value);
        // Index 7 is Enabled and 8 is Combine Mode, so Mirror reading begins at 9.
        ReliefOperationInputs.ReadCommon(DA, 7, op, this);
        ReliefOperationInputs.ReadMirror(DA, 9, op, this);

        // Open curves are counted for the warning; null curves are dropped silently.
        int open = ReliefCurves.AddClosed(curves, op.Curves);
        if (open > 0)
            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"{open} open curve(s) ignored: the profile needs closed curves.");

        // Without a closed curve there is nothing to puff, so a warning is shown and no operation
        // is output.
        if (op.Curves.Count == 0)
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No closed curves.");
            return;
        }

        DA.SetData(0, new GH_ObjectWrapper(op));
        // The status shows the resolved profile name, which is the default one after a failed
        // lookup, and the height to two decimals, for example "Round · 2.5".
        Message = $"{op.Profile.Name} · {op.Height:0.##}";
    }

    public override bool Read(GH_IO.Serialization.GH_IReader reader) => Readers.Primary.ReaderIO.Read(this, reader, base.Read);

    public override GH_Exposure Exposure => GH_Exposure.secondary;
    protected override System.Drawing.Bitmap? Icon => Properties.Resources.RELIEF_PROFILE;
    public override Guid ComponentGuid => new("8C4E1A75-3B9D-4F26-A7E0-5D1C9B3F6E44");
}
