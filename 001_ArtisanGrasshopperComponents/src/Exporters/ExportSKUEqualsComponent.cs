/*
 * Reads a bundle dictionary produced upstream, picks the entry at one index from its parallel
 * lists, and emits that variant's SKUs and values. SolveInstance unwraps the bundle and checks the
 * index against the SKU list. It then finds the geometric entry by prefix-matching the variant SKU
 * against the geometric SKU list, so the geometric outputs come from a different index than the
 * variant outputs. Missing keys or short lists give empty strings rather than errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

namespace ArtisanGrasshopper.Components.Exporters
{
    public class ExportSKUEqualsComponent : GH_Component
    {
        public ExportSKUEqualsComponent()
            : base("SKU Equals", "SKU Equals",
                  "Extracts a single variant from a SKU Bundle by index.",
                  "Artisan", "Exporters") { }

        /// <summary>
        /// Grasshopper identifies the component in saved definitions by this GUID, so changing it
        /// stops existing files from finding this component.
        /// </summary>
        public override Guid ComponentGuid => new Guid("A3B7C1D2-E4F5-6A7B-8C9D-0E1F2A3B4C5D");
        protected override System.Drawing.Bitmap Icon => Properties.Resources.SKU_EQUALS;
        public override GH_Exposure Exposure => GH_Exposure.obscure;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Bundle", "Bundle", "Bundle output from SKU Super Generator", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Index", "Index", "Variant index (0-based counter)", GH_ParamAccess.item, 0);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("SKU", "SKU", "Sequential SKU at index (e.g. StyleID-000001)", GH_ParamAccess.item);
            pManager.AddTextParameter("StyleID", "StyleID", "Style identifier", GH_ParamAccess.item);
            pManager.AddTextParameter("Geom Value", "Geom Val", "Geometric values at index (split by '-')", GH_ParamAccess.list);
            pManager.AddTextParameter("Geom SKU", "Geom SKU", "Geometric SKU at index", GH_ParamAccess.item);
            pManager.AddTextParameter("Geom SKU Long", "Geom SKU Long", "StyleID-GeomSKU", GH_ParamAccess.item);
            pManager.AddTextParameter("Variant Value", "Var Val", "Variant values at index (split by '-')", GH_ParamAccess.list);
            pManager.AddTextParameter("Variant SKU", "Var SKU", "Variant SKU at index", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Index", "Idx", "Input variant index", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Geom Index", "Geom Idx", "Resolved geometric index from the variant SKU", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // When the license check fails the solve stops before any input is read, so every
            // output stays empty.
            if (!ArtisanLicense.Require(this)) return;

            object bundleInput = null;
            int rawIndex = 0;

            if (!DA.GetData(0, ref bundleInput)) return;
            DA.GetData(1, ref rawIndex);

            Dictionary<string, object> bundle = null;
            // Generic parameters may deliver the dictionary wrapped in GH_ObjectWrapper or as the
            // raw object, so both forms are accepted; anything else leaves bundle null.
            if (bundleInput is GH_ObjectWrapper wrapper)
                bundle = wrapper.Value as Dictionary<string, object>;
            else
                bundle = bundleInput as Dictionary<string, object>;

            if (bundle == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid Bundle input.");
                return;
            }

            string styleId = bundle.ContainsKey("StyleID") ? (bundle["StyleID"] as string ?? "") : "";

            // Each key is optional; a missing key or a value of another type gives null, and later
            // lookups treat null as an empty string.
            List<string> skus = bundle.ContainsKey("SKU") ? bundle["SKU"] as List<string> : null;
            List<string> geomValues = bundle.ContainsKey("GeomValues") ? bundle["GeomValues"] as List<string> : null;
            List<string> geomSkus = bundle.ContainsKey("GeomSKU") ? bundle["GeomSKU"] as List<string> : null;
            List<string> variantValues = bundle.ContainsKey("VariantValues") ? bundle["VariantValues"] as List<string> : null;
            List<string> variantSkus = bundle.ContainsKey("VariantSKU") ? bundle["VariantSKU"] as List<string> : null;

            // Only the SKU list defines the valid range; with no SKU list count is 0, every index
            // is rejected and the warning reads "0 to -1".
            int count = skus?.Count ?? 0;
            if (rawIndex < 0 || rawIndex >= count)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Index {rawIndex} out of range (0 to {count - 1}).");
                return;
            }

            string variantSku = variantSkus != null && rawIndex < variantSkus.Count ? variantSkus[rawIndex] : "";
            int geomIndex = -1;
            if (geomSkus != null && !string.IsNullOrEmpty(variantSku))
            {
                for (int i = 0; i < geomSkus.Count; i++)
                {
                    // A geometric SKU matches only if the variant SKU equals it or continues with
                    // '-' right after it, and the first match in list order wins. Example: with
                    // geomSkus ["R1","R12"] and variant "R12-GY", "R1" is a prefix but is followed
                    // by '2', so it is skipped and index 1 is chosen.
                    if (variantSku.StartsWith(geomSkus[i], StringComparison.Ordinal) && (variantSku.Length == geomSkus[i].Length || variantSku[geomSkus[i].Length] == '-'))
                    {
                        geomIndex = i;
                        break;
                    }
                }
            }
            string geomSku = geomIndex >= 0 && geomSkus != null && geomIndex < geomSkus.Count ? geomSkus[geomIndex] : "";

            DA.SetData(0, skus != null && rawIndex < skus.Count ? skus[rawIndex] : "");
            DA.SetData(1, styleId);

            string geomVal = geomIndex >= 0 && geomValues != null && geomIndex < geomValues.Count ? geomValues[geomIndex] : "";
            // Splitting an empty string yields a single empty item, so with no geometric match
            // this output is a one-item list rather than an empty one.
            DA.SetDataList(2, geomVal.Split('-'));

            DA.SetData(3, geomSku);
            // The long form is built only when a geometric SKU was found, e.g. StyleID "AB" and
            // geom SKU "R12" give "AB-R12".
            DA.SetData(4, !string.IsNullOrEmpty(geomSku) ? styleId + "-" + geomSku : "");

            string varVal = variantValues != null && rawIndex < variantValues.Count ? variantValues[rawIndex] : "";
            DA.SetDataList(5, varVal.Split('-'));
            DA.SetData(6, variantSku);
            DA.SetData(7, rawIndex);
            // Stays -1 when no geometric SKU matched, so downstream can tell a miss from index 0.
            DA.SetData(8, geomIndex);
        }
    }
}
