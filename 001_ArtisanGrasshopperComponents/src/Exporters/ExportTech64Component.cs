/*
 * Builds a JSON summary of metal weights and gem counts from dictionaries passed in by upstream
 * components and returns it as text without writing a file. SolveInstance reads an optional design
 * type and turns up to three metal dictionaries into weighted entries through ParseMetal and
 * WeightTools. It then gathers gem records from every input from index 4 onward. The
 * IGH_VariableParameterComponent members let the user add or remove GemInfo inputs after the four
 * fixed inputs and keep their names numbered in order. Any exception during the solve is returned
 * as text on the JSON output instead of as a runtime message.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json;
using ShapesKernel.Enums;
using ShapesKernel.Tools;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace ArtisanGrasshopper.Components.Exporters
{
    public class ExportTech64Component : GH_Component, IGH_VariableParameterComponent
    {
        /// <summary>
        /// Inputs below this index (design type and three metals) are fixed; only GemInfo inputs
        /// from here on can be added or removed.
        /// </summary>
        private const int FixedInputCount = 4;

        public ExportTech64Component()
            : base("Technical Chart 64", "Tech Chart 64",
                  "Calculates gem count/carats and metal volume/weight; outputs JSON only (no disk write)",
                  "Artisan", "Exporters")
        { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Design Type", "DT",
                "Design type from DesignTypeList component", GH_ParamAccess.item);
            pManager[0].Optional = true;

            pManager.AddGenericParameter("Metal 1", "M1",
                "MetalInfo object from Metal Info component", GH_ParamAccess.item);
            pManager[1].Optional = true;

            pManager.AddGenericParameter("Metal 2", "M2",
                "MetalInfo object from Metal Info component", GH_ParamAccess.item);
            pManager[2].Optional = true;

            pManager.AddGenericParameter("Metal 3", "M3",
                "MetalInfo object from Metal Info component", GH_ParamAccess.item);
            pManager[3].Optional = true;

            pManager.AddGenericParameter("GemInfo 1", "G1",
                "GemInfo object from Gem Info component", GH_ParamAccess.item);
            pManager[4].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("JSON", "JSON", "JSON content of the breakdown", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;

            try
            {
                // 1. LEER DESIGN TYPE (opcional)
                string designType = string.Empty;
                DA.GetData(0, ref designType);
                // Upper-casing makes the emitted design type independent of input case; an empty
                // or blank value is emitted as given.
                if (!string.IsNullOrWhiteSpace(designType))
                    designType = designType.ToUpperInvariant();

                // 2. PROCESAR METALS (params 1, 2, 3)
                var metalsList = new List<Dictionary<string, object>>();
                double totalMetalWeightG = 0.0;

                for (int i = 0; i < 3; i++)
                {
                    // Metal inputs sit at indexes 1 to 3; an unconnected input or a value that is
                    // not a dictionary is skipped.
                    var metalDict = ExtractDictionary(DA, 1 + i);
                    if (metalDict == null) continue;

                    // A missing or non-string material falls back to GOLD_YELLOW_18, while missing
                    // numeric keys become 0. A value Convert cannot turn into a number throws and
                    // ends in the catch below.
                    string materialStr = metalDict.ContainsKey("material") ? (metalDict["material"] as string ?? "GOLD_YELLOW_18") : "GOLD_YELLOW_18";
                    double volume = metalDict.ContainsKey("volume") ? Convert.ToDouble(metalDict["volume"]) : 0.0;
                    double area = metalDict.ContainsKey("area") ? Convert.ToDouble(metalDict["area"]) : 0.0;
                    int pieceCount = metalDict.ContainsKey("piece_count") ? Convert.ToInt32(metalDict["piece_count"]) : 0;
                    double bboxX = metalDict.ContainsKey("bbox_x") ? Convert.ToDouble(metalDict["bbox_x"]) : 0.0;
                    double bboxY = metalDict.ContainsKey("bbox_y") ? Convert.ToDouble(metalDict["bbox_y"]) : 0.0;
                    double bboxZ = metalDict.ContainsKey("bbox_z") ? Convert.ToDouble(metalDict["bbox_z"]) : 0.0;

                    // Metals with zero or negative volume are left out entirely, so labels follow
                    // the input slot and can skip numbers, e.g. only M1 and M3 connected gives
                    // "Metal 01" and "Metal 03".
                    if (volume > 0)
                    {
                        var metal = ParseMetal(materialStr);
                        // Weight comes from the parsed alloy and the volume. The total sums
                        // unrounded weights, while each entry's fields are rounded to four
                        // decimals.
                        double weight = ShapesKernel.Tools.WeightTools.GetMetalGetWeight(metal, volume);
                        totalMetalWeightG += weight;

                        string label = $"Metal {i + 1:D2}";
                        metalsList.Add(new Dictionary<string, object>
                        {
                            ["label"] = label,
                            ["alloy"] = metal.ToString(),
                            ["volume"] = Math.Round(volume, 4),
                            ["area"] = Math.Round(area, 4),
                            ["weight"] = Math.Round(weight, 4),
                            ["density"] = ShapesKernel.Tools.WeightTools.GetDensity(metal),
                            ["piece_count"] = pieceCount,
                            ["bbox_x"] = Math.Round(bboxX, 4),
                            ["bbox_y"] = Math.Round(bboxY, 4),
                            ["bbox_z"] = Math.Round(bboxZ, 4)
                        });
                    }
                }

                // 3. PROCESAR GEM INFOS (params 5, 6, 7... con nombre "GemInfo X")
                var allGems = new List<Dictionary<string, object>>();
                int totalGemCount = 0;
                double totalCarats = 0.0;

                // Every input from index 4 on is treated as a gem source, however many were added.
                for (int i = 4; i < Params.Input.Count; i++)
                {
                    var gemInfoDict = ExtractDictionary(DA, i);
                    if (gemInfoDict == null) continue;

                    // A "gems" list adds each gem to the records and the count, and adds its
                    // carats where present. Without that list, a "total" key only raises the
                    // count, so those gems appear in neither output list and add no carats.
                    var gemsList = gemInfoDict.ContainsKey("gems") ? gemInfoDict["gems"] as List<Dictionary<string, object>> : null;
                    if (gemsList != null)
                    {
                        foreach (var gem in gemsList)
                        {
                            allGems.Add(gem);
                            totalGemCount++;
                            if (gem.ContainsKey("carat"))
                                totalCarats += Convert.ToDouble(gem["carat"]);
                        }
                    }
                    else if (gemInfoDict.ContainsKey("total"))
                    {
                        totalGemCount += Convert.ToInt32(gemInfoDict["total"]);
                    }
                }

                // Gems at 0.3 carat or more, and gems with no carat value, are certified; the rest
                // are melee. E.g. 0.3 goes to certified and 0.29 to melee.
                var gemsCertified = allGems.Where(g => !g.ContainsKey("carat") || Convert.ToDouble(g["carat"]) >= 0.3).ToList();
                var gemsMelee = allGems.Where(g => g.ContainsKey("carat") && Convert.ToDouble(g["carat"]) < 0.3).ToList();

                // 4. GUARDAR JSON (solo salida de texto)
                var metalsListWithoutLabel = metalsList.Select(met => new Dictionary<string, object>
                {
                    ["label"] = met["label"],
                    ["alloy"] = met["alloy"],
                    ["volume"] = met["volume"],
                    ["area"] = met["area"],
                    ["weight"] = met["weight"],
                    ["density"] = met["density"],
                    ["piece_count"] = met["piece_count"],
                    ["bbox_x"] = met["bbox_x"],
                    ["bbox_y"] = met["bbox_y"],
                    ["bbox_z"] = met["bbox_z"]
                }).ToList();

                var output = new Dictionary<string, object>
                {
                    ["timestamp"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                    ["design_type"] = designType,
                    ["totalMetalWeightG"] = totalMetalWeightG,
                    ["totalCarats"] = totalCarats,
                    ["totalGemCount"] = totalGemCount,
                    ["metals"] = metalsListWithoutLabel,
                    ["gems_certified"] = gemsCertified,
                    ["gems_melee"] = gemsMelee
                };

                string jsonString = JsonConvert.SerializeObject(output, Formatting.Indented);
                DA.SetData(0, jsonString);
            }
            catch (Exception ex)
            {
                // The error text goes through the same output as the JSON, so a consumer of this
                // output receives the message and stack trace in place of JSON.
                DA.SetData(0, "ERROR: " + ex.Message + "\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Returns null when the input has no data or carries something other than a
        /// Dictionary&lt;string, object&gt;, which callers treat as "skip this input".
        /// </summary>
        private Dictionary<string, object> ExtractDictionary(IGH_DataAccess DA, int index)
        {
            var wrapper = new GH_ObjectWrapper();
            if (!DA.GetData(index, ref wrapper)) return null;

            var dict = wrapper.Value as Dictionary<string, object>;
            return dict;
        }

        /// <summary>
        /// Trims the name, turns spaces into underscores and upper-cases it before a
        /// case-insensitive parse, so "gold yellow 18" is parsed as GOLD_YELLOW_18. Null or
        /// unmatched names give Metal.UNKNOWN.
        /// </summary>
        private static Metal ParseMetal(string s)
        {
            if (Enum.TryParse(s?.Trim().Replace(" ", "_").ToUpperInvariant(), true, out Metal metal))
                return metal;
            return Metal.UNKNOWN;
        }

        /// <summary>
        /// Inserting is allowed only at index 4 and above, so new inputs never land among the fixed
        /// ones.
        /// </summary>
        public bool CanInsertParameter(GH_ParameterSide side, int index)
        {
            return side == GH_ParameterSide.Input && index >= FixedInputCount;
        }

        public bool CanRemoveParameter(GH_ParameterSide side, int index)
        {
            // Removal also needs more than five inputs, so at least one GemInfo input always
            // remains.
            return side == GH_ParameterSide.Input && index >= FixedInputCount && Params.Input.Count > FixedInputCount + 1;
        }

        public IGH_Param CreateParameter(GH_ParameterSide side, int index)
        {
            if (side != GH_ParameterSide.Input) return null;
            // Input index 4 maps to GemInfo 1, and index 6 to GemInfo 3.
            int gemNumber = (index - FixedInputCount) + 1;
            return new Param_GenericObject
            {
                Name = $"GemInfo {gemNumber}",
                NickName = $"G{gemNumber}",
                Description = "GemInfo object from Gem Info component",
                Access = GH_ParamAccess.item,
                Optional = true
            };
        }

        public bool DestroyParameter(GH_ParameterSide side, int index) => true;

        /// <summary>
        /// Renumbers every GemInfo input after an insert or removal so names stay consecutive, e.g.
        /// removing GemInfo 2 of three turns the former GemInfo 3 into GemInfo 2.
        /// </summary>
        public void VariableParameterMaintenance()
        {
            for (int i = FixedInputCount; i < Params.Input.Count; i++)
            {
                int gemNumber = (i - FixedInputCount) + 1;
                var param = Params.Input[i];
                param.Name = $"GemInfo {gemNumber}";
                param.NickName = $"G{gemNumber}";
                param.Description = "GemInfo object from Gem Info component";
                param.Optional = true;
            }
        }

        /// <summary>
        /// Grasshopper identifies the component in saved definitions by this GUID, so changing it
        /// stops existing files from finding this component.
        /// </summary>
        public override Guid ComponentGuid => new Guid("9A5F4D62-7E83-49C1-B5A2-6D8E3C7F1B40");
        protected override Bitmap Icon => Properties.Resources.ExportTech64;
        public override GH_Exposure Exposure => GH_Exposure.obscure;
    }
}
