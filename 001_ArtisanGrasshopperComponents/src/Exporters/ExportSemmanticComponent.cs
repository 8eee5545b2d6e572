/*
 * Joins an optional design type and any number of semantic text fragments into one space-separated
 * string and always outputs it. When enabled, it also writes the text as UTF-8 to
 * variants/<SKU>.semantic under the chosen folder. Fragment inputs after the five fixed inputs can
 * be added or removed and are kept numbered Semantic 1, Semantic 2 and so on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ArtisanGrasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;

namespace ArtisanGrasshopper.Components.Exporters
{
    public class ExportSemmanticComponent : GH_Component, IGH_VariableParameterComponent
    {
        /// <summary>
        /// Inputs 0–4 are fixed (Enabled, SKU, Path, Design Type, Overwrite); fragments start at
        /// index 5.
        /// </summary>
        private const int FixedInputCount = 5;

        public ExportSemmanticComponent()
            : base("Semantic Export", "Semantic",
                "Semantic file export. Add extra Semantic inputs via Zoom (+/-).",
                "Artisan", "Exporters")
        { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Enabled and Overwrite both default to false, so nothing is written and no file is
            // replaced unless requested.
            pManager.AddBooleanParameter("Enabled", "Enabled", "Enable or disable export", GH_ParamAccess.item, false);
            pManager.AddTextParameter("SKU", "SKU", "SKU string", GH_ParamAccess.item); pManager[1].Optional = true;
            pManager.AddTextParameter("Path", "Path", "Folder path where files will be saved. If empty, uses the Grasshopper definition folder.", GH_ParamAccess.item); pManager[2].Optional = true;
            pManager.AddTextParameter("Design Type", "Type", "Design type (e.g. Ring, Bracelet, Earring...)", GH_ParamAccess.item); pManager[3].Optional = true;
            pManager.AddBooleanParameter("Overwrite", "Overwrite", "Overwrite files if they already exist", GH_ParamAccess.item, false);
            pManager.AddTextParameter("Semantic 1", "S1", "Semantic text fragment", GH_ParamAccess.item); pManager[5].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Semantic Text", "Semantic", "Generated semantic text", GH_ParamAccess.item);
            pManager.AddTextParameter("File Paths", "Paths", "Exported file paths", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;

            bool enabled = false;
            string designType = string.Empty;
            string sku = string.Empty, path = string.Empty;
            bool overwrite = false;

            DA.GetData(0, ref enabled);
            DA.GetData(1, ref sku);
            DA.GetData(2, ref path);
            DA.GetData(3, ref designType);
            DA.GetData(4, ref overwrite);

            // Design type comes first, then fragments in input order, and blank or unconnected
            // ones are skipped. "Ring", "solitaire", "", "halo" gives "Ring solitaire halo".
            var parts = new List<string>();
            if (!string.IsNullOrWhiteSpace(designType)) parts.Add(designType);
            for (int i = 5; i < Params.Input.Count; i++)
            {
                string val = string.Empty;
                if (DA.GetData(i, ref val) && !string.IsNullOrWhiteSpace(val)) parts.Add(val);
            }

            string semantic = string.Join(" ", parts);
            // The text output is set before the Enabled check, so it updates even while export is
            // off.
            DA.SetData(0, semantic);

            if (!enabled)
            {
                DA.SetDataList(1, new List<string>());
                return;
            }

            string dirPath;
            // A blank or nonexistent Path falls back to the definition's folder, or to the Desktop
            // when the document is unsaved.
            if (!string.IsNullOrWhiteSpace(path) && Directory.Exists(path))
            {
                dirPath = path;
            }
            else
            {
                string defDir = OnPingDocument()?.FilePath;
                dirPath = !string.IsNullOrEmpty(defDir) ? Path.GetDirectoryName(defDir) : Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            }

            // The variants subfolder is created on demand; CreateDirectory also creates any
            // missing parent folders.
            string variantsDir = Path.Combine(dirPath, "variants");
            if (!Directory.Exists(variantsDir))
                Directory.CreateDirectory(variantsDir);

            // The file is named by the SKU input as given, so an unset SKU produces a file named
            // just ".semantic".
            string jsonPath = Path.Combine(variantsDir, sku + ".semantic");

            // With Overwrite off, an existing file is kept and only a warning is raised.
            if (File.Exists(jsonPath) && !overwrite)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                    $"File already exists: {jsonPath}. Skipped.");
                DA.SetDataList(1, new List<string>());
            }
            else
            {
                // Encoding.UTF8 writes a byte-order mark before the text.
                File.WriteAllText(jsonPath, semantic, Encoding.UTF8);
                DA.SetDataList(1, new List<string> { jsonPath });
            }
        }

        public bool CanInsertParameter(GH_ParameterSide side, int index)
        {
            return side == GH_ParameterSide.Input && index >= FixedInputCount;
        }

        public bool CanRemoveParameter(GH_ParameterSide side, int index)
        {
            // Only fragment inputs can be removed, and at least one always remains.
            return side == GH_ParameterSide.Input && index >= FixedInputCount && Params.Input.Count > FixedInputCount + 1;
        }

        public IGH_Param CreateParameter(GH_ParameterSide side, int index)
        {
            // Numbering comes from the insert position: index 6 becomes "Semantic 2"/"S2".
            int panelIndex = index - FixedInputCount + 1;
            var p = new Param_String
            {
                Name = $"Semantic {panelIndex}",
                NickName = $"S{panelIndex}",
                Description = "Semantic text fragment"
            };
            p.Access = GH_ParamAccess.item;
            p.Optional = true;
            return p;
        }

        public bool DestroyParameter(GH_ParameterSide side, int index) => true;

        /// <summary>
        /// Renumbers all fragment inputs after changes so names stay contiguous; SolveInstance
        /// reads them by position.
        /// </summary>
        public void VariableParameterMaintenance()
        {
            for (int i = FixedInputCount; i < Params.Input.Count; i++)
            {
                int panelIndex = i - FixedInputCount + 1;
                var p = Params.Input[i];
                p.Name = $"Semantic {panelIndex}";
                p.NickName = $"S{panelIndex}";
                p.Description = "Semantic text fragment";
                p.Optional = true;
            }
        }

        protected override System.Drawing.Bitmap Icon => ArtisanGrasshopper.Properties.Resources.Export_Semantic;
        public override GH_Exposure Exposure => GH_Exposure.obscure;
        public override Guid ComponentGuid => new Guid("EB7E2279-DA2B-472D-871E-33B550BA5AA9");
    }
}
