/*
 * Resizes one ring mesh to each diameter in a list of target inner diameters, optionally adding a
 * tag and a sprue per size, and spaces the results along Y. The inputs take their defaults from a
 * fresh Resizer model. SolveInstance builds another fresh model and overwrites only the settings
 * whose inputs deliver data. It then hands a copy of the ring, the current and target diameters,
 * and this shared model to ResizerObject once per size. Sizes that are invalid or fail to resize
 * are skipped with a message, and the rest are shifted and collected into four output lists.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using Rhino.Geometry;
using ShapesKernel.Models;
using ShapesKernel.Objects;

namespace ArtisanGrasshopper.Components.Manufacturing;

/// <summary>
/// Resizes a ring mesh across a run of target diameters: every size is
/// rebuilt by <see cref="ShapesKernel.Objects.ResizerObject"/>, with an
/// optional identifier tag and sprue, and the rings are laid out in a
/// row along Y.
/// </summary>
public class ResizerComponent : GH_Component
{
    public ResizerComponent()
      : base("Ring Resizer", "Ring Resizer",
             "Resizes a ring mesh to a run of inner diameters, with an optional identifier tag and sprue per size, laid in a row along Y",
             "Manufacturing", "Printing")
    {
    }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        // This instance is read only for default values, so the input defaults match the model's
        // own.
        var model = new Resizer();

        pManager.AddBooleanParameter("Enable", "Enable", "Enable the resizer (one boolean pipeline per size)", GH_ParamAccess.item, false);
        pManager.AddMeshParameter("Ring", "Ring", "The ring mesh to resize (a closed mesh)", GH_ParamAccess.item);
        pManager.AddNumberParameter("From Diameter", "From", "Inner diameter of the ring as it is (mm)", GH_ParamAccess.item);
        pManager.AddNumberParameter("To Diameters", "To", "Target inner diameters (mm), one ring each", GH_ParamAccess.list);
        pManager.AddTextParameter("Names", "Names", "Labels for the sizes, parallel to To Diameters (default: the diameter)", GH_ParamAccess.list);
        // The Names input is optional, and missing entries fall back to the formatted diameter.
        pManager[4].Optional = true;

        // The default is the enum name in upper case, but parsing ignores case, so any casing of
        // the text works.
        pManager.AddTextParameter("Mode", "Mode", "UNIFORM scales the whole ring; VARIABLE keeps the top (the head) and stretches the shank", GH_ParamAccess.item, model.Mode.ToString().ToUpperInvariant());
        pManager.AddNumberParameter("Angle", "Angle", "VARIABLE: angle of the band kept untouched at the top (degrees)", GH_ParamAccess.item, model.Angle);
        pManager.AddBooleanParameter("Force Boolean", "Boolean", "Union the ring, tag and sprue into one mesh", GH_ParamAccess.item, model.ForceBoolean);
        pManager.AddNumberParameter("Spacing", "Spacing", "Distance between consecutive rings along Y (0 = all in place)", GH_ParamAccess.item, model.Shank.RingDistance);

        pManager.AddBooleanParameter("Identifier", "Id", "Add an identifier tag with the size name to each ring", GH_ParamAccess.item, model.Identifier.Enable);
        pManager.AddTextParameter("Reference", "Ref", "Text written before the size name on the tag", GH_ParamAccess.item, model.Identifier.RingReference);
        pManager.AddNumberParameter("Font Size", "Font", "Tag font size", GH_ParamAccess.item, model.Identifier.FontSize);
        pManager.AddNumberParameter("Tag Diameter", "TagD", "Tag disc diameter", GH_ParamAccess.item, model.Identifier.Diameter);
        pManager.AddNumberParameter("Tag Thickness", "TagT", "Tag thickness", GH_ParamAccess.item, model.Identifier.Thickness);
        pManager.AddNumberParameter("Tag Offset", "TagOff", "Tag offset from the ring", GH_ParamAccess.item, model.Identifier.Offset);
        pManager.AddNumberParameter("Tag Move Z", "TagZ", "Vertical shift of the tag", GH_ParamAccess.item, model.Identifier.MoveInZ);

        pManager.AddBooleanParameter("Sprue", "Sprue", "Add a single sprue under each ring", GH_ParamAccess.item, model.Sprue.Enable);
        pManager.AddNumberParameter("Sprue Height", "SprueH", "Sprue height", GH_ParamAccess.item, model.Sprue.Height);
        pManager.AddNumberParameter("Sprue Top X", "SprueTX", "Sprue section at the ring, X", GH_ParamAccess.item, model.Sprue.TopX);
        pManager.AddNumberParameter("Sprue Top Y", "SprueTY", "Sprue section at the ring, Y", GH_ParamAccess.item, model.Sprue.TopY);
        pManager.AddNumberParameter("Sprue Bottom X", "SprueBX", "Sprue section at the base, X", GH_ParamAccess.item, model.Sprue.BottomX);
        pManager.AddNumberParameter("Sprue Bottom Y", "SprueBY", "Sprue section at the base, Y", GH_ParamAccess.item, model.Sprue.BottomY);
        pManager.AddNumberParameter("Sprue Inside Ring", "SprueIn", "How far the sprue enters the ring", GH_ParamAccess.item, model.Sprue.InsideRing);
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddMeshParameter("Rings", "Rings", "The resized rings, one per target diameter", GH_ParamAccess.list);
        pManager.AddMeshParameter("Identifiers", "Ids", "The identifier tags (when enabled)", GH_ParamAccess.list);
        pManager.AddMeshParameter("Sprues", "Sprues", "The sprues (when enabled)", GH_ParamAccess.list);
        pManager.AddTextParameter("Names", "Names", "The size name of each ring", GH_ParamAccess.list);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        if (!ArtisanLicense.Require(this)) return;

        bool enable = false;
        DA.GetData(0, ref enable);
        // A disabled component returns before any work, leaving all outputs empty.
        if (!enable) return;

        Mesh ring = null;
        if (!DA.GetData(1, ref ring) || ring == null || !ring.IsValid)
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "A ring mesh is required.");
            return;
        }

        double currentDiameter = 0;
        if (!DA.GetData(2, ref currentDiameter) || currentDiameter <= 0)
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "The current inner diameter must be > 0.");
            return;
        }

        var targets = new List<double>();
        if (!DA.GetDataList(3, targets) || targets.Count == 0)
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "At least one target diameter is required.");
            return;
        }

        var names = new List<string>();
        DA.GetDataList(4, names);

        // A fresh model per solve means settings from an earlier run never carry over, and its
        // defaults match the registered ones.
        var model = new Resizer();
        // These scratch values are reused across reads, but each value is written to the model
        // only when its own GetData call succeeds.
        string sText = null;
        double sNumber = 0;
        bool sBool = false;

        // The text is trimmed and matched to ResizeMode ignoring case; empty or unknown text keeps
        // the default mode without a warning.
        if (DA.GetData(5, ref sText) && Enum.TryParse<ResizeMode>(sText?.Trim(), true, out ResizeMode mode)) model.Mode = mode;
        if (DA.GetData(6, ref sNumber)) model.Angle = sNumber;
        if (DA.GetData(7, ref sBool)) model.ForceBoolean = sBool;
        // Spacing stays local rather than going on the model, because it is applied in this method
        // after each resize.
        double spacing = model.Shank.RingDistance;
        DA.GetData(8, ref spacing);

        if (DA.GetData(9, ref sBool)) model.Identifier.Enable = sBool;
        // A null text is stored as an empty string, so the tag prefix is never null.
        if (DA.GetData(10, ref sText)) model.Identifier.RingReference = sText ?? "";
        if (DA.GetData(11, ref sNumber)) model.Identifier.FontSize = sNumber;
        if (DA.GetData(12, ref sNumber)) model.Identifier.Diameter = sNumber;
        if (DA.GetData(13, ref sNumber)) model.Identifier.Thickness = sNumber;
        if (DA.GetData(14, ref sNumber)) model.Identifier.Offset = sNumber;
        if (DA.GetData(15, ref sNumber)) model.Identifier.MoveInZ = sNumber;

        if (DA.GetData(16, ref sBool)) model.Sprue.Enable = sBool;
        if (DA.GetData(17, ref sNumber)) model.Sprue.Height = sNumber;
        if (DA.GetData(18, ref sNumber)) model.Sprue.TopX = sNumber;
        if (DA.GetData(19, ref sNumber)) model.Sprue.TopY = sNumber;
        if (DA.GetData(20, ref sNumber)) model.Sprue.BottomX = sNumber;
        if (DA.GetData(21, ref sNumber)) model.Sprue.BottomY = sNumber;
        if (DA.GetData(22, ref sNumber)) model.Sprue.InsideRing = sNumber;

        var rings = new List<Mesh>();
        var idMeshes = new List<Mesh>();
        var spruMeshes = new List<Mesh>();
        var size = new List<string>();

        // The index i counts every target, including skipped ones, and drives both the name lookup
        // and the Y offset.
        for (int i = 0; i < targets.Count; i++)
        {
            double toDiameter = targets[i];
            if (toDiameter <= 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Target diameter {i} must be > 0; skipped.");
                continue;
            }

            // Names pair with targets by position: Names {"S","M"} with targets {16,17,18} gives
            // "S", "M", "18", and blank entries also fall back. The "0.##" format drops trailing
            // zeros, so 17.5 gives "17.5" and 18 gives "18".
            string name = i < names.Count && !string.IsNullOrWhiteSpace(names[i])
                ? names[i]
                : toDiameter.ToString("0.##");

            Mesh resized, idMesh, spruMesh;
            try
            {
                // Each size gets its own duplicate of the input mesh, so every resize starts from
                // the same ring.
                var obj = new global::ShapesKernel.Objects.ResizerObject(ring.DuplicateMesh(), currentDiameter, toDiameter, model);
                // The last two outputs of Compute are discarded. A false result or a null ring
                // skips this size with a warning.
                if (!obj.Compute(name, out resized, out spruMesh, out idMesh,
                    out Mesh _, out List<Curve> _) || resized == null)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Resize to Ø{toDiameter:0.##} mm failed. The mesh must be a closed ring.");
                    continue;
                }
            }
            catch (ArgumentException ex)
            {
                // An ArgumentException becomes an error message for this size only, and the loop
                // goes on; other exception types are not caught here.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, ex.Message);
                continue;
            }

            // Lay each size out in a row along Y.
            Transform shift = Transform.Translation(0.0, spacing * (i + 1), 0.0);
            // The offset is spacing × (i + 1), so even the first size moves: a spacing of 25 puts
            // targets 0, 1 and 2 at Y 25, 50 and 75, and a skipped target leaves its slot empty.
            // With zero spacing, all sizes stay in place and no transform is applied.
            if (spacing != 0.0)
            {
                resized.Transform(shift);
                // The tag and sprue may be null; when present, they move with their ring.
                idMesh?.Transform(shift);
                spruMesh?.Transform(shift);
            }

            rings.Add(resized);
            // Null tags and sprues are left out, so Identifiers and Sprues can be shorter than
            // Rings and not aligned with it by index, while Names stays aligned with Rings.
            if (idMesh != null) idMeshes.Add(idMesh);
            if (spruMesh != null) spruMeshes.Add(spruMesh);
            size.Add(name);
        }

        DA.SetDataList(0, rings);
        DA.SetDataList(1, idMeshes);
        DA.SetDataList(2, spruMeshes);
        DA.SetDataList(3, size);
        // Counts the sizes actually produced, not the targets requested.
        Message = $"{rings.Count} sizes";
    }

    public override GH_Exposure Exposure => GH_Exposure.primary;
    protected override Bitmap Icon => Properties.Resources.MANUFACTURING_RESIZER;
    public override Guid ComponentGuid => new("B8E2D6F4-1A37-4C95-9D0B-7F3A5C8E2B16");
}
