/*
 * Expands lists of value,sku,name lines into every SKU combination and exports them as JSON. The
 * inputs are three metal slots, three gem slots and any number of panel inputs. A metal or gem
 * slot with exactly one entry becomes a fixed attribute, and a slot with several entries becomes a
 * variation axis. Geometry combinations use the panels alone, while variant combinations append
 * metal axes and then gem axes after the panels; the JSON step relies on that order to map each
 * combination's parts back to its slots. Results go to separate outputs, a dictionary bundle and
 * indented JSON, which is written to <StyleID>_sku.json when enabled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ArtisanGrasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Newtonsoft.Json;
using ShapesKernel.Enums;

namespace ArtisanGrasshopper.Components.Exporters
{
    /// <summary>
    /// Implements IGH_VariableParameterComponent so that panel inputs can be added or removed after
    /// the fixed inputs.
    /// </summary>
    public class ExportSKUComponent : GH_Component, IGH_VariableParameterComponent
    {
        /// <summary>
        /// Number of fixed inputs (indices 0–10); dynamic panels start at this index in
        /// SolveInstance, the insert and remove checks, and the renumbering code.
        /// </summary>
        private const int FixedInputCount = 11;
        public ExportSKUComponent()
            : base("SKU Super Generator", "SKU Super Generator",
                   "Generate all SKU combinations from fixed Metal/Gem inputs and dynamic panels (value,sku,name triples).",
                   "Artisan", "Exporters")
        { }

        public override Guid ComponentGuid => new Guid("41c200ed-a8ed-40e5-8438-fbe2848b3c1b");

        protected override System.Drawing.Bitmap Icon => ArtisanGrasshopper.Properties.Resources.Export_SKU;

        /// <summary>
        /// Registration order fixes the indices that SolveInstance reads by number: 0 Enabled, 1
        /// StyleID, 2 Path, 3 Version, 4–6 metals, 7–9 gems, 10 Overwrite, 11 onward panels.
        /// Reordering these calls would misroute every hard-coded index below.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddBooleanParameter("Enabled", "Enabled", "Enable or disable export", GH_ParamAccess.item, true);
            pManager.AddTextParameter("StyleID", "StyleID", "Style identifier prefix. If empty, uses the Grasshopper filename.", GH_ParamAccess.item); pManager[1].Optional = true;
            pManager.AddTextParameter("Path", "Path", "Directory path where the SKU JSON will be saved. If empty, uses the Grasshopper definition folder.", GH_ParamAccess.item); pManager[2].Optional = true;
            pManager.AddIntegerParameter("Version", "Version", "Geometry version number", GH_ParamAccess.item, 1);

            // Metal: accept Metal enum names or value,sku,name for advanced use
            pManager.AddTextParameter("Metal 1", "M1", "Metal 1: Metal enum value (e.g. GOLD_YELLOW_18) or value,sku,name", GH_ParamAccess.list); pManager[4].Optional = true;
            pManager.AddTextParameter("Metal 2", "M2", "Metal 2: Metal enum value (e.g. GOLD_YELLOW_18) or value,sku,name", GH_ParamAccess.list); pManager[5].Optional = true;
            pManager.AddTextParameter("Metal 3", "M3", "Metal 3: Metal enum value (e.g. GOLD_YELLOW_18) or value,sku,name", GH_ParamAccess.list); pManager[6].Optional = true;
            pManager.AddTextParameter("Gem 1", "G1", "Gem 1 panel with lines: value,sku,name", GH_ParamAccess.list); pManager[7].Optional = true;
            pManager.AddTextParameter("Gem 2", "G2", "Gem 2 panel with lines: value,sku,name", GH_ParamAccess.list); pManager[8].Optional = true;
            pManager.AddTextParameter("Gem 3", "G3", "Gem 3 panel with lines: value,sku,name", GH_ParamAccess.list); pManager[9].Optional = true;
            pManager.AddBooleanParameter("Overwrite", "Overwrite", "Overwrite files if they already exist", GH_ParamAccess.item, true);
            // Panel 1 is registered at index 11, which is the first dynamic slot, so the component
            // starts with one panel; CanRemoveParameter never lets it be removed.
            pManager.AddTextParameter("Panel 1", "P1", "Panel with lines: value,sku,name", GH_ParamAccess.list); pManager[FixedInputCount].Optional = true;
        }

        /// <summary>
        /// SolveInstance fills these eleven outputs by position, 0 through 10, so their order must
        /// match the SetData indices there.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Geom Values", "Geom Val", "Geometric Values (from dynamic panels only)", GH_ParamAccess.list);
            pManager.AddTextParameter("Geom SKU", "Geom SKU", "Geometric SKUs (from dynamic panels only)", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Max Geom", "Max Geom", "Total number of GeomSKUs generated", GH_ParamAccess.item);

            pManager.AddTextParameter("Variant Values", "Var Val", "Variant Values (Panels + Metals + Gems)", GH_ParamAccess.list);
            pManager.AddTextParameter("Variant SKU", "Var SKU", "Variant SKUs (Panels + Metals + Gems)", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Max Variants", "Max Variants", "Total number of Variant SKUs generated", GH_ParamAccess.item);

            pManager.AddTextParameter("StyleID", "StyleID", "Style identifier used", GH_ParamAccess.item);
            pManager.AddTextParameter("SKU", "SKU", "Sequential SKUs: StyleID-000001, StyleID-000002, ...", GH_ParamAccess.list);

            pManager.AddGenericParameter("Bundle", "Bundle", "All outputs packed as a dictionary for single-wire connection", GH_ParamAccess.item);
            pManager.AddTextParameter("JSON", "JSON", "JSON content of the SKU file", GH_ParamAccess.item);
            pManager.AddTextParameter("File Path", "File", "Path of the exported JSON file", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // When the check fails the method returns before any output is set.
            if (!ArtisanLicense.Require(this)) return;

            bool enabled = true;
            string styleID = string.Empty;
            string path = string.Empty;
            int version = 1;
            bool overwrite = true;

            // GetData leaves the local default in place when nothing is wired, so an unconnected
            // StyleID stays empty and Version stays 1.
            DA.GetData(0, ref enabled);
            DA.GetData(1, ref styleID);
            DA.GetData(2, ref path);
            DA.GetData(3, ref version);
            DA.GetData(10, ref overwrite);

            // A blank StyleID falls back to the definition's file name without its extension, so
            // Ring.gh gives "Ring"; an unsaved document gives "Untitled".
            if (string.IsNullOrWhiteSpace(styleID))
            {
                string defPath = OnPingDocument()?.FilePath;
                styleID = !string.IsNullOrEmpty(defPath) ? Path.GetFileNameWithoutExtension(defPath) : "Untitled";
            }

            // ========================
            // STEP 1 — Fixed inputs MGG
            // ========================

            var variantAxes = new List<List<(string value, string sku, string name)>>();
            // variantSlotIndices runs parallel to variantAxes: entry k holds the metal slot (0–2)
            // that produced axis k. The JSON step uses it to place axis values under the right
            // metal_NN key.
            var variantSlotIndices = new List<int>();
            var fixedMetals = new Dictionary<int, (string value, string sku, string name)>();
            // Entry count decides the role of a metal slot: 1 entry is fixed, 2 or more entries
            // form an axis, and 0 entries (all lines blank) drop the slot. For example, if M1 has
            // one line and M2 has two, then fixedMetals[0] is set, variantAxes holds M2's lines
            // and variantSlotIndices is [1].
            for (int metalIndex = 4; metalIndex <= 6; metalIndex++)
            {
                var raw = new List<string>();
                // GetDataList returns false when nothing is wired, so the slot is skipped.
                if (!DA.GetDataList(metalIndex, raw)) continue;
                var metalLines = ParseMetalLines(raw);
                if (metalLines.Count == 1)
                {
                    fixedMetals[metalIndex - 4] = metalLines[0];
                }
                else if (metalLines.Count > 1)
                {
                    variantAxes.Add(metalLines);
                    variantSlotIndices.Add(metalIndex - 4);
                }
            }

            // Gems follow the same fixed-or-axis rule as metals, but they are parsed only as plain
            // lines, without enum lookup.
            var gemAxes = new List<List<(string value, string sku, string name)>>();
            var gemSlotIndices = new List<int>();
            var fixedGems = new Dictionary<int, (string value, string sku, string name)>();
            for (int gemIndex = 7; gemIndex <= 9; gemIndex++)
            {
                var raw = new List<string>();
                if (!DA.GetDataList(gemIndex, raw)) continue;
                var gemLines = ParseLines(raw);
                if (gemLines.Count == 1)
                {
                    fixedGems[gemIndex - 7] = gemLines[0];
                }
                else if (gemLines.Count > 1)
                {
                    gemAxes.Add(gemLines);
                    gemSlotIndices.Add(gemIndex - 7);
                }
            }

            var dynamicAxes = new List<List<(string value, string sku, string name)>>();
            // Empty panels are dropped, so an axis position need not match its panel number. A
            // panel with a single line still becomes an axis, multiplying the count by 1, unlike
            // single metals or gems.
            for (int i = FixedInputCount; i < Params.Input.Count; i++)
            {
                var raw = new List<string>();
                if (!DA.GetDataList(i, raw)) continue;
                var axis = ParseLines(raw);
                if (axis.Count > 0) dynamicAxes.Add(axis);
            }

            // ========================
            // STEP 2 — Geom combos (solo paneles dinámicos)
            // ========================
            var geomValues = new List<string>();
            var geomSkus = new List<string>();
            var geomValueParts = new List<List<string>>();
            var geomSkuPartsGroups = new List<List<string>>();
            // With no non-empty panels, the geometry outputs stay empty and Max Geom is 0. Panels
            // with 2 and 3 lines give 6 geometry combinations.
            if (dynamicAxes.Count > 0)
                GenerateCombinationsTracked(dynamicAxes, 0, new List<string>(), new List<string>(), geomValues, geomSkus, geomValueParts, geomSkuPartsGroups);

            // ========================
            // STEP 3 — Variant combos (Panels + Metals + Gems)
            // ========================
            var variantValues = new List<string>();
            var variantSkus = new List<string>();
            var allValueParts = new List<List<string>>();
            var allSkuParts = new List<List<string>>();

            // Order matters: panels first, then metal axes, then gem axes. The offsets in the JSON
            // step assume this layout, and fixed single-entry metals and gems never enter the
            // variant SKU string.
            var variantAllAxes = new List<List<(string value, string sku, string name)>>();
            variantAllAxes.AddRange(dynamicAxes);
            variantAllAxes.AddRange(variantAxes);
            variantAllAxes.AddRange(gemAxes);
            // Variant count is the product of all axis sizes. For example, panels of 2 and 3 lines
            // plus one metal slot with 2 entries give 12 variants, and a fixed gem adds no factor.
            // With no axes at all, no variants exist and the JSON is an empty array.
            if (variantAllAxes.Count > 0)
                GenerateCombinationsTracked(variantAllAxes, 0, new List<string>(), new List<string>(),
                                            variantValues, variantSkus, allValueParts, allSkuParts);

            // ========================
            // STEP 4 — Outputs: Geom y Variant separados
            // ========================
            DA.SetDataList(0, geomValues);
            DA.SetDataList(1, geomSkus);
            DA.SetData(2, geomSkus.Count);

            DA.SetDataList(3, variantValues);
            DA.SetDataList(4, variantSkus);
            DA.SetData(5, variantSkus.Count);

            DA.SetData(6, styleID);

            // Numbering is one-based with six-digit padding: index 0 with StyleID "Ring" gives
            // "Ring-000001". D6 only sets a minimum width, so numbers past 999999 simply grow
            // longer.
            var skusSequential = new List<string>();
            for (int i = 0; i < variantSkus.Count; i++)
                skusSequential.Add($"{styleID}-{(i + 1):D6}");
            DA.SetDataList(7, skusSequential);

            // Bundle item — all outputs packed as a dictionary for single-wire connection
            var bundle = new System.Collections.Generic.Dictionary<string, object>
            {
                ["GeomValues"] = geomValues,
                ["GeomSKU"] = geomSkus,
                ["MaxGeom"] = geomSkus.Count,
                ["VariantValues"] = variantValues,
                ["VariantSKU"] = variantSkus,
                ["MaxVariants"] = variantSkus.Count,
                ["StyleID"] = styleID,
                ["SKU"] = skusSequential
            };
            // The bundle holds the same list instances that were passed to the individual outputs,
            // not copies.
            DA.SetData(8, bundle);

            // ========================
            // STEP 5 — Build JSON object (outputs dinámicos)
            // ========================
            int totalDynamic = dynamicAxes.Count;
            // These counts are offsets into each combination's part list. Parts [0, totalDynamic)
            // come from panels, the next totalMetals come from metal axes, and the rest come from
            // gem axes.
            int totalMetals  = variantAxes.Count;

            var outputsList = new List<Dictionary<string, object>>();
            // allValueParts and allSkuParts were filled in the same recursion as variantSkus, so
            // index i refers to the same combination in all three.
            for (int i = 0; i < variantSkus.Count; i++)
            {
                // geometry_code joins the first totalDynamic SKU parts with "-", which reproduces
                // the geometry SKU this variant was built from. It is empty when there are no
                // panels.
                var valueParts = allValueParts[i];
                var skuParts   = allSkuParts[i];

                // --- geometry_code (solo dinámicos) ---
                string geometryCode = (totalDynamic > 0)
                    ? string.Join("-", skuParts.GetRange(0, totalDynamic))  // dynamicAxes primero
                    : "";

                // Keys are added in insertion order, so each JSON object lists sku, geometry_code,
                // geometry_version and variant_code before any metal and gem keys.
                var obj = new Dictionary<string, object>
                {
                    ["sku"]              = skusSequential[i],
                    ["geometry_code"]    = geometryCode,
                    ["geometry_version"] = version,
                    ["variant_code"]     = variantSkus[i]
                };

                // Metales 1–3
                for (int m = 0; m < 3; m++)
                {
                    // A fixed metal takes precedence for its slot; keys are metal_01 to metal_03
                    // via the D2 format. A slot that is neither fixed nor an axis gets no key at
                    // all, so objects may lack some metal keys.
                    if (fixedMetals.ContainsKey(m))
                    {
                        obj[$"metal_{(m + 1):D2}"] = fixedMetals[m].value;
                        continue;
                    }

                    int metalIdx = variantSlotIndices.IndexOf(m);
                    if (metalIdx < 0)
                    {
                        continue;
                    }

                    // Example: with 2 panel axes and variantSlotIndices [1], metal slot 1
                    // (metal_02) reads valueParts[2 + 0] = valueParts[2].
                    string metalValue = valueParts[totalDynamic + metalIdx];
                    obj[$"metal_{(m + 1):D2}"] = metalValue;
                }

                // Gemas 1–3
                for (int gi = 0; gi < 3; gi++)
                {
                    if (fixedGems.ContainsKey(gi))
                    {
                        obj[$"gem_{(gi + 1):D2}"] = fixedGems[gi].value;
                        continue;
                    }

                    int gemIdx = gemSlotIndices.IndexOf(gi);
                    if (gemIdx < 0)
                    {
                        continue;
                    }

                    // Gem parts sit after all panel and metal axes. With 2 panels, 1 metal axis
                    // and gem slot 2 as the only gem axis, gem_03 reads valueParts[2 + 1 + 0] =
                    // valueParts[3].
                    string gemValue = valueParts[totalDynamic + totalMetals + gemIdx];
                    obj[$"gem_{(gi + 1):D2}"] = gemValue;
                }

                // Order follows SKU combination parts: dynamic panels, metals, then gems
                outputsList.Add(obj);
            }

            // Newtonsoft serializes each dictionary as a JSON object whose property names are the
            // keys.
            string json = JsonConvert.SerializeObject(outputsList, Formatting.Indented);
            // The JSON output is set before the Enabled check, so it is available even when
            // nothing is written to disk.
            DA.SetData(9, json);

            // ========================
            // STEP 6 — Save file
            // ========================
            if (!enabled)
            {
                // When disabled, every data output is still produced; only the file write is
                // skipped, and File Path is set to an empty string.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Blank, "Component is disabled. File not saved.");
                DA.SetData(10, string.Empty);
                return;
            }

            string dirPath;
            // A blank or nonexistent Path falls back silently to the definition's folder, or to
            // the Desktop for an unsaved document. A missing folder is never created here.
            if (string.IsNullOrWhiteSpace(path) || !Directory.Exists(path))
            {
                string defPath = OnPingDocument()?.FilePath;
                dirPath = !string.IsNullOrEmpty(defPath) ? Path.GetDirectoryName(defPath) : Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            }
            else
            {
                dirPath = path;
            }

            try
            {
                // The file name is StyleID plus "_sku.json", so "Ring" gives Ring_sku.json. Errors
                // from building the path or writing the file land in the catch below.
                string jsonPath = Path.Combine(dirPath, styleID + "_sku.json");
                // With Overwrite off, an existing file is left untouched and a warning is raised
                // instead.
                if (File.Exists(jsonPath) && !overwrite)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                        $"File already exists: {jsonPath}. Skipped.");
                    DA.SetData(10, string.Empty);
                }
                else
                {
                    File.WriteAllText(jsonPath, json);
                    DA.SetData(10, jsonPath);
                }
            }
            catch (Exception ex)
            {
                // A failure only clears File Path; every other output was already set above.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Failed to save file: {ex.Message}");
                DA.SetData(10, string.Empty);
            }
        }

        /// <summary>
        /// A non-blank line splitting into exactly three comma parts becomes a trimmed (value, sku,
        /// name) triple; any other line uses the whole trimmed line for all three. "18K,Y18,Yellow"
        /// gives ("18K","Y18","Yellow"), "Round" gives ("Round","Round","Round"), and "a,b" keeps
        /// its comma in all three. Blank lines are skipped.
        /// </summary>
        private List<(string value, string sku, string name)> ParseLines(List<string> raw)
        {
            var result = new List<(string value, string sku, string name)>();
            foreach (var l in raw)
            {
                if (string.IsNullOrWhiteSpace(l)) continue;
                var split = l.Split(',');
                if (split.Length == 3)
                    result.Add((split[0].Trim(), split[1].Trim(), split[2].Trim()));
                else
                    result.Add((l.Trim(), l.Trim(), l.Trim()));
            }
            return result;
        }

        // Parse metal lines that accept either Metal enum style or value,sku,name
        private List<(string value, string sku, string name)> ParseMetalLines(List<string> raw)
        {
            // Each line is tried in turn as an explicit triple, then as a Metal enum name, and
            // finally used literally as in ParseLines.
            var result = new List<(string value, string sku, string name)>();
            foreach (var l in raw)
            {
                if (string.IsNullOrWhiteSpace(l)) continue;
                var split = l.Split(',');
                if (split.Length == 3)
                {
                    result.Add((split[0].Trim(), split[1].Trim(), split[2].Trim()));
                    continue;
                }
                // Spaces become underscores and the text is upper-cased, so "gold yellow 18"
                // becomes "GOLD_YELLOW_18". METAL_NULL is rejected and falls through to the
                // literal branch.
                string candidate = l.Trim().Replace(" ", "_").ToUpperInvariant();
                if (Enum.TryParse<Metal>(candidate, true, out var metalEnum) && metalEnum != Metal.METAL_NULL)
                {
                    // A recognised metal uses the display name from GetMetalNice as both value and
                    // name, and the short code as sku.
                    string nice = ArtisanGrasshopper.Semantics.GetMetalNice(metalEnum);
                    string sku = GetMetalSkuCode(metalEnum);
                    result.Add((nice, sku, nice));
                }
                else
                {
                    result.Add((l.Trim(), l.Trim(), l.Trim()));
                }
            }
            return result;
        }

        // Map Metal enum -> temporary metal SKU code used by this component.
        private static string GetMetalSkuCode(Metal metal)
        {
            // Any Metal member not listed here returns its own enum name as the code.
            switch (metal)
            {
                case Metal.GOLD_ALLOY_24: return "G24";
                case Metal.GOLD_YELLOW_CT22: return "YG22";
                case Metal.GOLD_YELLOW_18: return "YG18";
                case Metal.GOLD_YELLOW_14: return "YG14";
                case Metal.GOLD_YELLOW_10: return "YG10";
                case Metal.GOLD_YELLOW_9: return "YG9";
                case Metal.GOLD_WHITE_18: return "WG18";
                case Metal.GOLD_WHITE_14: return "WG14";
                case Metal.GOLD_WHITE_10: return "WG10";
                case Metal.GOLD_WHITE_9: return "WG9";
                case Metal.GOLD_ROSE_18: return "RG18";
                case Metal.GOLD_ROSE_14: return "RG14";
                case Metal.GOLD_ROSE_10: return "RG10";
                case Metal.GOLD_ROSE_9: return "RG9";
                case Metal.GOLD_GREEN_18: return "GG18";
                case Metal.GOLD_GREEN_14: return "GG14";
                case Metal.GOLD_GREEN_10: return "GG10";
                case Metal.GOLD_GREEN_9: return "GG9";
                case Metal.GOLD_CHAMPAGNE: return "CG";
                case Metal.PALLADIUM_PLATINUM_CT85: return "PLT";
                case Metal.PALLADIUM_SILVER_CT85: return "SLV";
                case Metal.PALLADIUM_PALLADIUM_CT85: return "PLD";
                case Metal.SILVER_STERLING: return "SS";
                case Metal.ZINC_ALLOY_BRONZE: return "ZN";
                case Metal.ZINC_ALLOY_GOLD: return "ZMC";
                case Metal.PEWTER: return "PWT";
                case Metal.RHODIUM: return "RHD";
                default: return metal.ToString();
            }
        }

        /// <summary>
        /// Builds the Cartesian product depth-first, so the first axis varies slowest and the last
        /// fastest: axes [A,B] and [1,2,3] give A-1, A-2, A-3, B-1, B-2, B-3. One shared pair of
        /// prefix lists is extended and trimmed in place (backtracking). An empty axis would yield
        /// no combinations at all, but every caller passes only non-empty axes.
        /// </summary>
        private void GenerateCombinationsTracked(List<List<(string value, string sku, string name)>> inputs,
                                                 int depth,
                                                 List<string> currentValues,
                                                 List<string> currentSkus,
                                                 List<string> allValues,
                                                 List<string> allSkus,
                                                 List<List<string>> allValueParts,
                                                 List<List<string>> allSkuParts)
        {
            // At full depth the prefix is recorded both joined with "-" and as copied lists. The
            // copies are required because currentValues and currentSkus keep changing after this
            // return.
            if (depth == inputs.Count)
            {
                allValues.Add(string.Join("-", currentValues));
                allSkus.Add(string.Join("-", currentSkus));
                allValueParts.Add(new List<string>(currentValues));
                allSkuParts.Add(new List<string>(currentSkus));
                return;
            }

            foreach (var tuple in inputs[depth])
            {
                string v = tuple.value;
                string s = tuple.sku;

                currentValues.Add(v);
                currentSkus.Add(s);

                GenerateCombinationsTracked(inputs, depth + 1, currentValues, currentSkus,
                                            allValues, allSkus, allValueParts, allSkuParts);

                // Removing the last part restores the prefix for the next sibling; without it,
                // parts from earlier branches would accumulate.
                currentValues.RemoveAt(currentValues.Count - 1);
                currentSkus.RemoveAt(currentSkus.Count - 1);
            }
        }
        // ========================
        // Variable Panels (index >= FixedInputCount)
        // ========================
        public bool CanInsertParameter(GH_ParameterSide side, int index)
        {
            // New inputs may go only at or after the fixed inputs, never among them.
            return side == GH_ParameterSide.Input && index >= FixedInputCount;
        }
        public bool CanRemoveParameter(GH_ParameterSide side, int index)
        {
            // Only dynamic panels can be removed, and only while more than 12 inputs exist, so
            // Panel 1 always remains.
            return side == GH_ParameterSide.Input && index >= FixedInputCount && Params.Input.Count > (FixedInputCount + 1);
        }

        /// <summary>
        /// Inserted panels are optional string lists, numbered from their position: index 12 gives
        /// "Panel 2"/"P2". Output-side requests return null.
        /// </summary>
        public IGH_Param CreateParameter(GH_ParameterSide side, int index)
        {
            if (side == GH_ParameterSide.Input)
            {
                int panelIndex = index - FixedInputCount + 1;
                var p = new Param_String
                {
                    Name = $"Panel {panelIndex}",
                    NickName = $"P{panelIndex}",
                    Description = "Panel with lines: value,sku,name"
                };
                p.Access = GH_ParamAccess.list;
                p.Optional = true;
                return p;
            }
            return null;
        }

        public bool DestroyParameter(GH_ParameterSide side, int index) => true;

        /// <summary>
        /// Renumbers every dynamic input after an insert or removal so names stay contiguous;
        /// removing Panel 2 of three renames the old Panel 3 to Panel 2. SolveInstance reads panels
        /// by position, not name.
        /// </summary>
        public void VariableParameterMaintenance()
        {
            for (int i = FixedInputCount; i < Params.Input.Count; i++)
            {
                int panelIndex = i - FixedInputCount + 1;
                var p = Params.Input[i];
                p.Name = $"Panel {panelIndex}";
                p.NickName = $"P{panelIndex}";
                p.Description = "Panel with lines: value,sku,name";
                p.Optional = true;
            }
        }

        public override GH_Exposure Exposure => GH_Exposure.obscure;
    }
}
