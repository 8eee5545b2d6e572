/*
 * Gathers the wired upper rail settings of a basket into a sparse dictionary for the Basket
 * component. Each input is read into a local that starts from a fixed number, and its key is
 * written only when the read succeeds and the input has a source, so unwired inputs leave the
 * basket's own values in place. Profile is the one translated value: ROUND becomes mode Default,
 * while SQUARE becomes mode Custom with the profile asset looked up by id through
 * ResolveClosedProfile. The result is wrapped as GH_ParamsDictionary, empty when nothing is wired.
 */
using System;
using ShapesKernel.Models;
using ArtisanGrasshopper.Objects;
using Grasshopper.Kernel;

namespace ArtisanGrasshopper.Components.Gemsets.Basket
{
    public class BasketUpperRailParametersComponent : GH_Component
    {
        public BasketUpperRailParametersComponent()
            : base(
                name: "Basket - Upper Rail Parameters",
                nickname: "Basket Upper Rail",
                description: "Define the upper rail parameters for a basket",
                category: "Diamonds",
                subCategory: "Gemsets"
            ) { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddBooleanParameter(
                "Enabled",
                "Enabled",
                "Enable upper rail. Not wired = the basket keeps its own value.",
                GH_ParamAccess.item);
            pManager.AddTextParameter(
                "Profile",
                "Profile",
                "Rail section profile: ROUND or SQUARE. Not wired = the basket keeps its own profile.",
                GH_ParamAccess.item);
            pManager.AddNumberParameter(
                "Height",
                "Height",
                "Height of the upper rail. Not wired = the basket keeps its own value.",
                GH_ParamAccess.item);
            pManager.AddNumberParameter(
                "Width",
                "Width",
                "Width of the upper rail. Not wired = the basket keeps its own value.",
                GH_ParamAccess.item);
            pManager.AddNumberParameter(
                "Height Under Girdle",
                "Height Under Girdle",
                "Height under girdle. Not wired = the basket keeps its own value.",
                GH_ParamAccess.item);
            pManager.AddNumberParameter(
                "Diameter %",
                "Diameter %",
                "Diameter percentage. Not wired = the basket keeps its own value.",
                GH_ParamAccess.item);
            pManager.AddNumberParameter(
                "Rotation",
                "Rotation",
                "Rotation angle. Not wired = the basket keeps its own value.",
                GH_ParamAccess.item);
            pManager.AddBooleanParameter(
                "Chamfer",
                "Chamfer",
                "Chamfer enabled. Not wired = the basket keeps its own value.",
                GH_ParamAccess.item);
            pManager.AddNumberParameter(
                "Chamfer Offset",
                "Chamfer Offset",
                "Chamfer offset. Not wired = the basket keeps its own value.",
                GH_ParamAccess.item);
            // The bound i <= 8 covers the nine inputs registered above; adding an input means
            // raising it, or the new input stays required.
            for (int i = 0; i <= 8; i++) pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter(
                "Upper Rail Params",
                "Upper Rail",
                "Upper rail parameters for a basket",
                GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;
            var dictionaryIn = new System.Collections.Generic.Dictionary<string, object>();

            // These starting values are only the targets of GetData; a key is written only after a
            // successful read, which overwrites them, so they never reach the dictionary on their
            // own.
            bool enableUpperRail = true;
            bool chamferEnabled = false;
            double height = 1.2;
            double width = 1.5;
            double heightUnderGirdle = 1.0;
            double diameterPercentage = 70;
            double rotation = 0;
            double chamferOffset = 0;

            // GetData runs first and the source check second; both must hold for the key to be
            // written, so an unwired input adds nothing even if the read returns true.
            if (DA.GetData(0, ref enableUpperRail) && Params.Input[0].SourceCount > 0)
                dictionaryIn["enable"] = enableUpperRail;

            string profileInput = null;
            if (DA.GetData(1, ref profileInput) && Params.Input[1].SourceCount > 0 &&
                !string.IsNullOrWhiteSpace(profileInput))
            {
                // Normalisation makes case and outer spaces irrelevant: " round " becomes ROUND
                // and "square" becomes SQUARE. Inner spaces and hyphens become underscores, so
                // "Round Rail" turns into ROUND_RAIL and falls to the warning.
                string normalized = profileInput.Trim().ToUpperInvariant().Replace(" ", "_").Replace("-", "_");
                switch (normalized)
                {
                    case "ROUND":
                        dictionaryIn["mode"] = "Default";
                        break;
                    case "SQUARE":
                        // SQUARE needs the asset with id 232; when it is missing an error is
                        // raised and neither mode nor profile is written, while the other wired
                        // values are still sent.
                        Asset profileAsset = ResolveClosedProfile(232);
                        if (profileAsset == null)
                        {
                            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "SQUARE profile asset (id 232) not found.");
                            break;
                        }
                        dictionaryIn["mode"] = "Custom";
                        dictionaryIn["profile"] = profileAsset;
                        break;
                    default:
                        // An unknown profile is a warning only, writes no mode key, and lets the
                        // basket keep its own profile.
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Unknown rail profile: {profileInput}. Use ROUND or SQUARE.");
                        break;
                }
            }

            if (DA.GetData(2, ref height) && Params.Input[2].SourceCount > 0) dictionaryIn["height"] = height;
            if (DA.GetData(3, ref width) && Params.Input[3].SourceCount > 0) dictionaryIn["width"] = width;
            if (DA.GetData(4, ref heightUnderGirdle) && Params.Input[4].SourceCount > 0)
                dictionaryIn["heightUnderGirdle"] = heightUnderGirdle;
            if (DA.GetData(5, ref diameterPercentage) && Params.Input[5].SourceCount > 0)
                dictionaryIn["diameterPercentage"] = diameterPercentage;
            if (DA.GetData(6, ref rotation) && Params.Input[6].SourceCount > 0) dictionaryIn["rotation"] = rotation;
            if (DA.GetData(7, ref chamferEnabled) && Params.Input[7].SourceCount > 0) dictionaryIn["chamfer"] = chamferEnabled;
            if (DA.GetData(8, ref chamferOffset) && Params.Input[8].SourceCount > 0)
                dictionaryIn["chamferOffset"] = chamferOffset;

            DA.SetData(0, new GH_ParamsDictionary(dictionaryIn));
        }

        /// <summary>
        /// Linear search of the local assets by Id, returning the first match; null when the
        /// service returns no list or no asset has that id.
        /// </summary>
        private static Asset ResolveClosedProfile(int id)
        {
            var all = Components.Assets.AssetsLocalService.GetAssets();
            if (all is null) return null;
            foreach (var a in all)
                if (a.Id == id) return a;
            return null;
        }

        public override GH_Exposure Exposure => GH_Exposure.obscure;

        protected override System.Drawing.Bitmap Icon => ArtisanGrasshopper.Properties.Resources.BASKET_UP_RAIL;

        public override Guid ComponentGuid => new Guid("06C213CC-0D69-4AD7-B8CD-5024DC5CA149");
    }
}
