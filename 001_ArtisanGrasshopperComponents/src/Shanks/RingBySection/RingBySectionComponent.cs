/*
 * Builds an advanced ring shank from several profiles along a curve. It starts from the JSON
 * input's model, or from a default model when that input is empty or fails to parse. The ring
 * curve's finger size and curve are applied first, then the Global, Gems and Profiles dictionaries
 * are laid on top in that order. RingBySectionObject.ComputeFast in Precise mode produces the
 * breps and two rails. The merged model is also emitted as a key/value dictionary and as semantic
 * text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Components.Shanks.RingCurve;
using ArtisanGrasshopper.Objects;
using ArtisanGrasshopper.Properties;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json;
using Rhino.Geometry;
using ShapesKernel.Objects;
using Curve = Rhino.Geometry.Curve;
using Plane = Rhino.Geometry.Plane;
using Rectangle = System.Drawing.Rectangle;

namespace ArtisanGrasshopper.Components.Shanks.RingBySection
{
    public class RingBySectionComponent : GH_Component
    {
        /// <summary>
        /// These indices must follow the registration order in RegisterInputParams. SolveInstance
        /// also uses the literals 0 and 3, which match InRingCurve and InProfiles.
        /// </summary>
        private const int InRingCurve = 0;
        private const int InGlobal = 1;
        private const int InGems = 2;
        private const int InProfiles = 3;
        private const int InJson = 4;

        private const int OutBreps = 0;
        private const int OutRingCurve = 1;
        private const int OutGemsCurve = 2;
        private const int OutFingerSizeTop = 3;
        private const int OutJson = 4;
        private const int OutSemantic = 5;

        public RingBySectionComponent()
            : base("Advanced", "Shank - Advanced", "Creates a shank defined by multiple profiles along a curve", "Shanks", "Shanks")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddParameter(new Param_RingCurve(), "Ring Curve", "RingCurve", "RingCurve object", GH_ParamAccess.item);
            pManager.AddGenericParameter("Global", "Global", "Global parameters (an Advanced - Global Parameters). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Gems", "Gems", "Gems parameters (an Advanced - Gems Parameters). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Profiles", "Profiles", "Profiles along the shank (Advanced - Profile Parameters). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.list);
            pManager.AddTextParameter("JSON", "JSON", "JSON definition of RingBySection", GH_ParamAccess.item);
            // The loop bound of 4 covers all five inputs, so any of them may be left unwired.
            for (var i = 0; i <= 4; i++) pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Breps", "Breps", "Ring geometry", GH_ParamAccess.list);
            pManager.AddCurveParameter("Ring Curve", "Ring Curve", "Ring geometry", GH_ParamAccess.list);
            pManager.AddCurveParameter("Gems Curve", "Gems Curve", "Ring geometry", GH_ParamAccess.list);
            pManager.AddPointParameter("Magnet Finger Size Top", "Finger size top", "Top of the finger circle (0, 0, Diameter / 2)", GH_ParamAccess.item);
            pManager.AddGenericParameter("JSON", "JSON", "The values of the advanced ring as built (key/value pairs). A Panel shows it as JSON.", GH_ParamAccess.item);
            pManager.AddTextParameter("Semantic", "Semantic", "Semantic text description of the advanced ring", GH_ParamAccess.item);
        }

        /// <summary>
        /// Reading a saved component goes through ReaderIO.Read, which receives base.Read as a
        /// callback.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader) => ReaderIO.Read(this, reader, base.Read);

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // When the license check fails, no output is set.
            if (!ArtisanLicense.Require(this)) return;

            Dictionary<string, object> globalParams = null;
            Dictionary<string, object> gemsParams = null;
            // This holds the list of profile dictionaries from the Profiles input and stays empty
            // when that input yields nothing.
            var globalIndices = new List<Dictionary<string, object>>();
            string globalJson = null;

            // When inputs are empty fall back to a default FingerSize
            var ringCurveInputGoo = default(GH_ObjectWrapper);
            var ringCurveInput = default(GH_RingCurve);
            ShapesKernel.Models.RingCurve ringCurveValue = null;

            if (DA.GetData(0, ref ringCurveInput)) ringCurveValue = ringCurveInput?.Value;

            // The default finger size has diameter 20 and Length 2·π·20/2 = π·20 ≈ 62.83, which is
            // the circumference of a circle of diameter 20.
            var fs = ringCurveValue != null
                ? ringCurveValue.FingerSize
                : new ShapesKernel.Models.FingerSize { RegionId = "CUSTOM", Diameter = 20, Length = 2 * Math.PI * 20 / 2, Size = "20" };

            ShapesKernel.Models.RingBySection ds = null;

            // When the JSON input is unwired, globalJson stays null and the whitespace check skips
            // parsing.
            DA.GetData(InJson, ref globalJson);

            if (!string.IsNullOrWhiteSpace(globalJson))
            {
                try
                {
                    // A parse error only adds an error message; solving continues with the default
                    // model. JSON text that deserializes to null also leaves ds null and takes the
                    // same fallback.
                    ds = JsonConvert.DeserializeObject<ShapesKernel.Models.RingBySection>(globalJson);
                }
                catch (Exception ex)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"JSON parse failed: {ex.Message}");
                }
            }

            // The Ring Curve input wins over any finger size inside the JSON; without it the JSON
            // keeps its own, and the default of 20 serves a model that carries none.
            if (ds == null) ds = new ShapesKernel.Models.RingBySection(fs);
            else if (ringCurveValue != null || ds.FingerSize == null) ds.FingerSize = fs;

            // The model's RingCurve is replaced only when the input supplies one; otherwise
            // whatever the JSON carried is kept.
            if (ringCurveValue != null)
            {
                ds.RingCurve = ringCurveValue;
            }

            // The same wrapper variable serves both inputs. When the wrapped value is not a
            // Dictionary<string, object>, the cast gives null, and that null is what
            // ShankDictionary.Apply receives.
            if (DA.GetData(InGlobal, ref ringCurveInputGoo)) globalParams = ringCurveInputGoo.Value as Dictionary<string, object>;
            if (DA.GetData(InGems, ref ringCurveInputGoo)) gemsParams = ringCurveInputGoo.Value as Dictionary<string, object>;

            // Only return defined profiles
            var profilesList = new List<Dictionary<string, object>>();

            // Only return defined profiles
            if (DA.GetDataList(3, profilesList)) globalIndices = profilesList;
            // Global values are applied first, then gem values, then profiles. Each Apply call
            // changes only the model section it is given.
            ShankDictionary.Apply(ds.RingBySectionGlobal, globalParams, this);
            ShankDictionary.Apply(ds.Gems, gemsParams, this);
            // When any profiles are wired, they replace the whole SectionProfile array. Each
            // dictionary is applied to a new SectionProfile, so unset fields take that class's
            // defaults rather than the JSON profile at the same position. Three wired dictionaries
            // give an array of three. With none wired, the JSON's profiles stay.
            if (globalIndices.Count > 0) ds.SectionProfile = globalIndices.Select(d => { var p = new ShapesKernel.Models.SectionProfile(); ShankDictionary.Apply(p, d.Where(kv => kv.Key != "label").ToDictionary(kv => kv.Key, kv => kv.Value), this); return p; }).ToArray();


            // The shank is computed in the World XY plane.
            var computation = new RingBySectionObject(ds, Plane.WorldXY);

            Curve? centerRail = null;
            Curve? slopeRail = null;
            Brep[]? breps = null;
            string? computeMessage = null;
            _ = computation.ComputeFast(ShapesKernel.Objects.ComputationMode.Precise, ref centerRail, ref slopeRail, ref breps, ref computeMessage);

            var breplist = new List<Brep>();
            // A null brep result becomes an empty list output, not a null.
            if (breps != null) breplist.AddRange(breps);

            DA.SetDataList(OutBreps, breplist);
            DA.SetData(OutRingCurve, centerRail);
            DA.SetData(OutGemsCurve, slopeRail);

            // Return a point at the height of the finger
            var fingerSizeTop = new Point3d(0, 0, fs.Diameter / 2);
            // The point uses fs, so with a JSON finger size and no Ring Curve it still sits at the
            // default height: 20 / 2 gives (0, 0, 10).
            DA.SetData(OutFingerSizeTop, fingerSizeTop);

            // The advanced ring as built: the key/value dictionary, and its semantic text
            var json = RingBySectionSerializer.ToDictionary(ds);
            // The dictionary is built from the model after all overrides, so it shows the values
            // the geometry was computed from.
            DA.SetData(OutJson, new GH_ParamsDictionary(json));

            var semantic = ArtisanGrasshopper.Semantics.GetSemantics(ds);
            DA.SetData(OutSemantic, semantic);
        }

        protected override Bitmap Icon => Resources.SHANK_ADVANCED;

        /// <summary>
        /// Primary exposure places this component in the first section of the Shanks panel.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.primary;

        public override Guid ComponentGuid => new("57C4F3F2-79C0-4C47-9F69-0BDE7E71F1B1");
    }
}
