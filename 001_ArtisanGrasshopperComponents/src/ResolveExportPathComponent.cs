/*
 * Component, declared outside any namespace, that chooses a folder for export. A custom path is
 * used only when it is non-blank and already exists on disk. Otherwise the folder of the saved
 * definition is used, and the user's Desktop when the definition is unsaved.
 */
using Grasshopper.Kernel;
using System;
using System.IO;
using ArtisanGrasshopper.Properties;

public class ResolveExportPathComponent : GH_Component
{
    public ResolveExportPathComponent()
        : base("GH Path", "GH Path",
              "Resolve export folder path. If input is null/empty, returns the .gh definition folder.",
              "Artisan", "Utils")
    {
    }

    public override Guid ComponentGuid => new Guid("C3F20A1C-5B51-4B5D-B07E-33292F1D22AC");

    protected override System.Drawing.Bitmap Icon => Resources.FOLDER_PATH;

    public override GH_Exposure Exposure => GH_Exposure.obscure;

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        pManager.AddTextParameter("Custom Path", "Path",
            "Custom export path. If empty, use Grasshopper definition folder.",
            GH_ParamAccess.item);

        // With the input optional the component still solves when nothing is connected. GetData
        // then returns false and customPath keeps its empty start value.
        pManager[0].Optional = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddTextParameter("Resolved Path", "Path",
            "Final export path", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        if (!ArtisanGrasshopper.ArtisanLicense.Require(this)) return;

        string customPath = "";
        DA.GetData(0, ref customPath);

        string resultPath = "";

        // Si hay valor en entrada → usarlo
        if (!string.IsNullOrWhiteSpace(customPath) && Directory.Exists(customPath))
        {
            // A path that is given but missing on disk is not created here; it goes to the else
            // branch exactly like an empty input.
            resultPath = customPath;
        }
        else
        {
            // Usar carpeta del .gh
            var doc = OnPingDocument();
            string ghPath = doc?.FilePath;

            // The Desktop fallback means the output is never empty, unlike
            // ResolveGhFileNameComponent's Folder output.
            if (!string.IsNullOrEmpty(ghPath))
                resultPath = Path.GetDirectoryName(ghPath);
            else
                resultPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
        }

        DA.SetData(0, resultPath);
    }
}
