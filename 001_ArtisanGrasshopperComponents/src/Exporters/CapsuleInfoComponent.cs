/*
 * Builds a design JSON document and writes it to a file, by default next to the saved Grasshopper
 * definition. SolveInstance picks the info (a valid Info input, else the stored record) and stops
 * if required fields are missing. It then merges every scheme and configurator JSON into two
 * objects and emits `{info, schema, configurator_schema}` as indented JSON. Last, it resolves the
 * path and writes the file unless Enabled is false. The stored record is edited through a dialog
 * with an undo step and saved with the component. `_shown` is set by each solve and read by the
 * attributes when drawing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ArtisanGrasshopper.Components.Readers.Primary;
using Grasshopper.Kernel;
using GH_IO.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rhino;

namespace ArtisanGrasshopper.Components.Exporters
{
    public class CapsuleInfoComponent : GH_Component
    {
        /// <summary>Stored design info: name, description, tags, unique id, date. Edit it with the
        /// dialog (double-click or the menu); the stored info is written with the component.</summary>
        public DesignInfo Info { get; } = new DesignInfo();

        /// <summary>Info to show in the Attributes until the next solve: the stored info, or a valid
        /// Info input if one was given.</summary>
        private DesignInfo _shown;

        public CapsuleInfoComponent()
            : base("Capsule Info", "Capsule Info",
                "Writes <gh file name>.json next to the .gh file with the info, the merged schema and the configurator schema. Double-click to edit the stored info (name, description, tags, unique id, date).",
                "Capsules", "Bespoke")
        {
        }

        public override void CreateAttributes()
        {
            // The getter is a lambda, so the attributes read `_shown` each time they draw. That is
            // the stored record until the first solve, then whatever the last solve chose, which
            // is the stored record again after an Info parse error.
            m_attributes = new DesignInfoAttributes(this, () => _shown ?? Info, ShowEditDialog);
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // SolveInstance reads the inputs by index 0 to 4, so any reordering here must be
            // matched there. Enabled defaults to true, so an unwired component writes the file.
            pManager.AddBooleanParameter("Enabled", "Enabled", "Set to false to compute the JSON without writing the file.", GH_ParamAccess.item, true);
            pManager.AddTextParameter("Info", "Info", "Optional info JSON: replaces the stored info record (double-click the component to edit that one).", GH_ParamAccess.item);
            pManager[1].Optional = true;
            pManager.AddTextParameter("Scheme", "Scheme", "Scheme JSONs (from the readers' Scheme outputs). Connect several: they are merged into one object.", GH_ParamAccess.list);
            pManager[2].Optional = true;
            pManager.AddTextParameter("Configurator Scheme", "Configurator", "Configurator scheme JSON (the Configurator output of a Custom Reader). Connect several: they are merged into one object. Empty writes {}.", GH_ParamAccess.list);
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
            string infoJson = null;
            string path = null;
            var configuratorJsons = new List<string>();
            var schemeJsons = new List<string>();
            // When an optional input has no data, GetData leaves the local unchanged, so the
            // defaults above stand in for unwired inputs.
            DA.GetData(0, ref enabled);
            DA.GetData(1, ref infoJson);
            DA.GetDataList(2, schemeJsons);
            DA.GetDataList(3, configuratorJsons);
            DA.GetData(4, ref path);

            // Info: the Info input (if valid), else the stored record. Incomplete info writes nothing
            // and points to the dialog; the Attributes show what is there.
            var info = Info;
            if (!string.IsNullOrWhiteSpace(infoJson))
            {
                // A null result from FromJson falls back to the stored record. A parse failure
                // returns before any output is set.
                try { info = DesignInfo.FromJson(infoJson) ?? Info; }
                catch (JsonException ex)
                {
                    _shown = Info;
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Info is not valid JSON: " + ex.Message);
                    return;
                }
            }
            _shown = info;
            // Missing fields stop the solve before the JSON output is set, so both outputs stay
            // empty.
            var missingInfo = info.MissingFields();
            if (missingInfo.Count > 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
                    "Info is incomplete, nothing written. Missing: " + string.Join(", ", missingInfo) + ". Double-click the component to fill it in.");
                return;
            }

            // Scheme: every connected scheme JSON, merged into one object.
            var schemeObject = new JObject();
            for (int i = 0; i < schemeJsons.Count; i++)
            {
                var parsed = ParseObject(schemeJsons[i], $"Scheme[{i}]");
                // One invalid entry aborts the whole solve, so a partly merged schema is never
                // emitted.
                if (parsed == null) return;
                // An object wrapped under "schema" or "scheme" is unwrapped; any other object is
                // merged whole. Merge adds new keys, lets a later input overwrite a repeated value
                // and combines nested objects: {"a":1} then {"a":2,"b":3} gives {"a":2,"b":3}.
                var schemaToken = parsed["schema"] as JObject ?? parsed["scheme"] as JObject ?? parsed;
                schemeObject.Merge(schemaToken);
            }

            // Configurator scheme: every connected configurator scheme JSON, merged the same way.
            var configuratorObject = new JObject();
            for (int i = 0; i < configuratorJsons.Count; i++)
            {
                var parsed = ParseObject(configuratorJsons[i], $"Configurator Scheme[{i}]");
                if (parsed == null) return;
                // Configurator inputs are merged as given, with no unwrapping.
                configuratorObject.Merge(parsed);
            }

            var root = new JObject
            {
                ["info"] = info.ToJObject(),
                ["schema"] = schemeObject,
                ["configurator_schema"] = configuratorObject,
            };
            var json = root.ToString(Formatting.Indented);
            // The JSON is output before the path is resolved, so it is available even when no file
            // can be written.
            DA.SetData(0, json);

            // Path: the input, or the .gh file's folder and name.
            if (string.IsNullOrWhiteSpace(path))
            {
                // This is null when the component is not in a document, and empty when the
                // definition has never been saved.
                string ghPath = OnPingDocument()?.FilePath;
                if (string.IsNullOrWhiteSpace(ghPath))
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Save the Grasshopper file to write the .json next to it, or connect a Path.");
                    // Clearing Message removes the file name left by an earlier successful write.
                    Message = null;
                    return;
                }
                // For example, ring.gh in some folder gives ring.json in that same folder.
                path = Path.ChangeExtension(ghPath, ".json");
            }
            // The path is output before the Enabled check, so a disabled component still shows
            // where it would write.
            DA.SetData(1, path);

            if (!enabled)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Component is disabled.");
                Message = null;
                return;
            }

            try
            {
                // UTF8Encoding(false) writes no byte order mark, and an existing file is
                // overwritten. I/O failures become an error message while the JSON output stays
                // set.
                File.WriteAllText(path, json, new UTF8Encoding(false));
                Message = Path.GetFileName(path);
            }
            catch (Exception ex)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to write file: " + ex.Message);
            }
        }

        /// <summary>Replaces the stored info from a JSON string.</summary>
        public bool LoadInfo(string json)
        {
            try
            {
                // Returns false for invalid JSON or a null result, leaving the stored record as it
                // was. The component is not re-solved here.
                var loaded = DesignInfo.FromJson(json);
                if (loaded == null) return false;
                // Info has no setter, so the loaded values are copied into the existing record
                // through its JObject form.
                Info.Load(loaded.ToJObject());
                return true;
            }
            catch (JsonException)
            {
                return false;
            }
        }

        /// <summary>Parses a connected scheme/configurator scheme input: empty is an empty object,
        /// invalid JSON reports an error and returns null.</summary>
        private JObject ParseObject(string text, string label)
        {
            // A blank entry counts as an empty object, so it adds nothing when merged.
            if (string.IsNullOrWhiteSpace(text)) return new JObject();
            // Valid JSON that is not an object, such as an array, also throws a JsonException and
            // is reported the same way.
            try { return JObject.Parse(text); }
            catch (JsonException ex)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, label + " is not valid JSON: " + ex.Message);
                return null;
            }
        }

        protected override void AppendAdditionalComponentMenuItems(ToolStripDropDown menu)
        {
            base.AppendAdditionalComponentMenuItems(menu);
            Menu_AppendSeparator(menu);
            // The menu item and a double-click both go through ShowEditDialog.
            Menu_AppendItem(menu, "Edit info...", (s, e) => ShowEditDialog());
        }

        internal void ShowEditDialog()
        {
            try
            {
                var before = Info.ToJObject();
                // A false result, such as a cancelled dialog, returns with no undo record and no
                // re-solve.
                if (!Info.ShowEditDialog("Edit Design Info")) return;

                // The undo record is taken from the info as it was before the edit, then the edit
                // is applied again.
                var after = Info.ToJObject();
                Info.Load(before);
                RecordUndoEvent("Edit Design Info");
                Info.Load(after);
                // Re-solving validates, shows and writes the edited info.
                ExpireSolution(true);
            }
            catch (Exception ex)
            {
                // The failure is reported both on the Rhino command line and on the component.
                RhinoApp.WriteLine($"Capsule Info: could not open the edit dialog ({ex.GetType().Name}: {ex.Message}).");
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Could not open the edit dialog: " + ex.Message);
            }
        }

        public override bool Write(GH_IWriter writer)
        {
            // The stored record travels in the same archive as the component, so it survives
            // saving and reopening as well as undo.
            Info.Write(writer);
            return base.Write(writer);
        }

        public override bool Read(GH_IReader reader)
        {
            Info.Read(reader);
            return base.Read(reader);
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override Bitmap Icon => ArtisanGrasshopper.Properties.Resources.CAPSULE_INFO;
        /// <summary>
        /// The GUID identifies the component type in saved definitions and must not change.
        /// </summary>
        public override Guid ComponentGuid => new("E2B7C4F9-6A13-4D8E-B5F0-3C9A1D7E2B64");
    }
}
