/*
 * Builds a JSON document from an optional selectors text and any number of page inputs, writes it
 * to a folder as StyleID_selector.json, and outputs both the JSON and the file path. SolveInstance
 * reads the four fixed inputs, collects every non-blank page input from index 4 onward, and only
 * then checks Enabled. The variable-parameter members let users add or remove page inputs after
 * the fixed ones. VariableParameterMaintenance then renames those inputs to match their positions.
 */
using Grasshopper.Kernel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace ArtisanGrasshopper
{
    /// <summary>
    /// JSON exporter for the UI
    /// </summary>
    public class ExporterUIComponent : GH_Component, IGH_VariableParameterComponent
    {
        public ExporterUIComponent()
            : base(
                  "Export UI Files",
                  "Exporter UI",
                  "Saves JSON for UI",
                  "Artisan",
                  "Exporters")
        { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Enabled defaults to false, so nothing is written until it is set to true.
            pManager.AddBooleanParameter(
                "Enabled",
                "Enabled",
                "Set to true to enable saving",
                GH_ParamAccess.item,
                false);

            pManager.AddTextParameter(
                "StyleID",
                "StyleID",
                "Style identifier prefix. If empty, uses the Grasshopper filename.",
                GH_ParamAccess.item);
            pManager[1].Optional = true;

            pManager.AddTextParameter(
                "Path",
                "Path",
                "Directory path where the files will be saved",
                GH_ParamAccess.item);
            pManager[2].Optional = true;

            pManager.AddTextParameter(
                "Text_Selectors",
                "Selectors",
                "JSON content for selectors (optional)",
                GH_ParamAccess.item);
            pManager[3].Optional = true;

            // Page 1 is always fixed; additional page inputs are dynamic.
            pManager.AddTextParameter(
                "Page 1",
                "Page1",
                "Page name",
                GH_ParamAccess.item);
            pManager[4].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("JSON", "JSON", "JSON content of the exported file", GH_ParamAccess.item);
            pManager.AddTextParameter("Path", "Path", "Path of the exported JSON file", GH_ParamAccess.item);
        }

        /// <summary>
        /// Page inputs start at this index, so Page 1 sits at index 4.
        /// </summary>
        private const int FixedInputCount = 4; // Enabled, StyleID, Path, Text_Selectors

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;
            bool enabled = false;
            string styleID = null;
            string path = null;
            string selectors = null;

            // If Enabled yields no value, the solve ends silently, with no outputs and no message.
            if (!DA.GetData(0, ref enabled)) return;

            DA.GetData(1, ref styleID);
            DA.GetData(2, ref path);
            DA.GetData(3, ref selectors);

            // All page inputs: Page 1 and any dynamic ones beyond.
            var aggregatedPages = new List<string>();
            // Page inputs are read by position, so added pages are picked up without extra code.
            // Blank or unreadable pages are dropped, and the rest keep their order.
            for (int i = FixedInputCount; i < Params.Input.Count; i++)
            {
                string pageContent = string.Empty;
                if (DA.GetData(i, ref pageContent) && !string.IsNullOrWhiteSpace(pageContent))
                    aggregatedPages.Add(pageContent);
            }

            // The inputs are read before this check, but nothing is output or written while the
            // component is disabled.
            if (!enabled)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Component is disabled.");
                return;
            }

            // Default StyleID = Grasshopper filename.
            if (string.IsNullOrWhiteSpace(styleID))
            {
                // Example: a definition saved as ring.gh with no StyleID gives ring, and an
                // unsaved one gives Untitled.
                var doc = OnPingDocument();
                if (doc != null && !string.IsNullOrEmpty(doc.FilePath))
                    styleID = Path.GetFileNameWithoutExtension(doc.FilePath);
                else
                    styleID = "Untitled";
            }

            // Default Path = same directory as the Grasshopper file.
            if (string.IsNullOrWhiteSpace(path) || !Directory.Exists(path))
            {
                // A path that is blank or names a missing folder is replaced, so the method never
                // creates a directory; unsaved definitions fall back to the Desktop.
                var doc = OnPingDocument();
                if (doc != null && !string.IsNullOrEmpty(doc.FilePath))
                    path = Path.GetDirectoryName(doc.FilePath);
                else
                    path = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            }

            try
            {
                // Build combined JSON with selectors and pages
                var combined = new Dictionary<string, object>();

                // Parse selectors if it's a valid JSON
                if (!string.IsNullOrWhiteSpace(selectors))
                {
                    try
                    {
                        // A parsed object replaces the dictionary, so its top-level keys become
                        // the file's root keys. JSON that is not an object, such as an array,
                        // throws and is kept as raw text under selectors. The literal null leaves
                        // the dictionary empty.
                        var parsedSelectors = JsonConvert.DeserializeObject<Dictionary<string, object>>(selectors);
                        if (parsedSelectors != null)
                            combined = parsedSelectors;
                    }
                    catch
                    {
                        // If parsing fails, add as string value
                        combined["selectors"] = selectors;
                    }
                }

                // Add pages section if we have page definitions
                if (aggregatedPages.Count > 0)
                {
                    // This assignment overwrites any pages key that came from the selectors text.
                    combined["pages"] = aggregatedPages;
                }

                // Serialize combined JSON
                string combinedJson = JsonConvert.SerializeObject(combined, Formatting.Indented);
                // The JSON output is set before the file write, so if saving fails the JSON still
                // appears while Path stays empty.
                DA.SetData(0, combinedJson);

                // Save combined JSON to file
                string combinedFullPath = Path.Combine(path, styleID + "_selector.json");
                // Example: StyleID ring writes ring_selector.json, and an existing file with that
                // name is overwritten.
                File.WriteAllText(combinedFullPath, combinedJson);

                DA.SetData(1, combinedFullPath);
            }
            catch (Exception ex)
            {
                // Write failures, such as a folder that denies access, become an Error message on
                // the component.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to save files: " + ex.Message);
            }
        }

        public bool CanInsertParameter(GH_ParameterSide side, int index)
        {
            // Only the Page inputs (index >= FixedInputCount) may be added/removed.
            return side == GH_ParameterSide.Input && index >= FixedInputCount;
        }

        /// <summary>
        /// With Page 1 to Page 3 the input count is 7, so removal is allowed; with only Page 1 the
        /// count is 5 and removal is refused.
        /// </summary>
        public bool CanRemoveParameter(GH_ParameterSide side, int index)
        {
            // Keep at least Page 1 (index FixedInputCount).
            return side == GH_ParameterSide.Input && index >= FixedInputCount && Params.Input.Count > FixedInputCount + 1;
        }

        /// <summary>
        /// Example: inserting at index 6 creates Page 3.
        /// </summary>
        public IGH_Param CreateParameter(GH_ParameterSide side, int index)
        {
            // Dynamic pages are position-based: index N corresponds to "Page (N - FixedInputCount + 1)".
            int pageIndex = index - FixedInputCount + 1;
            var param = new Grasshopper.Kernel.Parameters.Param_String
            {
                Name = $"Page {pageIndex}",
                NickName = $"Page{pageIndex}",
                Description = "Page name",
                Access = GH_ParamAccess.item,
                Optional = true
            };
            return param;
        }

        public bool DestroyParameter(GH_ParameterSide side, int index)
        {
            // Returning true lets Grasshopper remove the page input; the remaining pages are
            // renamed in VariableParameterMaintenance.
            return true;
        }

        public void VariableParameterMaintenance()
        {
            // Re-number the dynamic Page inputs so names/positions always match after add/remove.
            for (int i = FixedInputCount; i < Params.Input.Count; i++)
            {
                // Removing Page 2 from Page 1 to Page 3 moves the old Page 3 to index 5, where it
                // is renamed Page 2.
                int pageIndex = i - FixedInputCount + 1;
                var p = Params.Input[i];
                p.Name = $"Page {pageIndex}";
                p.NickName = $"Page{pageIndex}";
                p.Description = "Page name";
                p.Optional = true;
            }
        }

        public override Guid ComponentGuid
        {
            get
            {
                // A fixed GUID keeps saved definitions bound to this component.
                return new Guid("D6AC81C9-7D8C-4B56-A4DD-3C6E48E2C925");
            }
        }
        protected override System.Drawing.Bitmap Icon => Properties.Resources.Export_UI;
        public override GH_Exposure Exposure => GH_Exposure.obscure;
    }
}
