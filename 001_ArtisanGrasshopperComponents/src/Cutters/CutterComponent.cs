/*
 * Builds a cutter Brep around a wired gem. A Cutter model is taken from the JSON text when one is
 * given, or created with defaults otherwise. Only the fields named in the optional parameter
 * dictionary are then overwritten, so the dictionary wins over the JSON for those fields. The
 * merged model, the gem and the gem's plane go into a CutterObject, which is computed in render
 * mode. The Brep and the merged values are then set on the two outputs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using GH_IO.Serialization;
using Newtonsoft.Json;
using Rhino.Geometry;
using ShapesKernel.Gems;
using ShapesKernel.Models;
using ShapesKernel.Objects;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Components.Util;

namespace ArtisanGrasshopper.Components.Cutters
{
    public class CutterComponent : GH_Component
    {
        /// <summary>
        /// These indices must follow the order in which RegisterInputParams and
        /// RegisterOutputParams add the parameters. Reordering either side without the other sends
        /// every DA call to the wrong parameter.
        /// </summary>
        private const int InGem = 0, InCutter = 1, InJson = 2;
        private const int OutBreps = 0, OutJson = 1;

        public CutterComponent()
            : base("Cutter", "Cutter",
                   "Creates a Cutter object from a Gem and parameters",
                   "Diamonds", "Setting Cutters")
        { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddParameter(new Param_GemObject(), "Gem", "Gem", "Gem for the cutter", GH_ParamAccess.item);
            pManager.AddGenericParameter("Cutter", "Cutter", "Cutter parameters (a Cutter - Parameters). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
            pManager.AddTextParameter("JSON", "JSON", "JSON representation of a Cutter", GH_ParamAccess.item);
            // Indices 1 and 2 (Cutter, JSON) become optional, leaving only the gem required. A
            // solve with neither of them wired yields a default cutter.
            for (int i = 1; i <= 2; i++) pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Breps", "Breps", "Brep of the cutter", GH_ParamAccess.list);
            pManager.AddGenericParameter("JSON", "JSON", "The cutter values as built. A Panel shows it as JSON.", GH_ParamAccess.item);
        }

        public override bool Read(GH_IReader reader) => ReaderIO.Read(this, reader, base.Read);

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Without a license the component returns before reading any input and leaves every
            // output empty.
            if (!ArtisanLicense.Require(this)) return;

            GH_GemObject ghGem = null;
            // An unwired gem returns silently. The error below shows only when something is wired
            // but holds no GemObject.
            if (!DA.GetData(InGem, ref ghGem)) return;
            var gemObj = ghGem?.Value;
            if (gemObj == null) { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid GemObject"); return; }

            // --- Per-parameter inputs (override JSON values) -----------------
            Dictionary<string, object> dictParams = null;
            {
                GH_ObjectWrapper ghParams = null;
                // A wired value that is not a Dictionary<string, object> becomes null through the
                // cast, and then no override is applied.
                if (DA.GetData(InCutter, ref ghParams))
                    dictParams = ghParams.Value as Dictionary<string, object>;
            }

            // --- JSON input --------------------------------------------------
            string jsonString = null;
            // The result is not checked. Without a wire the string stays null and the default
            // Cutter is used.
            DA.GetData(InJson, ref jsonString);

            Cutter cutter = null;
            if (!string.IsNullOrWhiteSpace(jsonString))
            {
                // A parse failure stops the solve with an error and no outputs. The text "null"
                // parses to null and falls back to the default model.
                try { cutter = JsonConvert.DeserializeObject<Cutter>(jsonString); }
                catch (Exception ex)
                { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Failed to parse JSON: {ex.Message}"); return; }
            }
            if (cutter == null) cutter = new Cutter();

            // --- apply per-parameter overrides -------------------------------
            if (dictParams != null)
            {
                // Each override goes through Convert, so a number or a numeric string works. A
                // value that Convert cannot turn into a number throws.
                if (TryGet("heightTop", out object v, dictParams)) cutter.HeightTop = Convert.ToDouble(v);
                if (TryGet("sizeTop", out v, dictParams)) cutter.SizeTop = Convert.ToDouble(v);
                if (TryGet("heightCrown", out v, dictParams)) cutter.HeightCrown = Convert.ToDouble(v);
                if (TryGet("gemInside", out v, dictParams)) cutter.GemInside = Convert.ToDouble(v);
                if (TryGet("heightGirdle", out v, dictParams)) cutter.HeightGirdle = Convert.ToDouble(v);
                if (TryGet("sizeDrill", out v, dictParams)) cutter.SizeDrill = Convert.ToDouble(v);
                if (TryGet("heightPavilion", out v, dictParams)) cutter.HeightPavilion = Convert.ToDouble(v);
                if (TryGet("sizeBottom", out v, dictParams)) cutter.SizeBottom = Convert.ToDouble(v);
                if (TryGet("heightDrill", out v, dictParams)) cutter.HeightDrill = Convert.ToDouble(v);
                // Convert.ToInt32 rounds a fractional value to the nearest even integer, so 2.5
                // gives 2 and 3.5 gives 4.
                if (TryGet("drillType", out v, dictParams)) cutter.DrillType = Convert.ToInt32(v);
            }

            // --- compute -----------------------------------------------------

            var plane = gemObj.Plane;
            var cutterObj = new CutterObject(gemObj, cutter, plane);

            Brep cutterBrep = null;
            // The mode is fixed to Render, because this component has no computation mode input.
            cutterObj.Compute(ComputationMode.Render, ref cutterBrep);

            var result = new List<Brep>();
            result.Add(cutterBrep);
            DA.SetDataList(OutBreps, result);

            // The values the component used, back out as a dictionary.
            var values = CutterSerializer.ToDictionary(cutter);
            // The dictionary comes from the merged model. It therefore shows the JSON and override
            // values together, not the raw inputs.
            DA.SetData(OutJson, new Objects.GH_ParamsDictionary(values));
        }

        // "heightTop" or "HeightTop": both spell the same parameter.
        private static bool TryGet(string key, out object value, Dictionary<string, object> dictParams)
        {
            // The exact spelling is tried first, then the same key with only its first letter
            // upper-cased. For example, "sizeDrill" falls back to "SizeDrill", but "SIZEDRILL" and
            // "size_drill" are never tried. The key must be non-empty because key[0] is read.
            if (dictParams.TryGetValue(key, out value)) return true;
            var capitalized = char.ToUpperInvariant(key[0]) + key.Substring(1);
            return dictParams.TryGetValue(capitalized, out value);
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override Bitmap Icon => Properties.Resources.CUTTER2;

        /// <summary>
        /// Grasshopper matches saved instances of the component by this GUID, so changing it stops
        /// existing files from finding the component.
        /// </summary>
        public override Guid ComponentGuid => new Guid("DDF81A5E-9B67-4989-ABAB-2B34864F3B3A");
    }
}
