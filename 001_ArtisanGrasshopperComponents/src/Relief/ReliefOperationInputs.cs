using Grasshopper.Kernel;
using Rhino.Geometry;
using ShapesKernel.Relief;

namespace ArtisanGrasshopper.Components.Relief;

/// <summary>
/// Input plumbing shared by the relief operation components (Enabled, Combine
/// Mode, Mirror, Mirror Origin). Optional inputs are read only when
/// connected, so the operations keep their defaults otherwise.
/// </summary>
internal static class ReliefOperationInputs
{
    public const string MirrorDescription =
        "Mirror copies of the operation about Mirror Origin, along the workbench axes: " +
        "0 = None, 1 = X (left and right), 2 = Y (bottom and top), 3 = XY (four copies)";

    public const string MirrorOriginDescription =
        "World point the mirror axes go through (default: the world origin)";

    /// <summary>Enabled + Combine Mode, the first two relief parameters.</summary>
    public static void ReadCommon(IGH_DataAccess DA, int enabledIndex, ReliefOperation op,
        GH_Component component)
    {
        bool enabled = true;
        string mode = null;
        // The default is fed through GetData, so an unconnected Enabled input leaves the
        // operation's own value.
        if (DA.GetData(enabledIndex, ref enabled)) op.Enabled = enabled;
        if (DA.GetData(enabledIndex + 1, ref mode) && !string.IsNullOrWhiteSpace(mode))
        {
            // Parsing trims and ignores case, so " zmax " selects ZMax. Unknown text keeps the
            // operation's existing mode and only warns.
            if (Enum.TryParse(mode.Trim(), ignoreCase: true, out ReliefCombineMode parsed)) op.CombineMode = parsed;
            else component.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                $"Unknown combine mode '{mode}': using Add.");
        }
    }

    /// <summary>Mirror + Mirror Origin, the last two relief parameters.</summary>
    public static void ReadMirror(IGH_DataAccess DA, int mirrorIndex, ReliefOperation op,
        GH_Component component)
    {
        int mirror = (int)ReliefMirror.None;
        Point3d origin = Point3d.Origin;
        if (DA.GetData(mirrorIndex, ref mirror))
        {
            // Any integer outside the enum, such as 4 or -1, leaves the mirror unchanged.
            if (Enum.IsDefined(typeof(ReliefMirror), mirror)) op.Mirror = (ReliefMirror)mirror;
            else component.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                $"Unknown mirror '{mirror}' (0 None, 1 X, 2 Y, 3 XY): using None.");
        }
        // An invalid point keeps the operation's existing mirror origin.
        if (DA.GetData(mirrorIndex + 1, ref origin) && origin.IsValid) op.MirrorOrigin = origin;
    }
}
