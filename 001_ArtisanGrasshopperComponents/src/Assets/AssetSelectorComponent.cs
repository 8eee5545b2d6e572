/*
 * Outputs one Asset from the local library, chosen by the integer on the ID pin. When that pin has
 * no source, the component outputs whatever SelectedAsset already holds. That field is kept
 * between solutions and can also be reached through the AssetSelectorAttributes object built in
 * CreateAttributes.
 */
using System;
using ArtisanGrasshopper.Properties;
using Grasshopper.Kernel;
using ShapesKernel.Models;

namespace ArtisanGrasshopper.Components.Assets
{
    public class AssetSelectorComponent : GH_Component
    {
        internal Asset SelectedAsset;

        public AssetSelectorComponent()
            : base("Asset Selector", "Assets", "Select an Asset from a dialog or by ID", "Artisan", "Assets") { }

        public override void CreateAttributes()
        {
            m_attributes = new AssetSelectorAttributes(this);
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddIntegerParameter("Asset ID", "ID", "Asset ID to select. If not connected, use dialog.", GH_ParamAccess.item);
            pManager[0].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Asset", "A", "Selected Asset", GH_ParamAccess.item);
        }

        public override GH_Exposure Exposure => GH_Exposure.obscure;

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;

            int inputId = -1;

            // Both tests are needed. The pin has no default, so GetData fails when nothing
            // arrives, and the wired ID replaces the held selection only when a source is
            // connected.
            if (DA.GetData(0, ref inputId) && Params.Input[0].SourceCount > 0)
            {
                var assets = AssetsLocalService.GetAssets();

                if (assets != null)
                {
                    // The field is cleared before the search so that an ID matching nothing
                    // outputs null with a warning instead of the previous asset. If the library
                    // load returns null, the field is left as it was.
                    SelectedAsset = null;

                    // This is a linear scan that stops at the first entry whose Id equals the
                    // input.
                    foreach (var asset in assets)
                    {
                        if (asset.Id == inputId)
                        {
                            SelectedAsset = asset;
                            break;
                        }
                    }

                    if (SelectedAsset == null)
                    {
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Asset with ID {inputId} not found.");
                    }
                }
            }

            // This runs on every path past the license check, so an unwired pin outputs the held
            // selection again on each solution.
            DA.SetData(0, SelectedAsset);
        }

        public override Guid ComponentGuid => new Guid("33f9df3c-09ae-4d8a-9f44-995eea5a7b10");

        protected override System.Drawing.Bitmap Icon => Resources.ASSETS;

    }
}
