/*
 * Builds the same flat combined scheme JSON as the file-writing scheme exporter by calling
 * SchemeCombiner.Combine. It returns that JSON both as text and as the Base64 of its UTF-8 bytes,
 * and never writes to disk.
 */
using System;
using System.Text;
using Grasshopper.Kernel;

namespace ArtisanGrasshopper.Components.Exporters
{
    /// <summary>
    /// Export Scheme 64 component - combines any number of component schemes plus the global scheme into one
    /// flat JSON and returns it as a Base64 string. Same behaviour as <see cref="ExportSchemeComponent"/> but
    /// without writing to disk.
    /// </summary>
    public class ExportScheme64Component : GH_Component
    {
        public ExportScheme64Component()
          : base("Export Scheme Base64", "Export Scheme64",
              "Combines the global scheme and any number of component schemes into one flat JSON and returns it as a Base64 string (no disk write).",
              "Artisan", "Exporters")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Global", "Global", "Global scheme dictionary", GH_ParamAccess.item);
            pManager[0].Optional = true;
            pManager.AddGenericParameter("Schemes", "Schemes", "Scheme dictionaries from the center stone, gemset, shank and eternity components. Connect as many as needed (Shift+drag): each one goes to the section its keys belong to.", GH_ParamAccess.list);
            pManager[1].Optional = true;
            // Flatten mapping merges every branch of an incoming data tree into one list, so
            // schemes from several branches reach the combiner in a single call.
            pManager[1].DataMapping = GH_DataMapping.Flatten;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Base64", "Base64", "Flat combined scheme JSON encoded as a Base64 string", GH_ParamAccess.item);
            pManager.AddTextParameter("JSON", "JSON", "Flat combined scheme: one object whose keys are <section>.<field>, matching the readers' schemes.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;

            // Global is read from input 0 and Schemes from input 1. A null result means the
            // combiner has already posted an error, so both outputs are left unset.
            var result = SchemeCombiner.Combine(this, DA, globalIndex: 0, schemesIndex: 1);
            if (result == null) return;

            // Encoding as UTF-8 keeps non-ASCII characters in scheme values intact. The Base64 and
            // JSON outputs always carry the same content.
            DA.SetData(0, Convert.ToBase64String(Encoding.UTF8.GetBytes(result.CombinedJson)));
            DA.SetData(1, result.CombinedJson);
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;

        protected override System.Drawing.Bitmap Icon => ArtisanGrasshopper.Properties.Resources.ExportScheme64;

        public override Guid ComponentGuid => new Guid("D4A1F7C3-8B2E-4E96-A5D0-6C3F9B1E7A28");
    }
}
