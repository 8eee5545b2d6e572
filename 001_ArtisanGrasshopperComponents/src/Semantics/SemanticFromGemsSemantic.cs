using System;
using System.Collections.Generic;
using System.Drawing;
using ArtisanGrasshopper.Properties;

using Grasshopper;
using Grasshopper.Kernel;
using Rhino.Geometry;
using ShapesKernel.Gems;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using ShapesKernel.Enums;
using ShapesKernel.Models;
using System.Linq;


namespace ArtisanGrasshopper.Components
{
    /// <summary>
    /// A component that turns a list of gems into one text description.
    /// </summary>
    public class SemanticFromGemsSemantic : GH_Component
    {

        public SemanticFromGemsSemantic()
          : base("Semantic From Gems", "Gems Semantic",
              "Generates a semantic text description from a list of gems, grouping by shape, compound and size",
              "Artisan", "AI")
        {
        }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddParameter(new Param_GemObject(), "Gems", "Gems", "List of gem objects", GH_ParamAccess.list);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Semantic", "Semantic", "Semantic text description of the gems", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Without a license the component stops and its output stays empty.
            if (!ArtisanLicense.Require(this)) return;

            List<GH_GemObject> gemList = new List<GH_GemObject>();
            // An empty or failed input stops the solve before any text is produced.
            if (!DA.GetDataList<GH_GemObject>(0, gemList)) return;

            List<Gem> gems = new List<Gem>();

            foreach (var gh_gem in gemList)
            {
                // Null wrappers and gems with no Gem data are dropped instead of failing the whole
                // list.
                if (gh_gem?.Value?.Gem != null) gems.Add(gh_gem.Value.Gem);
            }

            string semantic = ArtisanGrasshopper.Semantics.GetNiceGemInfoInMM(gems.ToArray());
            DA.SetData(0, semantic);
        }

        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Resources.semantics;
        /// <summary>
        /// Secondary exposure places the component in the second group of its toolbar panel.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.secondary;

        /// <summary>
        /// Each component must have a unique Guid to identify it. 
        /// It is vital this Guid doesn't change otherwise old ghx files 
        /// that use the old ID will partially fail during loading.
        /// </summary>
        public override Guid ComponentGuid => new Guid("CBCED637-E983-43CC-873C-34DDCF6A7C62");
    }
}
