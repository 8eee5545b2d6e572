/*
 * Relief assembly component: it copies the workbench, size, resolution, output and smoothing
 * inputs onto a fresh ReliefProject, keeping the project's defaults wherever an input is missing
 * or out of range. It then appends the connected operations in input order. Deferred smooth
 * operations are prepared against that finished setup before the project recomputes its field and
 * builds the mesh. Each failure along the way becomes a runtime message instead of output, and the
 * optional colour is painted on the mesh last.
 */
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using ShapesKernel.Relief;
using Color = System.Drawing.Color;

namespace ArtisanGrasshopper.Components.Relief;

/// <summary>
/// Builds a relief by applying a stack of operations and exports the mesh.
/// Operations are connected to the Operations input in the order they apply:
/// hold Shift and drag to connect several.
/// </summary>
public class ReliefProjectComponent : GH_Component
{
    public ReliefProjectComponent() : base(
        "Relief Project", "Relief",
        "Builds a relief from a stack of operations (connect the Relief operation " +
        "components to Operations, in order) and outputs the mesh",
        "Artistic", "Relief")
    {
    }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        // A throwaway project supplies the defaults, so the inputs start from the same values
        // SolveInstance falls back to.
        var defaults = new ReliefProject();
        pManager.AddGenericParameter("Operations", "Ops",
            "Relief operations, applied in this order (Shift+drag to connect several)",
            GH_ParamAccess.list);
        pManager[0].Optional = true;
        pManager.AddPlaneParameter("Workbench", "Plane",
            "Plane the relief sits on: grid centred at its origin, heights along its normal",
            GH_ParamAccess.item, defaults.Workbench);
        pManager.AddNumberParameter("Width", "W", "Relief width (model units)",
            GH_ParamAccess.item, defaults.WorldWidth);
        pManager.AddNumberParameter("Height", "H", "Relief height (model units)",
            GH_ParamAccess.item, defaults.WorldHeight);
        pManager.AddIntegerParameter("Resolution", "Res", "Grid nodes along the longest side",
            GH_ParamAccess.item, defaults.Resolution);
        // Defaults to true only when the project's default output is Solid. Flat Base likewise
        // defaults to true only for SolidFlat.
        pManager.AddBooleanParameter("Thickness", "Solid",
            "True: closed solid whose back follows the relief at Cap Distance (a flat back with Flat Base); false: open surface",
            GH_ParamAccess.item, defaults.OutputType == ReliefOutputType.Solid);
        pManager.AddNumberParameter("Cap Distance", "Cap",
            "Distance from the plane to the back of the solid", GH_ParamAccess.item, defaults.CapDistance);
        pManager.AddBooleanParameter("Delete Base", "NoBase",
            "Drop the untouched (zero height) area of the field",
            GH_ParamAccess.item, defaults.DeleteBase);
        pManager.AddBooleanParameter("Flat Base", "Flat",
            "With Thickness: the solid gets a flat back, Cap Distance below the lowest point of the relief, instead of a back that follows the relief",
            GH_ParamAccess.item, defaults.OutputType == ReliefOutputType.SolidFlat);
        // Indices 8 to 10 follow registration order; inserting an input earlier shifts them and
        // the GetData indices in SolveInstance.
        pManager[8].Optional = true;
        pManager.AddNumberParameter("Smooth", "Smooth",
            "Blur radius applied to the whole relief after every operation (model units, 0 = none). With Delete Base it stays inside the piece, so the rim keeps its height",
            GH_ParamAccess.item, defaults.Smooth);
        pManager[9].Optional = true;
        pManager.AddColourParameter("Color", "Color",
            "Optional colour of the relief: the mesh comes out painted with it (vertex colours), in the preview and when baked",
            GH_ParamAccess.item);
        pManager[10].Optional = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddMeshParameter("Mesh", "Mesh", "Relief mesh", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        if (!ArtisanLicense.Require(this)) return;

        var wrappers = new List<GH_ObjectWrapper>();
        DA.GetDataList(0, wrappers);

        var project = new ReliefProject();

        // d, n and b are scratch values reused by several reads. Width and height are applied only
        // when positive, and resolution only when 2 or more: a Width of -5 leaves the default
        // width in place without a warning.
        var plane = Plane.WorldXY;
        double d = 0;
        int n = 0;
        bool b = false;
        if (DA.GetData(1, ref plane) && plane.IsValid) project.Workbench = plane;
        if (DA.GetData(2, ref d) && d > 0) project.WorldWidth = d;
        if (DA.GetData(3, ref d) && d > 0) project.WorldHeight = d;
        if (DA.GetData(4, ref n) && n >= 2) project.Resolution = n;
        if (DA.GetData(5, ref b)) project.OutputType = b ? ReliefOutputType.Solid : ReliefOutputType.Surface;
        // Cap Distance is taken as given, zero or negative included.
        if (DA.GetData(6, ref d)) project.CapDistance = d;
        if (DA.GetData(7, ref b)) project.DeleteBase = b;
        bool flatBase = false;
        // This must follow the Thickness read: Flat Base only upgrades Solid, so with Thickness
        // false it has no effect.
        if (DA.GetData(8, ref flatBase) && flatBase && project.OutputType == ReliefOutputType.Solid)
            project.OutputType = ReliefOutputType.SolidFlat;
        if (DA.GetData(9, ref d))
        {
            // Out-of-range values are clamped after the warning: 60 becomes 50 and -3 becomes 0.
            if (d < 0 || d > 50)
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                    "Smooth is a blur radius from 0 to 50: clamped.");
            project.Smooth = Math.Max(0, Math.Min(50, d));
        }
        Color color = Color.Empty;
        // An empty colour counts as no colour, so nothing is painted.
        bool hasColor = DA.GetData(10, ref color) && !color.IsEmpty;

        int skipped = 0;
        foreach (var wrapper in wrappers)
        {
            // Null wrappers and non-operation values are counted and dropped. The rest keep their
            // input order, which is the order they apply in.
            if (wrapper?.Value is ReliefOperation op) project.Operations.Add(op);
            else skipped++;
        }
        if (skipped > 0)
            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                $"{skipped} input(s) on Operations are not relief operations and were ignored.");

        if (project.Operations.Count == 0)
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "No operations connected.");
            return;
        }

        Mesh mesh;
        // Any exception from preparing, recomputing or building becomes an Error message and
        // leaves the output empty.
        try
        {
            // Grid-space brush strokes are remapped to their workbench first.
            foreach (var op in project.Operations)
                if (op is DeferredSmoothOperation deferred) deferred.Prepare(project);
            project.Recompute(null);
            mesh = project.BuildOutputMesh();
        }
        catch (Exception e)
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, e.Message);
            return;
        }

        // Broken operations only raise a warning; a non-null mesh is still output.
        int broken = 0;
        foreach (var op in project.Operations)
            if (op.IsBroken) broken++;
        if (broken > 0)
            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                $"{broken} operation(s) have no usable geometry (curves must be closed).");
        if (mesh == null)
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "The relief is empty.");
            return;
        }

        // Alpha is forced to 255, so a translucent input colour still paints fully opaque
        // vertices.
        if (hasColor) mesh.VertexColors.CreateMonotoneMesh(Color.FromArgb(255, color));
        DA.SetData(0, mesh);
        // For example, three operations on a 200 by 120 grid show "3 ops · 200x120".
        Message = $"{project.Operations.Count} ops · {project.GridWidth}x{project.GridHeight}";
    }

    /// <summary>
    /// Uses the same loading hook as the Relief Texture component.
    /// </summary>
    public override bool Read(GH_IO.Serialization.GH_IReader reader) =>
        Readers.Primary.ReaderIO.Read(this, reader, base.Read);

    public override GH_Exposure Exposure => GH_Exposure.primary;
    protected override Bitmap Icon => Properties.Resources.RELIEF_PROJECT;
    /// <summary>
    /// Shares its GUID stem with the Relief Smooth and Relief Texture components. Saved definitions
    /// find the component by this GUID, so it must not change.
    /// </summary>
    public override Guid ComponentGuid => new("8C4E1A75-3B9D-4F26-A7E0-5D1C9B3F6E42");
}
