/*
 * Combines the global scheme and any number of connected scheme dictionaries through
 * SchemeCombiner, and publishes the combined JSON plus one JSON per section on every solve. It
 * writes the combined JSON to variants/<SKU>.scheme only when Enabled is true and a SKU is given.
 * The folder comes from the Path input if that folder exists, else the definition's folder, else
 * the Desktop. An existing file is kept unless Overwrite is true. File Paths lists the written
 * file, or is empty when nothing was written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using GH_IO.Serialization;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json;
using ArtisanGrasshopper.Components.Readers.Primary;

namespace ArtisanGrasshopper.Components.Exporters
{
    /// <summary>
    /// Export Scheme component - combines any number of component schemes plus the global scheme into one flat
    /// JSON, outputs each section as its own flat JSON, and writes &lt;sku&gt;.scheme to variants/
    /// </summary>
    public class ExportSchemeComponent : GH_Component
    {
        public ExportSchemeComponent()
          : base("Export Scheme", "Export Scheme",
              "Combines the global scheme and any number of component schemes into one flat JSON (keys prefixed with their section, e.g. center_stone.material), outputs each section as its own flat JSON and writes variants/<sku>.scheme. The section of each scheme is inferred from its keys (basket_... is gemset, cathedral_... is shank...).",
              "Artisan", "Exporters")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.obscure;

        protected override System.Drawing.Bitmap Icon => ArtisanGrasshopper.Properties.Resources.ExportScheme;

        public override Guid ComponentGuid => new Guid("2E5C8B41-9F3D-4A6C-8E1B-7D4F5A2C6B83");

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Combine is called with Global at index 4 and Schemes at index 5, so inserting or
            // reordering inputs here must be mirrored in that call.
            pManager.AddBooleanParameter("Enabled", "Enabled", "Enable or disable the file export. The JSON outputs are always computed.", GH_ParamAccess.item, false);
            pManager.AddTextParameter("SKU", "SKU", "SKU string: the file is written as variants/<SKU>.scheme.", GH_ParamAccess.item);
            pManager[1].Optional = true;
            pManager.AddTextParameter("Path", "Path", "Folder path where the file will be saved. If empty, uses the Grasshopper definition folder.", GH_ParamAccess.item);
            pManager[2].Optional = true;
            pManager.AddBooleanParameter("Overwrite", "Overwrite", "Overwrite the file if it already exists.", GH_ParamAccess.item, false);
            pManager.AddGenericParameter("Global", "Global", "Global scheme dictionary", GH_ParamAccess.item);
            pManager[4].Optional = true;
            pManager.AddGenericParameter("Schemes", "Schemes", "Scheme dictionaries from the center stone, gemset, shank and eternity components. Connect as many as needed (Shift+drag): each one goes to the section its keys belong to.", GH_ParamAccess.list);
            pManager[5].Optional = true;
            pManager[5].DataMapping = GH_DataMapping.Flatten;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // The section outputs follow SchemeCombiner.Sections, except that File Paths sits at
            // index 6 between Eternity and Wedding. The index mapping in SolveInstance depends on
            // this order.
            pManager.AddTextParameter("JSON", "JSON", "Flat combined scheme: one object whose keys are <section>.<field>, matching the readers' schemes.", GH_ParamAccess.item);
            pManager.AddTextParameter("Global", "Global", "Global scheme as a flat JSON (feeds Global Reader).", GH_ParamAccess.item);
            pManager.AddTextParameter("Center Stone", "Center Stone", "Center stone scheme as a flat JSON (feeds Center Stone Reader).", GH_ParamAccess.item);
            pManager.AddTextParameter("Gemset", "Gemset", "Gemset scheme as a flat JSON (feeds the Gemset readers).", GH_ParamAccess.item);
            pManager.AddTextParameter("Shank", "Shank", "Shank scheme as a flat JSON (feeds the Shank readers).", GH_ParamAccess.item);
            pManager.AddTextParameter("Eternity", "Eternity", "Eternity scheme as a flat JSON (feeds Eternity Reader).", GH_ParamAccess.item);
            pManager.AddTextParameter("File Paths", "Paths", "Exported file paths", GH_ParamAccess.list);
            pManager.AddTextParameter("Wedding", "Wedding", "Wedding rings scheme as a flat JSON (feeds Wedding Reader).", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;

            bool enabled = false;
            bool overwrite = false;
            string skuInput = string.Empty;
            string pathInput = string.Empty;

            DA.GetData(0, ref enabled);
            DA.GetData(1, ref skuInput);
            DA.GetData(2, ref pathInput);
            DA.GetData(3, ref overwrite);

            // Combine runs before the Enabled check, so the JSON outputs are produced even when
            // export is off. A null result means an error was already reported, and no output is
            // set.
            var result = SchemeCombiner.Combine(this, DA, globalIndex: 4, schemesIndex: 5);
            if (result == null) return;

            DA.SetData(0, result.CombinedJson);
            // Section i goes to output 1 + i for global through eternity (i = 0..4, outputs 1..5)
            // and skips File Paths, so wedding at i = 5 goes to output 7.
            for (int i = 0; i < SchemeCombiner.Sections.Length; i++)
                DA.SetData(i < 5 ? 1 + i : 2 + i, result.SectionJson[i]);

            if (!enabled)
            {
                // Each early exit sets File Paths to an explicit empty list instead of leaving the
                // output unset.
                DA.SetDataList(6, new List<string>());
                return;
            }

            if (string.IsNullOrWhiteSpace(skuInput))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "SKU is empty: nothing written.");
                DA.SetDataList(6, new List<string>());
                return;
            }

            string filePath;
            // A Path that is filled in but does not exist falls back exactly like an empty one; it
            // is not created.
            if (!string.IsNullOrWhiteSpace(pathInput) && Directory.Exists(pathInput))
            {
                filePath = pathInput;
            }
            else
            {
                string ghPath = OnPingDocument()?.FilePath;
                filePath = !string.IsNullOrEmpty(ghPath)
                    ? Path.GetDirectoryName(ghPath)
                    : Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            }

            string variantsDir = Path.Combine(filePath, "variants");
            // The variants folder is created here even when the write is later skipped because the
            // file already exists.
            if (!Directory.Exists(variantsDir)) Directory.CreateDirectory(variantsDir);

            // Example: SKU "R-100" with Path Export gives Export/variants/R-100.scheme. The SKU is
            // used as typed, including any surrounding spaces.
            string fullPath = Path.Combine(variantsDir, skuInput + ".scheme");

            if (File.Exists(fullPath) && !overwrite)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"File already exists: {fullPath}. Skipped.");
                DA.SetDataList(6, new List<string>());
                return;
            }

            try
            {
                // Always UTF-8 without BOM. .NET's Encoding.UTF8 emits a BOM.
                File.WriteAllText(fullPath, result.CombinedJson, new UTF8Encoding(false));
                // On success File Paths holds exactly the one written path.
                DA.SetDataList(6, new List<string> { fullPath });
            }
            catch (Exception ex)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Failed to write file: {ex.Message}");
                DA.SetDataList(6, new List<string>());
            }
        }

        /// <summary>
        /// Reading the component's saved state is handed to ReaderIO.Read, which receives base.Read
        /// as a callback.
        /// </summary>
        public override bool Read(GH_IReader reader) => ReaderIO.Read(this, reader, base.Read);
    }
}
