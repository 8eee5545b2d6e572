/*
 * Writes a product-info JSON file holding name, short description, description, style id and
 * default SKU, but only while Enabled is true. SolveInstance reads the seven inputs and fills a
 * blank style id and an empty or non-existent folder from the open Grasshopper definition. It then
 * serializes the five fields with Newtonsoft.Json, sets the JSON output and writes
 * <styleId>_info.json into that folder. An exception raised while building or writing the file
 * becomes an error message and is not thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Grasshopper.Kernel;
using Newtonsoft.Json;

namespace ArtisanGrasshopper.Components.Exporters
{
    /// <summary>
    /// Export Info component - exports product information (name, descriptions, style_id, default_sku) to JSON
    /// </summary>
    public class ExportInfoComponent : GH_Component
    {

        /// <summary>
        /// Initializes a new instance of the ExportInfoComponent class.
        /// </summary>
        public ExportInfoComponent()
          : base("Export Info", "Export Info", 
              "Exports product info as JSON (name, descriptions, style_id, default_sku).", 
              "Artisan", "Exporters")
        {
        }

        /// <summary>
        /// Grasshopper matches saved component instances to this class by this Guid, so changing it
        /// breaks existing definitions that contain the component.
        /// </summary>
        public override Guid ComponentGuid => new Guid("2a774c10-0368-46fc-8844-20b8c5391be1");

        protected override System.Drawing.Bitmap Icon => ArtisanGrasshopper.Properties.Resources.Export_Info;

        public override GH_Exposure Exposure => GH_Exposure.obscure;

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Enabled defaults to false, so a newly placed component writes nothing until it is
            // switched on. The other inputs are made optional by index, so the indices 1 to 6 must
            // stay in step with the order of the Add calls.
            pManager.AddBooleanParameter("Enabled", "Enabled", "Set to true to enable saving", GH_ParamAccess.item, false);
            pManager.AddTextParameter("Name", "Name", "Product name", GH_ParamAccess.item);
            pManager[1].Optional = true;

            pManager.AddTextParameter("Short Description", "Short Desc", "Short description of the product", GH_ParamAccess.item);
            pManager[2].Optional = true;

            pManager.AddTextParameter("Description", "Description", "Full description of the product", GH_ParamAccess.item);
            pManager[3].Optional = true;

            pManager.AddTextParameter("StyleID", "StyleID", "Style identifier. If empty, uses the Grasshopper filename.", GH_ParamAccess.item);
            pManager[4].Optional = true;

            pManager.AddTextParameter("Default SKU", "Default SKU", "Default SKU for the product", GH_ParamAccess.item);
            pManager[5].Optional = true;

            pManager.AddTextParameter("Path", "Path", "Directory path where the file will be saved", GH_ParamAccess.item);
            pManager[6].Optional = true;
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("JSON", "JSON", "JSON content of the exported file", GH_ParamAccess.item);
            pManager.AddTextParameter("Path", "Path", "Path of the exported JSON file", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // When ArtisanLicense.Require returns false the method stops before reading any input,
            // leaving both outputs unset.
            if (!ArtisanLicense.Require(this)) return;

            // Input variables
            bool enabled = false;
            string name = string.Empty;
            string shortDescription = string.Empty;
            string description = string.Empty;
            string styleId = string.Empty;
            string defaultSKU = string.Empty;
            string path = string.Empty;

            // Get input data
            if (!DA.GetData(0, ref enabled)) return;
            DA.GetData(1, ref name);
            DA.GetData(2, ref shortDescription);
            DA.GetData(3, ref description);
            DA.GetData(4, ref styleId);
            DA.GetData(5, ref defaultSKU);
            DA.GetData(6, ref path);

            // If disabled, report it and stop
            if (!enabled)
            {
                AddRuntimeMessage((GH_RuntimeMessageLevel)255, "Component is disabled.");
                return;
            }

            // Default styleId to the GH filename when empty
            if (string.IsNullOrWhiteSpace(styleId))
            {
                // Example: a definition saved as Rings/Solitaire.gh gives the style id
                // "Solitaire". An unsaved definition has no file path, so the literal "Untitled"
                // is used and the file becomes Untitled_info.json.
                string ghPath = OnPingDocument()?.FilePath;
                if (!string.IsNullOrEmpty(ghPath))
                    styleId = Path.GetFileNameWithoutExtension(ghPath);
                else
                    styleId = "Untitled";
            }

            // Default to the GH file folder (or Desktop) if path is empty or doesn't exist
            if (string.IsNullOrWhiteSpace(path) || !Directory.Exists(path))
            {
                // A path that is given but does not exist is replaced, not created. The file then
                // goes to the definition's folder, or to the Desktop for an unsaved definition.
                string ghPath = OnPingDocument()?.FilePath;
                if (!string.IsNullOrEmpty(ghPath))
                    path = Path.GetDirectoryName(ghPath);
                else
                    path = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            }

            try
            {
                // styleId needs no null fallback like the other fields, because the block above
                // guarantees it is non-blank.
                var data = new Dictionary<string, object>
                {
                    { "name", name ?? string.Empty },
                    { "short_description", shortDescription ?? string.Empty },
                    { "description", description ?? string.Empty },
                    { "style_id", styleId },
                    { "default_sku", defaultSKU ?? string.Empty }
                };

                string jsonContent = JsonConvert.SerializeObject(data, Formatting.Indented);

                // The JSON output is set before the write, so it still carries the content when
                // writing the file fails.
                DA.SetData(0, jsonContent);

                // The style id goes unchanged into the file name, so characters not allowed in
                // file names make the write fail into the catch below; an existing file of that
                // name is overwritten.
                string fileName = $"{styleId}_info.json";
                string fullPath = Path.Combine(path, fileName);
                File.WriteAllText(fullPath, jsonContent);

                DA.SetData(1, fullPath);
            }
            catch (Exception ex)
            {
                // On failure the Path output stays unset while JSON is already filled.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Failed to save file: {ex.Message}");
            }
        }
    }
}
