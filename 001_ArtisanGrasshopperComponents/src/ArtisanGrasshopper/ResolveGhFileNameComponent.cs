/*
 * Grasshopper component with no inputs that reports the name and folder of the definition file it
 * sits in. Once the license gate passes, it reads the owning document's FilePath. An unsaved
 * document yields "Untitled", an empty folder and a remark. A saved one is split into a file name
 * without extension and its directory.
 */
using System;
using System.IO;
using Grasshopper.Kernel;

namespace ArtisanGrasshopper
{
    public class ResolveGhFileNameComponent : GH_Component
    {
        public ResolveGhFileNameComponent()
            : base(
                  "Resolve GH File Name",
                  "GHFileName",
                  "Name and folder of the current Grasshopper definition file.",
                  "Artisan", "Utils"
              )
        {
        }

        public override Guid ComponentGuid => new Guid("B7A25B9C-6A2C-4AF1-9B43-88D3A9F40B66");

        protected override System.Drawing.Bitmap Icon => Properties.Resources.NAME;

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Name", "Name", "Grasshopper definition file name, without extension (Untitled when not saved)", GH_ParamAccess.item);
            pManager.AddTextParameter("Folder", "Folder", "Folder of the Grasshopper definition (empty when not saved)", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Require has already attached an error when this fails, so both outputs stay unset.
            if (!ArtisanGrasshopper.ArtisanLicense.Require(this)) return;

            // OnPingDocument gives null when the component is not in a document, and the
            // null-conditional then yields a null path, which is handled the same as an unsaved
            // file.
            string path = OnPingDocument()?.FilePath;

            if (string.IsNullOrEmpty(path))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "The definition is not saved yet.");
                DA.SetData(0, "Untitled");
                DA.SetData(1, string.Empty);
                return;
            }

            // For a file at C:\Work\ring.gh this sets Name to ring and Folder to C:\Work.
            DA.SetData(0, Path.GetFileNameWithoutExtension(path));
            DA.SetData(1, Path.GetDirectoryName(path));
        }
    }
}
