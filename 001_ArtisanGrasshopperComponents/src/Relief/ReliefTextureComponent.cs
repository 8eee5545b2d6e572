using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using ShapesKernel.Relief;

namespace ArtisanGrasshopper.Components.Relief;

/// <summary>
/// A layer that tiles a grayscale texture over the workbench (or over the
/// given closed curves), height by luminance.
///
/// The image is referenced by name in the Artisan Textures3D folder
/// ("KNURL01.jpg") or by a full path; this component resolves a typed name
/// through the library folder so the preview works without any setup.
/// </summary>
public class ReliefTextureComponent : GH_Component
{
    public ReliefTextureComponent() : base(
        "Relief Texture", "Texture",
        "Relief operation: tiles a grayscale texture (a name from the Artisan " +
        "Textures3D library, or an image path) over the workbench or inside the " +
        "given closed curves",
        "Artistic", "Relief")
    {
    }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        var defaults = new TextureOperation();
        pManager.AddTextParameter("Texture", "Texture",
            "Texture file name in the Artisan Textures3D library (e.g. KNURL01.jpg), " +
            "or a full image path", GH_ParamAccess.item);
        pManager.AddCurveParameter("Curves", "Curves",
            "Optional closed curves: the texture is fitted to their bounds and " +
            "clipped by them", GH_ParamAccess.list);
        pManager[1].Optional = true;
        pManager.AddNumberParameter("Height", "H",
            "Height at pure white (negative engraves)", GH_ParamAccess.item, defaults.Height);
        pManager.AddBooleanParameter("Invert", "Invert", "Invert the texture (black = Height)",
            GH_ParamAccess.item, defaults.Invert);
        pManager.AddNumberParameter("Tiles U", "U", "Repetitions along U",
            GH_ParamAccess.item, defaults.TilesU);
        pManager.AddNumberParameter("Tiles V", "V", "Repetitions along V",
            GH_ParamAccess.item, defaults.TilesV);
        pManager.AddBooleanParameter("Enabled", "On", "Include this operation in the relief",
            GH_ParamAccess.item, true);
        pManager.AddTextParameter("Combine Mode", "Mode",
            "How the layer merges into the field: Add, Subtract, ZMax or ZMin",
            GH_ParamAccess.item, ReliefCombineMode.Add.ToString());
        pManager.AddIntegerParameter("Mirror", "Mirror", ReliefOperationInputs.MirrorDescription,
            GH_ParamAccess.item, (int)defaults.Mirror);
        pManager[8].Optional = true;
        pManager.AddPointParameter("Mirror Origin", "MO", ReliefOperationInputs.MirrorOriginDescription,
            GH_ParamAccess.item, defaults.MirrorOrigin);
        pManager[9].Optional = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddGenericParameter("Operation", "Op",
            "Relief operation (connect to Relief Project)", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        if (!ArtisanLicense.Require(this)) return;

        string texture = null;
        // A missing or blank name outputs nothing and raises no message.
        if (!DA.GetData(0, ref texture) || string.IsNullOrWhiteSpace(texture)) return;
        texture = texture.Trim();
        // The resolver is installed before the check, so the lookup below always runs through a
        // set resolver.
        EnsureResolver();
        // The name is resolved at solve time: a missing file is reported on
        // the component and no operation is output.
        if (TextureOperation.PathResolver(texture) == null)
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Texture not found: " + texture);
            return;
        }

        var curves = new List<Curve>();
        DA.GetDataList(1, curves);

        // The trimmed name is stored, not the resolved path, so resolution happens again wherever
        // the operation is evaluated.
        var op = new TextureOperation { TextureName = texture };
        double d = 0;
        bool flag = false;
        if (DA.GetData(2, ref d)) op.Height = d;
        if (DA.GetData(3, ref flag)) op.Invert = flag;
        // Tile counts of zero or less keep the default. Fractional counts are accepted.
        if (DA.GetData(4, ref d) && d > 0) op.TilesU = d;
        if (DA.GetData(5, ref d) && d > 0) op.TilesV = d;
        ReliefOperationInputs.ReadCommon(DA, 6, op, this);
        ReliefOperationInputs.ReadMirror(DA, 8, op, this);

        // Only closed curves are kept. With none, the texture covers the whole workbench.
        int skipped = ReliefCurves.AddClosed(curves, op.Curves);
        if (skipped > 0)
            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                $"{skipped} open curve(s) ignored: clipping needs closed curves.");

        DA.SetData(0, new GH_ObjectWrapper(op));
        // Only the file name is shown, even when a full path was typed.
        Message = Path.GetFileName(texture);
    }

    /// <summary>
    /// Installs the component-side texture resolver: a typed name is looked up
    /// through the Artisan Textures3D folder (the library's locations), anything
    /// else is taken as a path. Idempotent.
    /// </summary>
    private static void EnsureResolver()
    {
        // The resolver is static and shared by all instances. Once any resolver is set, including
        // one installed elsewhere, this one is never installed.
        if (TextureOperation.PathResolver != null) return;
        TextureOperation.PathResolver = name =>
        {
            if (string.IsNullOrWhiteSpace(name)) return null;
            // An existing path wins over a library name of the same text.
            if (File.Exists(name)) return name;
            // The first match from the library locations is returned. No match, or an empty
            // search, gives null, which the component reports as not found.
            foreach (var path in ArtisanUserFiles.Find(Path.Combine("Textures3D", name)))
                return path;
            return null;
        };
    }

    public override bool Read(GH_IO.Serialization.GH_IReader reader) =>
        Readers.Primary.ReaderIO.Read(this, reader, base.Read);

    public override GH_Exposure Exposure => GH_Exposure.secondary;
    protected override Bitmap Icon => Properties.Resources.RELIEF_TEXTURE;
    public override Guid ComponentGuid => new("8C4E1A75-3B9D-4F26-A7E0-5D1C9B3F6E46");
}
