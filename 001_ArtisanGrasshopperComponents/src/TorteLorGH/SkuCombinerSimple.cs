/*
 * Expands a list of geometric codes into numbered SKUs: one per geometry for every combination of
 * the chosen metal and gem options. It writes them into a hand-built JSON array that can also be
 * saved to disk. The six option panels are parsed into slots, and GenerateCombinations builds
 * their cartesian product depth first. The main loop then gives each geometry-and-combination pair
 * a running serial. Outputs are the SKU list, its count, the JSON text and the path written, if
 * any.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Grasshopper.Kernel;

namespace TorteLorGH
{
    public class SkuCombinerSimple : GH_Component
    {
        public SkuCombinerSimple()
            : base("SKU Combiner", "SKU Combiner",
                  "Combine geometric SKU list with material/gem options into all possible combinations.",
                  "Artisan", "Exporters")
        { }

        public override Guid ComponentGuid => new Guid("e2c182a0-3d8e-4a9c-9e3d-47e65a7b4b21");

        protected override System.Drawing.Bitmap Icon => ArtisanGrasshopper.Properties.Resources.UTIL_SKU_GENERATOR;

        public override GH_Exposure Exposure => GH_Exposure.obscure;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // With Enabled left false, every output is still computed, but nothing is written to
            // disk.
            pManager.AddBooleanParameter("Enabled", "Enabled",
                "Enable saving JSON to disk", GH_ParamAccess.item, false);

            pManager.AddTextParameter("Prefix", "Prefix",
                "Style identifier prefix (e.g. RIN001)", GH_ParamAccess.item);

            pManager.AddTextParameter("Path", "Path",
                "Folder path where the JSON file will be saved", GH_ParamAccess.item);
            // A blank or missing path disables the export even when Enabled is true.
            pManager[2].Optional = true;

            pManager.AddTextParameter("SKU Geometric", "SKU's Geometric",
                "Geometric SKU list", GH_ParamAccess.list);

            // The version is written into the JSON as a bare number, not a string.
            pManager.AddIntegerParameter("Geometry Version", "Version",
                "Geometry version number", GH_ParamAccess.item, 1);
            pManager[4].Optional = true;

            // These six panels occupy input indices 5 to 10 in this order. SolveInstance reads
            // them as 5 + si against slotKeys in the same order, so the order of registration and
            // slotKeys must match.
            int m1i = pManager.AddTextParameter("Metal 01", "M1",
                "Lines: value,sku,name", GH_ParamAccess.list);
            pManager[m1i].Optional = true;

            int m2i = pManager.AddTextParameter("Metal 02", "M2",
                "Lines: value,sku,name", GH_ParamAccess.list);
            pManager[m2i].Optional = true;

            int m3i = pManager.AddTextParameter("Metal 03", "M3",
                "Lines: value,sku,name", GH_ParamAccess.list);
            pManager[m3i].Optional = true;

            int g1i = pManager.AddTextParameter("Gem 01", "G1",
                "Lines: value,sku,name", GH_ParamAccess.list);
            pManager[g1i].Optional = true;

            int g2i = pManager.AddTextParameter("Gem 02", "G2",
                "Lines: value,sku,name", GH_ParamAccess.list);
            pManager[g2i].Optional = true;

            int g3i = pManager.AddTextParameter("Gem 03", "G3",
                "Lines: value,sku,name", GH_ParamAccess.list);
            pManager[g3i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("SKU", "SKU", "Combinatorial SKUs", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Max", "Max", "Total number of SKUs generated", GH_ParamAccess.item);
            pManager.AddTextParameter("JSON", "JSON", "JSON array with all SKU combinations", GH_ParamAccess.item);
            pManager.AddTextParameter("Exported Path", "Exported", "Path of the exported JSON file, or empty if not exported", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanGrasshopper.ArtisanLicense.Require(this)) return;

            bool enabled = false;
            string prefix = string.Empty;
            string exportPath = string.Empty;
            var skuGeometric = new List<string>();
            int geometryVersion = 1;

            DA.GetData(0, ref enabled);
            // Prefix and the geometric list are required. When either is missing, the solve ends
            // with no outputs set.
            if (!DA.GetData(1, ref prefix)) return;
            DA.GetData(2, ref exportPath);
            if (!DA.GetDataList(3, skuGeometric)) return;
            DA.GetData(4, ref geometryVersion);

            // Each key becomes a JSON field name and corresponds by position to one of the six
            // option inputs.
            var slotKeys = new[] { "metal_01", "metal_02", "metal_03", "gem_01", "gem_02", "gem_03" };

            var options = new List<(string field, List<(string value, string sku, string name)>)>();

            for (int si = 0; si < 6; si++)
            {
                var panelLines = new List<string>();
                // Absent or empty panels are left out entirely, so they do not multiply the
                // combination count by zero.
                if (!DA.GetDataList(5 + si, panelLines) || panelLines.Count == 0)
                    continue;

                var list = new List<(string, string, string)>();
                foreach (var line in panelLines)
                {
                    var parts = line.Split(',');
                    // Lines without exactly three comma-separated fields are dropped. A panel in
                    // which every line is dropped is then left out at the next check.
                    if (parts.Length == 3)
                        list.Add((parts[0].Trim(), parts[1].Trim(), parts[2].Trim()));
                }

                if (list.Count > 0)
                    options.Add((slotKeys[si], list));
            }

            var combinatorial = new List<List<(string field, string value, string sku)>>();
            // The combination count is the product of the slot sizes. For example, M1 with 3
            // metals and G1 with 2 gems gives 6 combinations, each holding one metal_01 entry and
            // one gem_01 entry.
            if (options.Count > 0)
            {
                GenerateCombinations(options, 0, new List<(string, string, string)>(), combinatorial);
            }

            var skus = new List<string>();
            var jsonItems = new List<string>();
            // The serial is not reset per geometry. With 2 geometries and 6 combinations and
            // prefix RIN001, the SKUs run from RIN001-00001 to RIN001-00012, geometry by geometry.
            int serial = 1;

            foreach (var geo in skuGeometric)
            {
                if (combinatorial.Count > 0)
                {
                    foreach (var combo in combinatorial)
                    {
                        var parts = new List<string> { geo };
                        foreach (var (_, _, sku) in combo) parts.Add(sku);
                        // variant_code joins the geometry code and each chosen option's sku in
                        // slot order. For example, G01 with AU and RB gives G01-AU-RB.
                        var variantCode = string.Join("-", parts);
                        // D5 pads the serial to five digits. Serials past 99999 simply print
                        // wider.
                        var fullSku = prefix + "-" + serial.ToString("D5");
                        skus.Add(fullSku);

                        var sb = new StringBuilder();
                        sb.Append("  {\n");
                        // The JSON is built as text. Each string passes through Esc before being
                        // quoted, and the option name from the third panel field is never written.
                        sb.Append($"    \"sku\": \"{Esc(fullSku)}\",\n");
                        sb.Append($"    \"geometry_code\": \"{Esc(geo)}\",\n");
                        sb.Append($"    \"geometry_version\": {geometryVersion},\n");
                        sb.Append($"    \"variant_code\": \"{Esc(variantCode)}\"");
                        foreach (var (field, value, _) in combo)
                        {
                            // Each active slot adds one key, such as "metal_01": "18k", holding
                            // the option's value field.
                            sb.Append($",\n    \"{field}\": \"{Esc(value)}\"");
                        }
                        sb.Append("\n  }");
                        jsonItems.Add(sb.ToString());
                        serial++;
                    }
                }
                else
                {
                    // With no usable option panels, each geometry yields exactly one SKU whose
                    // variant_code is just the geometry code.
                    var fullSku = prefix + "-" + serial.ToString("D5");
                    skus.Add(fullSku);
                    var sb = new StringBuilder();
                    sb.Append("  {\n");
                    sb.Append($"    \"sku\": \"{Esc(fullSku)}\",\n");
                    sb.Append($"    \"geometry_code\": \"{Esc(geo)}\",\n");
                    sb.Append($"    \"geometry_version\": {geometryVersion},\n");
                    sb.Append($"    \"variant_code\": \"{Esc(geo)}\"");
                    sb.Append("\n  }");
                    jsonItems.Add(sb.ToString());
                    serial++;
                }
            }

            // An empty geometric list gives "[", an empty line, then "]", with zero SKUs.
            string json = "[\n" + string.Join(",\n", jsonItems) + "\n]";

            string finalPath = string.Empty;

            if (enabled && !string.IsNullOrWhiteSpace(exportPath))
            {
                try
                {
                    // CreateDirectory also creates any missing parent folders.
                    if (!Directory.Exists(exportPath))
                        Directory.CreateDirectory(exportPath);

                    // The file name comes from the prefix, and WriteAllText replaces any existing
                    // file with the same name.
                    string fileName = prefix + "_skus.json";
                    string fullPath = Path.Combine(exportPath, fileName);

                    File.WriteAllText(fullPath, json);
                    finalPath = fullPath;

                    AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Exported to: " + fullPath);
                }
                catch (Exception ex)
                {
                    // On failure only a warning is added. finalPath stays empty, and the other
                    // outputs are still set below.
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "JSON export failed: " + ex.Message);
                }
            }

            DA.SetDataList(0, skus);
            DA.SetData(1, skus.Count);
            DA.SetData(2, json);
            DA.SetData(3, finalPath);

            // The count is shown under the component on the canvas.
            Message = $"{skus.Count} SKUs";
        }

        private void GenerateCombinations(
            List<(string field, List<(string value, string sku, string name)>)> slots,
            int depth,
            List<(string field, string value, string sku)> current,
            List<List<(string field, string value, string sku)>> results)
        {
            // The list is copied because current keeps changing as the recursion backtracks.
            // Storing the reference itself would leave every result empty at the end.
            if (depth == slots.Count)
            {
                results.Add(new List<(string, string, string)>(current));
                return;
            }

            // Each depth handles one slot. Every value of that slot is appended and recursed on,
            // so later slots vary fastest in the result order.
            var (fieldKey, values) = slots[depth];
            foreach (var (value, sku, _) in values)
            {
                current.Add((fieldKey, value, sku));
                GenerateCombinations(slots, depth + 1, current, results);
                // Removing the last entry restores current before the next value at this depth is
                // tried.
                current.RemoveAt(current.Count - 1);
            }
        }

        /// <summary>
        /// Backslashes are doubled first, so the backslashes added for quotes in the next step are
        /// not doubled again. For example, a"b becomes a\"b.
        /// </summary>
        private static string Esc(string s)
            => s.Replace("\\", "\\\\").Replace("\"", "\\\"");
    }
}
