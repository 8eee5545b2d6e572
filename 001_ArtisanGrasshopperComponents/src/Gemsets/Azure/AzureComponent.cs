/*
 * Cuts tapered holes under the gems set in a solid. The thickness, height, depth, angle and
 * rotation inputs fill a fresh Azure model, whose own defaults also serve as the input defaults.
 * AzureObject then builds the cutters, measures the smallest distance between neighbouring
 * cutters, and, when Boolean is true, subtracts them from the solid. Outputs are written as each
 * step succeeds, and the component message reports the hole count and the thinnest wall.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace ArtisanGrasshopper.Components.Gemsets.Azure;

/// <summary>
/// Component that drills under each gem of a solid a tapered hole (Azure) wide open so the
/// light reaches the gem through the metal, optionally subtracting the cutters from the solid.
/// </summary>
public class AzureComponent : GH_Component
{
    /// <summary>
    /// Input positions in registration order, used by every read in SolveInstance.
    /// </summary>
    private const int InSolid = 0;
    private const int InGems = 1;
    private const int InThickness = 2;
    private const int InHeight = 3;
    private const int InDepth = 4;
    private const int InAngle = 5;
    private const int InRotation = 6;
    private const int InBoolean = 7;

    /// <summary>
    /// Output positions matching RegisterOutputParams.
    /// </summary>
    private const int OutResult = 0;
    private const int OutCutters = 1;
    private const int OutMinWall = 2;
    private const int OutMinWallLine = 3;

    public AzureComponent()
        : base("Azure", "Azure",
            "Azure cutters under the gems of a solid: one tapered hole per gem, optionally subtracted from the solid",
            "Diamonds", "Setting Cutters")
    {
    }

    public override bool Read(GH_IO.Serialization.GH_IReader reader) =>
        Readers.Primary.ReaderIO.Read(this, reader, base.Read);

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        // A default model is created only to read its default values, so the input defaults always
        // match what a new Azure starts with.
        var def = new ShapesKernel.Models.Azure();
        pManager.AddBrepParameter("Solid", "Solid", "Solid the gems are set in", GH_ParamAccess.item);
        pManager.AddParameter(new Param_GemObject(), "Gems", "Gems", "Gems to azure under", GH_ParamAccess.list);
        pManager.AddNumberParameter("Thickness", "T", "Metal thickness left around each hole", GH_ParamAccess.item, def.Thickness);
        pManager.AddNumberParameter("Height", "H", "Height of the hole start under the gem", GH_ParamAccess.item, def.Height);
        pManager.AddNumberParameter("Depth", "Depth", "Hole depth", GH_ParamAccess.item, def.Depth);
        pManager.AddNumberParameter("Angle", "Angle", "Taper angle of the holes (degrees)", GH_ParamAccess.item, def.Angle);
        pManager.AddNumberParameter("Rotation", "Rot", "Rotation of the holes (degrees)", GH_ParamAccess.item, def.Rotation);
        // When Boolean is false, Result stays empty and only the cutters and wall measurements are
        // output.
        pManager.AddBooleanParameter("Boolean", "Boolean", "Subtract the cutters from the solid", GH_ParamAccess.item, true);
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddBrepParameter("Result", "Result", "Solid with the holes (when Boolean is true)", GH_ParamAccess.item);
        pManager.AddBrepParameter("Cutters", "Cutters", "One cutter per gem", GH_ParamAccess.list);
        pManager.AddNumberParameter("Min Wall", "MinWall", "Thinnest metal wall left between two neighbouring holes (-1 with fewer than two holes)", GH_ParamAccess.item);
        pManager.AddLineParameter("Min Wall Line", "WallLine", "Where the thinnest wall is", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        if (!ArtisanLicense.Require(this)) return;

        Brep? solid = null;
        // A failed read, a null Brep or an invalid Brep gives a warning and no outputs.
        if (!DA.GetData(InSolid, ref solid) || solid == null || !solid.IsValid)
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "A valid solid is required.");
            return;
        }

        var gemParams = new List<GH_GemObject>();
        DA.GetDataList(InGems, gemParams);
        var gems = new List<ShapesKernel.Gems.GemObject>();
        // Null gems are dropped silently; the warning below appears only when none are left.
        foreach (var g in gemParams)
            if (g?.Value != null) gems.Add(g.Value);

        if (gems.Count == 0)
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No gems.");
            return;
        }

        var model = new ShapesKernel.Models.Azure();
        // v is reused for each number; a read that fails leaves that model property at its own
        // default because nothing is assigned.
        double v = 0;
        var boolean = true;
        if (DA.GetData(InThickness, ref v)) model.Thickness = v;
        if (DA.GetData(InHeight, ref v)) model.Height = v;
        if (DA.GetData(InDepth, ref v)) model.Depth = v;
        if (DA.GetData(InAngle, ref v)) model.Angle = v;
        if (DA.GetData(InRotation, ref v)) model.Rotation = v;
        DA.GetData(InBoolean, ref boolean);

        try
        {
            var azure = new ShapesKernel.Objects.AzureObject(model, solid, gems.ToArray());
            var cutters = azure.GenerateCutters();
            // Returns before any output is set, so no partial results come out.
            if (cutters == null || cutters.Count == 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No cutters could be built for these gems.");
                return;
            }
            DA.SetDataList(OutCutters, cutters);

            // Metal left between neighbouring holes (-1 when there are fewer than two).
            var gap = azure.GetMinimumCutterDistance(out var a, out var b);
            DA.SetData(OutMinWall, gap);
            // The line is output only for a real measurement, so a single gem gives its cutter,
            // MinWall -1 and no line.
            if (gap >= 0 && a.IsValid && b.IsValid)
                DA.SetData(OutMinWallLine, new Line(a, b));

            if (boolean)
            {
                // Subtraction runs only after the cutters and wall values are output, so those
                // survive a failed boolean.
                azure.ComputeBoolean();
                // Any Result that is not a Brep, including null, counts as a failed difference.
                if (azure.Result is Brep result)
                    DA.SetData(OutResult, result);
                else
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                        "The boolean difference failed: check that the solid is closed and the cutters reach through it.");
            }

            // For example, 3 cutters with a gap of 0.456 show "3 holes · wall 0.46", and a gap of
            // 0.5 shows "wall 0.5". A gap of -1 shows only "3 holes".
            Message = gap >= 0 ? $"{cutters.Count} holes · wall {gap:0.##}" : $"{cutters.Count} holes";
        }
        catch (Exception e)
        {
            // Any exception from building, measuring or subtracting becomes an error message with
            // the exception text.
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, e.Message);
        }
    }

    public override GH_Exposure Exposure => GH_Exposure.primary;

    protected override System.Drawing.Bitmap Icon => Properties.Resources.GEMSET_AZURE;

    /// <summary>
    /// Saved definitions refer to the component by this GUID, so it must stay fixed.
    /// </summary>
    public override Guid ComponentGuid => new("C1D8F3A6-2E4B-4C79-9A15-7F0B3D6E8C26");
}
