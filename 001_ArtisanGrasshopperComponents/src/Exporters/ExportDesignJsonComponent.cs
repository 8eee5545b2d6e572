/*
 * Turns the design's info, one or more scheme JSON texts and a configurator JSON text into one
 * indented JSON object with the keys "info", "schema" and "configurator_schema", and writes it
 * next to the saved .gh file or to a given path. SolveInstance parses every text through
 * ParseObject, which reports bad JSON and returns null so the solve stops with no outputs. It then
 * checks the info with ValidateInfo, merges the schemes in input order and sets the JSON output.
 * Only after that does it resolve and report the path and, if enabled, write the file.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using Grasshopper.Kernel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ArtisanGrasshopper.Components.Exporters
{
    public class ExportDesignJsonComponent : GH_Component
    {
        /// <summary>
        /// Info keys that ValidateInfo requires to be present and non-blank; an array value must
        /// also have at least one element.
        /// </summary>
        private static readonly string[] RequiredInfoFields = { "name", "description", "tags", "unique_id", "date" };

        public ExportDesignJsonComponent()
            : base("Export Design JSON", "Design JSON",
                   "Writes <gh file name>.json next to the .gh file with the info, the merged schema and the configurator schema.",
                   "Artisan", "Exporters") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddBooleanParameter("Enabled", "Enabled", "Set to false to compute the JSON without writing the file.", GH_ParamAccess.item, true);
            pManager.AddTextParameter("Info", "Info", "Info JSON (from the Info component).", GH_ParamAccess.item);
            pManager[1].Optional = true;
            pManager.AddTextParameter("Scheme", "Scheme", "Scheme JSONs (from the readers' Scheme outputs). Connect several: they are merged into one object.", GH_ParamAccess.list);
            pManager[2].Optional = true;
            pManager.AddTextParameter("Configurator Scheme", "Configurator", "Configurator scheme JSON. Empty writes {}.", GH_ParamAccess.item);
            pManager[3].Optional = true;
            pManager.AddTextParameter("Path", "Path", "Optional file path. Defaults to the .gh file's folder and name with a .json extension.", GH_ParamAccess.item);
            pManager[4].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("JSON", "JSON", "The design JSON.", GH_ParamAccess.item);
            pManager.AddTextParameter("Path", "Path", "Path of the written file.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;

            bool enabled = true;
            string info = null;
            string configuratorText = null;
            string path = null;
            var schemes = new List<string>();

            DA.GetData(0, ref enabled);
            DA.GetData(1, ref info);
            DA.GetDataList(2, schemes);
            DA.GetData(3, ref configuratorText);
            DA.GetData(4, ref path);

            var infoObj = ParseObject(info, "Info");
            if (infoObj == null) return;
            // Accepts either a bare info object or one wrapped as {"info":{...}}, so the output
            // never nests "info" twice; an empty Info input becomes {} here and then fails
            // validation with all five fields listed.
            infoObj = infoObj["info"] as JObject ?? infoObj;
            if (!ValidateInfo(infoObj)) return;

            var mergedSchema = new JObject();
            for (int i = 0; i < schemes.Count; i++)
            {
                var parsed = ParseObject(schemes[i], $"Scheme[{i}]");
                // One unparsable scheme stops the whole solve, so nothing is output or written.
                if (parsed == null) return;
                // Each scheme is unwrapped from a "schema" key, else a "scheme" key, else used
                // whole, then merged onto the running object, so later inputs are laid over
                // earlier ones.
                mergedSchema.Merge(parsed["schema"] as JObject ?? parsed["scheme"] as JObject ?? parsed);
            }

            var configurator = ParseObject(configuratorText, "Configurator Scheme");
            if (configurator == null) return;

            var output = new JObject
            {
                ["info"] = infoObj,
                ["schema"] = mergedSchema,
                ["configurator_schema"] = configurator
            };
            string json = output.ToString(Formatting.Indented);
            // The JSON output is set before the path is resolved, so it still appears when the
            // file is unsaved or the component is disabled.
            DA.SetData(0, json);

            if (string.IsNullOrWhiteSpace(path))
            {
                var src = OnPingDocument()?.FilePath;
                if (string.IsNullOrWhiteSpace(src))
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Save the Grasshopper file first, or connect a Path.");
                    return;
                }
                // For example, a document at C:\designs\ring.gh gives C:\designs\ring.json.
                path = Path.ChangeExtension(src, ".json");
            }
            DA.SetData(1, path);

            // The Path output is already set, so a disabled component still shows where the file
            // would go.
            if (!enabled)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Component is disabled.");
                return;
            }

            try
            {
                // UTF8Encoding(false) writes the file without a byte-order mark.
                File.WriteAllText(path, json, new UTF8Encoding(false));
                Message = Path.GetFileName(path);
            }
            catch (Exception ex)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to write file: " + ex.Message);
            }
        }

        private bool ValidateInfo(JObject info)
        {
            var missing = new List<string>();
            foreach (var field in RequiredInfoFields)
            {
                var token = info[field];
                bool ok;
                // An empty array such as "tags": [] counts as missing, while a number like 0
                // passes because its string form "0" is not blank.
                if (token is JArray arr)
                    ok = arr.Count > 0;
                else
                    ok = token != null && token.Type != JTokenType.Null && !string.IsNullOrWhiteSpace(token.ToString());
                if (!ok) missing.Add(field);
            }

            // All missing fields are collected first so one error names every gap.
            if (missing.Count == 0) return true;

            AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
                "Info is incomplete, nothing written. Missing: " + string.Join(", ", missing) + ".");
            return false;
        }

        private JObject ParseObject(string text, string label)
        {
            // Blank text gives an empty object rather than an error, which is how an unconnected
            // Configurator input ends up written as {}.
            if (string.IsNullOrWhiteSpace(text)) return new JObject();
            // JObject.Parse also throws a JsonException for valid JSON that is not an object, such
            // as an array, so that input is reported here too.
            try { return JObject.Parse(text); }
            catch (JsonException ex)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, label + " is not valid JSON: " + ex.Message);
                return null;
            }
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override Bitmap Icon => Properties.Resources.EXPORTER_JSON;
        public override Guid ComponentGuid => new Guid("C9E4A7D2-1B58-4F3E-A6C0-7D2B9E4F1A36");
    }
}
