using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace ArtisanGrasshopper.Components.Exporters
{
    /// <summary>
    /// Takes one part back out of a Parts bundle, by its path. A component's Parts
    /// output carries every part it made (the shank with and without stones, the
    /// cathedral gems...), and this gives back the metal, gems, material and label
    /// of the parts that match.
    ///
    /// A Path with no dot names the whole section ("gemset", "center_stone") and
    /// gives back its geometry roll-up; one with a dot names a sub-part inside it
    /// ("gemset.main", "shank.cathedral_gems").
    /// </summary>
    public class PartGeometryComponent : GH_Component
    {
        /// <summary>
        /// Parameter indices, in registration order; changing that order means changing these too.
        /// </summary>
        private const int InParts = 0;
        private const int InPath = 1;

        private const int OutMetal = 0;
        private const int OutGems = 1;
        private const int OutMaterial = 2;
        private const int OutLabel = 3;

        public PartGeometryComponent()
            : base("Part Geometry", "Part Geometry",
                   "The geometry of one part of a Parts output, by its path: the whole path " +
                   "(gemset.main) or the sub-part id at its end (upper_rail, bridge, tulip_ornament).",
                   "Artisan", "Exporters")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddParameter(new Param_Part(), "Parts", "Parts",
                "The Parts output of a geometry component.", GH_ParamAccess.list);
            pManager.AddTextParameter("Path", "Path",
                "The part to take: its whole path (gemset.main, the Part ID of the component) " +
                "or the sub-part id at the end of its path (upper_rail, bridge, tulip_ornament).",
                GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGeometryParameter("Metal", "Metal",
                "The metal geometry of the part (Breps, SubDs, meshes).", GH_ParamAccess.list);
            pManager.AddGenericParameter("Gems", "Gems",
                "The stones of the part.", GH_ParamAccess.list);
            pManager.AddTextParameter("Material", "Material",
                "The material of the part.", GH_ParamAccess.item);
            pManager.AddTextParameter("Label", "Label",
                "The label of the part.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;

            var parts = new List<GH_Part>();
            DA.GetDataList(InParts, parts);

            string path = null;
            // No Path means no output at all, not empty lists.
            if (!DA.GetData(InPath, ref path) || string.IsNullOrWhiteSpace(path)) return;
            path = path.Trim();

            // The roll-up (the section, "gemset"), the part itself ("gemset.main") and
            // a sub-part at the end of its path ("upper_rail", "tulip_ornament") are
            // all parts a Parts output can carry; the first material and label found win.
            var metal = new List<GeometryBase>();
            var gems = new List<GH_GemObject>();
            string material = null;
            string label = null;
            // Every matching part is merged, so "side" collects "gemset.side" and "shank.side"
            // alike.
            foreach (GH_Part goo in parts)
            {
                Part part = goo?.Value;
                if (part == null || !Matches(part.Path, path)) continue;
                foreach (GeometryBase geometry in part.Metal)
                    if (geometry != null) metal.Add(geometry.Duplicate());
                foreach (ShapesKernel.Gems.GemObject gem in part.Gems)
                    if (gem != null) gems.Add(new GH_GemObject(gem));
                // The first non-null material and label win, in input order; later matches cannot
                // override them.
                material = material ?? part.Material;
                label = label ?? part.Label;
            }

            DA.SetDataList(OutMetal, metal);
            DA.SetDataList(OutGems, gems);
            DA.SetData(OutMaterial, material);
            DA.SetData(OutLabel, label);
        }

        /// <summary>Does the part's own path mean the part this output asks for? It does when
        /// they are the same, or when the part's path ends with the asked path after a dot.</summary>
        private static bool Matches(string partPath, string path)
        {
            // Parts with no path never match, even for an empty request.
            if (string.IsNullOrEmpty(partPath)) return false;
            // Ordinal and case-sensitive; the dot prefix keeps "rail" from matching "upper_rail"
            // while "gemset.main" still matches "main".
            return string.Equals(partPath, path, StringComparison.Ordinal) ||
                   partPath.EndsWith("." + path, StringComparison.Ordinal);
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;
        protected override System.Drawing.Bitmap Icon => null;

        public override Guid ComponentGuid => new("5E2B7C18-4A63-4F0D-9B21-8C7E3D6A1F45");
    }
}
