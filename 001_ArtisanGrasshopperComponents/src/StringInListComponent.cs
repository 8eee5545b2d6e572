/*
 * Outputs true when a text value appears in a list of strings. Both inputs are optional, and a
 * missing input gives false instead of leaving the output empty.
 */
using Grasshopper.Kernel;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace ArtisanGrasshopper.Components
{
    public class StringInListComponent : GH_Component
    {
        public StringInListComponent()
          : base("String In List", "StrInList",
                "Checks if a string exists in a list of strings",
                "Artisan",
                "Utils")
        {
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Text", "T", "Text to search", GH_ParamAccess.item); pManager[0].Optional = true;
            pManager.AddTextParameter("List", "L", "List of strings", GH_ParamAccess.list); pManager[1].Optional = true;
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddBooleanParameter("Exists", "Exists", "True if text exists in list", GH_ParamAccess.item);
        }

        /// <summary>
        /// Hidden exposure keeps the component off the toolbar, though it can still be found by
        /// search.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;
            string text = null;
            List<string> list = new List<string>();

            // GetDataList is skipped when GetData fails, because || short-circuits; both cases
            // output false.
            if (!DA.GetData(0, ref text) || !DA.GetDataList(1, list))
            {
                DA.SetData(0, false);
                return;
            }

            // List.Contains uses the default string equality, which is case-sensitive, so "Ring"
            // does not match "ring".
            bool exists = list.Contains(text);
            DA.SetData(0, exists);
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.IF;

        public override Guid ComponentGuid => new Guid("c8b04e13-0c65-4f92-91e5-0e6b4f4d1c22");
    }
}
