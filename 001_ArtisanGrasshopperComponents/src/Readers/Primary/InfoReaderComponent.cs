/*
 * Reads the design identity fields back out of an info JSON into five outputs. Parsing and its
 * error reporting go through ReaderJson.TryParse. The record is then taken either from an "info"
 * member or from the top level, and any missing field becomes empty text or an empty tag list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Newtonsoft.Json.Linq;

namespace ArtisanGrasshopper.Components.Readers.Primary
{
    /// <summary>
    /// Reads the design identity (name, description, tags, unique id, date) back
    /// out of an info JSON. Accepts what <c>ReaderJson.TryParse</c> accepts and
    /// also unwraps a legacy <c>{ "info": {...} }</c> wrapping.
    /// </summary>
    public class InfoReaderComponent : GH_Component
    {
        public InfoReaderComponent() : base("Info Reader", "InfoReader", "Reads an info JSON (name, description, tags, unique_id, date; a legacy 'info' wrapper is also accepted) and outputs its fields.", "Readers", "Global") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("JSON", "JSON", "Info JSON text", GH_ParamAccess.item);
            pManager[0].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Name", "Name", "Design name.", GH_ParamAccess.item);
            pManager.AddTextParameter("Description", "Description", "Design description.", GH_ParamAccess.item);
            pManager.AddTextParameter("Tags", "Tags", "Design tags.", GH_ParamAccess.list);
            pManager.AddTextParameter("Unique ID", "UniqueId", "Design unique id.", GH_ParamAccess.item);
            pManager.AddTextParameter("Date", "Date", "Design date (yyyy-MM-dd).", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // A failed license check ends the solve before any input is read.
            if (!ArtisanLicense.Require(this)) return;
            object input = null;
            DA.GetData(0, ref input);

            // When parsing fails, the solve ends with no outputs set.
            if (!ReaderJson.TryParse(this, input, out JObject obj)) return;
            var info = obj["info"] ?? obj;   // flat record (current) or legacy { "info": {...} } wrapper

            // A missing or null field gives an empty string, so these outputs are never null.
            DA.SetData(0, info.Value<string>("name") ?? string.Empty);
            DA.SetData(1, info.Value<string>("description") ?? string.Empty);
            var tags = new List<string>();
            // Tags are read only from a JSON array, with each element's ToString becoming one tag.
            // A single string or a missing key gives an empty list.
            if (info["tags"] is JArray arr) tags.AddRange(arr.Select(t => t.ToString()));
            DA.SetDataList(2, tags);
            DA.SetData(3, info.Value<string>("unique_id") ?? string.Empty);
            DA.SetData(4, info.Value<string>("date") ?? string.Empty);
        }

        public override bool IsPreviewCapable => false;
        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override System.Drawing.Bitmap Icon => ArtisanGrasshopper.Properties.Resources.INFO;
        public override Guid ComponentGuid => new Guid("A8D4F2B7-3E19-4C6A-B5F0-9D2C7E1A4B31");
    }
}
