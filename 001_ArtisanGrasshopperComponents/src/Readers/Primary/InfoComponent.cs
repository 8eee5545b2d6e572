/*
 * Holds an editable design identity and emits it as JSON, with connected inputs overriding the
 * stored values on each solve. The stored record Info changes only through the edit dialog or when
 * a saved file is read. Each solve copies Info into a fresh combined record, applies any input
 * overrides, keeps the result as Shown for the on-canvas display, and serialises it to the JSON
 * output. A fixed Scheme text lists the field keys and their types. Edits go through the undo
 * stack and trigger a new solve.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rhino;

namespace ArtisanGrasshopper.Components.Readers.Primary
{
    /// <summary>
    /// Design identity (name, description, tags, unique id, date). Double-click
    /// the component or use its menu to edit the stored values; connected inputs
    /// override the stored values. Outputs the info JSON and a Scheme describing
    /// the fields it understands.
    /// </summary>
    public class InfoComponent : GH_Component
    {
        /// <summary>The last combined (stored + overrides) info — what the Widget
        /// reflects. Null before the first solve.</summary>
        internal DesignInfo Shown;
        internal readonly DesignInfo Info = new DesignInfo();   // stored / edited values

        public InfoComponent() : base("Info", "Info",
            "Design identity: name, description, tags, unique id and date. Double-click to edit the stored values; a connected input overrides its stored value. Outputs the info JSON for Capsule Info.",
            "Readers", "Global") { }

        public override void CreateAttributes()
        {
            // The display reads Shown once a solve has run and falls back to the stored Info
            // before that. ShowEditDialog is handed over as the attributes' edit action.
            m_attributes = new DesignInfoAttributes(this, () => Shown ?? Info, ShowEditDialog);
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Name", "Name", "Design name. Overrides the stored value.", GH_ParamAccess.item);
            pManager.AddTextParameter("Description", "Description", "Design description. Overrides the stored value.", GH_ParamAccess.item);
            pManager.AddTextParameter("Tags", "Tags", "Design tags. Override the stored values.", GH_ParamAccess.list);
            pManager.AddTextParameter("Unique ID", "UniqueId", "Design unique id (GUID). Overrides the stored value.", GH_ParamAccess.item);
            pManager.AddTextParameter("Date", "Date", "Design date (yyyy-MM-dd). Overrides the stored value.", GH_ParamAccess.item);
            // All five inputs are optional, so with nothing connected the stored values pass
            // through unchanged.
            for (int i = 0; i < 5; i++) pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("JSON", "JSON", "The info record as JSON (connect to Capsule Info).", GH_ParamAccess.item);
            pManager.AddTextParameter("Scheme", "Scheme", "JSON describing every field this component understands and its type.", GH_ParamAccess.item);
        }

        // The fields/types this component understands. Static: constant regardless of inputs.
        private static readonly string Scheme = new JObject
        {
            ["info.name"] = "string",
            ["info.description"] = "string",
            ["info.tags"] = "string[]",
            ["info.unique_id"] = "string",
            ["info.date"] = "string"
        }.ToString(Newtonsoft.Json.Formatting.Indented);

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;
            DA.SetData(1, Scheme);

            // Tags is copied into a new list so that input overrides never alter the stored Info.
            var combined = new DesignInfo
            {
                Name = Info.Name, Description = Info.Description,
                Tags = new List<string>(Info.Tags),
                UniqueId = Info.UniqueId, Date = Info.Date
            };
            string sv = null;
            // An input that reports data but delivers null clears Name or Description to empty
            // rather than keeping the stored text.
            if (DA.GetData(0, ref sv)) combined.Name = sv ?? string.Empty;
            if (DA.GetData(1, ref sv)) combined.Description = sv ?? string.Empty;
            var list = new List<string>();
            // Any tag data replaces the whole stored list; tags are never merged.
            if (DA.GetDataList(2, list)) combined.Tags = list;
            // Unique ID and Date override only when the input is non-blank, and they are trimmed,
            // so " abc " becomes "abc". A blank input keeps the stored value.
            if (DA.GetData(3, ref sv) && !string.IsNullOrWhiteSpace(sv)) combined.UniqueId = sv.Trim();
            if (DA.GetData(4, ref sv) && !string.IsNullOrWhiteSpace(sv)) combined.Date = sv.Trim();
            Shown = combined;

            string json = combined.ToJObject().ToString(Newtonsoft.Json.Formatting.Indented);
            DA.SetData(0, json);
        }

        protected override void AppendAdditionalComponentMenuItems(System.Windows.Forms.ToolStripDropDown menu)
        {
            base.AppendAdditionalComponentMenuItems(menu);
            Menu_AppendSeparator(menu);
            Menu_AppendItem(menu, "Edit info...", (s, e) => ShowEditDialog());
        }

        internal void ShowEditDialog()
        {
            try
            {
                // The edited values are read back from Info afterwards, so the old values are
                // snapshotted first.
                var before = new DesignInfo();
                CopyInfo(Info, before);
                if (!Info.ShowEditDialog("Edit Info")) return;
                var edited = new DesignInfo();
                CopyInfo(Info, edited);
                // Info is briefly put back to its old state so that the undo record captures the
                // pre-edit values; the edits are then reapplied and a new solve is requested.
                // Reversing this order would make undo restore the edited values.
                CopyInfo(before, Info);
                RecordUndoEvent("Edit Info");
                CopyInfo(edited, Info);
                ExpireSolution(true);
            }
            catch (Exception ex)
            {
                // A failure is reported to both the Rhino command line and the component instead
                // of being thrown.
                RhinoApp.WriteLine($"Info: could not open the edit dialog ({ex.GetType().Name}: {ex.Message}).");
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Could not open the edit dialog: " + ex.Message);
            }
        }

        /// <summary>
        /// Tags gets a new list so that the two records never share one.
        /// </summary>
        private static void CopyInfo(DesignInfo from, DesignInfo to)
        {
            to.Name = from.Name; to.Description = from.Description;
            to.Tags = new List<string>(from.Tags);
            to.UniqueId = from.UniqueId; to.Date = from.Date;
        }

        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            // Only the stored Info is saved, ahead of the base state. Shown is not saved and is
            // rebuilt on the next solve.
            Info.Write(writer);
            return base.Write(writer);
        }

        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            // Must read in the same order that Write wrote.
            Info.Read(reader);
            return base.Read(reader);
        }
        public override bool IsPreviewCapable => false;
        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override System.Drawing.Bitmap Icon => ArtisanGrasshopper.Properties.Resources.INFO;
        public override Guid ComponentGuid => new Guid("5D2F8B1C-6E43-4A9B-9C07-3B1E4F6A8D21");
    }
}
