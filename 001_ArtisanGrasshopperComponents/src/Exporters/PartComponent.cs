/*
 * Builds one Part from a path, a list of mixed inputs and optional text and Scheme values, and
 * wraps it for the exporters. SolveInstance first normalizes and validates the path. It then sorts
 * each geometry item into gems or metal, and copies material, label and setting only when they are
 * not blank. A Scheme dictionary is copied and its "id" entry set from the part, and the tagged
 * copy goes both into the Part and to the second output. The empty-path, invalid-path and
 * mixed-content checks add a warning and return before any output is set.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace ArtisanGrasshopper.Components.Exporters
{
    /// <summary>
    /// Names one part of the jewel for the web technical record: a piece of metal
    /// or a group of gems under one path, with its material, label, setting type
    /// and optional Scheme.
    ///
    /// The same name is then the key in the record JSON, the `part` key of the GLB
    /// extras and the identifier in every TECHNICAL entry:
    ///   center_stone            – central stone (78_Pave, Round4_Cathedral...)
    ///   gemset                  – side gems as a whole (78_Pave, SideSetting)
    ///   gemset.side             – one instance of a gemset (several inputs)
    ///   shank                   – general part of the jewel (I_Beam, Cathedral...)
    ///   shank.cathedral_gems    – gem group inside a section
    /// </summary>
    public class PartComponent : GH_Component
    {
        public PartComponent()
            : base("Part", "Part",
                   "Names a piece of the jewel for the web exporters: the geometry " +
                   "of one record prefix (center_stone, gemset, shank, gemset.<id>, " +
                   "shank.cathedral_gems...), metal or gems, with its material. The " +
                   "same name is the key prefix in the record, the 'part' in the GLB " +
                   "extras and in every TECH entry. Parts with the same path are " +
                   "exported as one.",
                   "Artisan", "Exporters")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Part ID", "Part ID",
                "Record prefix of this part: a section (center_stone, gemset, shank, " +
                "eternity), a section with an instance id (gemset.side: wire the Part ID " +
                "output of the Reader that has that ID) or a sub-part inside a section " +
                "(shank.cathedral_gems).", GH_ParamAccess.item);

            pManager.AddGenericParameter("Geometry", "Geometry",
                "Geometry of the part: metal (Breps, Meshes, SubDs, Extrusions) or " +
                "gems (Gem objects). One kind per part.",
                GH_ParamAccess.list);
            // Geometry is optional, so a part can be declared with no pieces. It is still output,
            // with only a blank message.
            pManager[1].Optional = true;
            // string out, list in: a tree of strings goes to every part one by one.
            pManager[1].DataMapping = GH_DataMapping.None;

            pManager.AddTextParameter("Material", "Material",
                "Material token of the part (GOLD_WHITE_18, PLATINUM, DIAMOND...), " +
                "usually the Material output of the Reader. Default: GOLD_WHITE_18 " +
                "for metal, DIAMOND for gems.", GH_ParamAccess.item);
            // When Material is left empty or blank, SolveInstance never assigns part.Material.
            pManager[2].Optional = true;

            pManager.AddGenericParameter("Scheme", "Scheme",
                "Scheme dictionary of the component that made this geometry (Basket, Cathedral...). " +
                "It comes out tagged with the part id so Export Scheme nests it under <section>.<id>. " +
                "Leave it empty for sub-parts (shank.cathedral_gems).", GH_ParamAccess.item);
            pManager[3].Optional = true;

            pManager.AddTextParameter("Label", "Label",
                "Human name for the UI (\"Side setting\"). The path is used when empty.",
                GH_ParamAccess.item);
            pManager[4].Optional = true;

            pManager.AddTextParameter("Setting", "Setting",
                "Gem parts only: setting type for the technical chart (PRONGS, PAVE, CHANNEL, " +
                "BEZEL, FLUSH...). Default PRONGS.", GH_ParamAccess.item);
            pManager[5].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new Param_Part(), "Part", "Part",
                "The part, for Exporter GLB Parts and Technical Chart Parts.",
                GH_ParamAccess.item);

            pManager.AddGenericParameter("Scheme", "Scheme",
                "The Scheme input tagged with this part's id, for Export Scheme. Empty when no Scheme is connected.",
                GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;

            string path = null;
            DA.GetData(0, ref path);
            // A null result from Part.Normalize is treated as an empty path. A non-null result
            // still has to pass Part.IsValidPath.
            string normalized = Part.Normalize(path);

            if (normalized == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                    "Path is empty: name the part (center_stone, gemset, shank, gemset.side...).");
                return;
            }
            if (!Part.IsValidPath(normalized))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                    "Path '" + normalized + "' is not valid: use segments of letters, digits, '_' or '-' " +
                    "joined by dots (gemset, gemset.side, shank.cathedral_gems).");
                return;
            }

            var part = new Part(normalized);

            var items = new List<IGH_Goo>();
            DA.GetDataList(1, items);
            // Counts items that converted to neither gems nor geometry. Null items and gem
            // wrappers holding no gem are skipped without being counted.
            int discarded = 0;
            foreach (var item in items)
            {
                if (item == null) continue;

                // GemObject before the generic goo: a gem can also cast as geometry.
                if (item is GH_GemObject goo)
                {
                    if (goo.Value != null) part.Gems.Add(goo.Value);
                    continue;
                }
                // A goo that is not a GH_GemObject can still hold a GemObject as its script value,
                // so that is checked before falling back to geometry conversion.
                if (item.ScriptVariable() is ShapesKernel.Gems.GemObject gemObject)
                {
                    part.Gems.Add(gemObject);
                    continue;
                }

                // Anything GH_Convert can turn into GeometryBase, such as a Brep or mesh, becomes
                // metal. Everything else only raises the discarded count.
                var geometry = GH_Convert.ToGeometryBase(item);
                if (geometry != null) part.Metal.Add(geometry);
                else discarded++;
            }

            if (discarded > 0)
                AddRuntimeMessage(GH_RuntimeMessageLevel.Remark,
                    $"{discarded} item(s) were neither geometry nor gems and were ignored.");

            // The mixed check runs after sorting, so a part holding both gems and metal yields no
            // Part and no Scheme output at all.
            if (part.IsMixed)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                    "A part is either metal or gems and '" + normalized + "' received both. " +
                    "Make two parts (for example shank and shank.cathedral_gems).");
                return;
            }
            // An empty part is not an error: it is still output after this message.
            if (part.IsEmpty)
                AddRuntimeMessage(GH_RuntimeMessageLevel.Blank,
                    "Part '" + normalized + "' has no geometry; the exporters skip it.");

            string material = null;
            // Each text input is applied only when GetData succeeds and the text is not blank, and
            // it is trimmed first.
            if (DA.GetData(2, ref material) && !string.IsNullOrWhiteSpace(material))
                part.Material = material.Trim();

            string label = null;
            if (DA.GetData(4, ref label) && !string.IsNullOrWhiteSpace(label))
                part.Label = label.Trim();

            string setting = null;
            // Setting is also upper-cased with the invariant culture, so " pave " becomes "PAVE".
            if (DA.GetData(5, ref setting) && !string.IsNullOrWhiteSpace(setting))
                part.Setting = setting.Trim().ToUpperInvariant();

            // The same Scheme dictionary, retagged with this part's id.
            // The original is not modified so it can be wired to several parts.
            var schemeGoo = new GH_ObjectWrapper();
            if (DA.GetData(3, ref schemeGoo) && schemeGoo?.Value != null)
            {
                // Only a Dictionary<string, object> is accepted. Any other value adds a remark and
                // leaves the Scheme output unset.
                var scheme = schemeGoo.Value as Dictionary<string, object>;
                if (scheme != null)
                {
                    // A mismatch between the section inferred from the Scheme keys and the part's
                    // section only adds a remark. The Scheme is still tagged and output.
                    var inferred = SchemeCombiner.InferSection(scheme);
                    if (inferred != null && inferred != part.Section)
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Remark,
                            $"The Scheme keys belong to '{inferred}' but the part is under '{part.Section}': " +
                            "check the Path or the Scheme wire.");

                    // The constructor copies only the top-level entries, so nested values are
                    // still shared with the incoming dictionary.
                    var tagged = new Dictionary<string, object>(scheme);
                    // For example, a part whose Id is "side" gets tagged["id"] = "side". When Id
                    // is null, any incoming id is removed.
                    if (part.Id != null) tagged["id"] = part.Id;
                    else tagged.Remove("id");                 // legacy (no id) stays legacy
                    part.Scheme = tagged;
                    DA.SetData(1, new GH_ObjectWrapper(tagged));
                }
                else
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Remark,
                        "Scheme is not a dictionary and was ignored.");
                }
            }

            // For gem parts the canvas message shows the count, for example "gemset.side · 12
            // gems". Other parts show just the path.
            Message = part.Kind == PartKind.Gem
                ? $"{normalized} · {part.Gems.Count} gems"
                : normalized;
            // The Part output is set last, after the optional fields and the Scheme tag, so the
            // wrapped Part carries all of them.
            DA.SetData(0, new GH_Part(part));
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override System.Drawing.Bitmap Icon => Properties.Resources.EXPORTER;

        public override Guid ComponentGuid => new Guid("8B2D6F41-3C7E-4A95-B1D8-5E9F2C4A7B30");
    }
}
