/*
 * Places tapered baguette gems between two rail curves. One prototype gem comes from the JSON
 * input, or from the defaults when JSON is blank, and the Params dictionary is applied on top of
 * it. Positions along Curve 1 come from the Positions list, clamped to 0 to 1, or are spread
 * evenly from Count. At each position the nearest point on Curve 2 is found, TryBuildFrame builds
 * a frame at the midpoint of the span, and a clone of the prototype is stretched to the span and
 * meshed. Failed placements are counted and skipped. The JSON output describes the unscaled
 * prototype together with the number of gems actually placed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Objects;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using ShapesKernel.Gems;
using ShapesKernel.Models;
using ShapesKernel.Objects;

namespace ArtisanGrasshopper.Components.Gemsets.TaperedBaguettes
{
    /// <summary>
    /// Grasshopper component that places tapered baguette gems along two rail curves: the top
    /// edge runs along Curve 1, Curve 2 holds the bottom edge.
    ///
    /// Each instance is a copy of the prototype placed at the midpoint of the span between its
    /// two rail points. Its length is set to the span, and the table height and culet length
    /// scale by the same ratio.
    /// </summary>
    public class ArtisanTaperedBaguettesOnCurvesComponent : GH_Component
    {
        /// <summary>
        /// Rail-to-rail distances below this, in model units, count as degenerate and the placement
        /// is skipped.
        /// </summary>
        private const double MinSpan = 0.1;

        /// <summary>
        /// Input indices follow the order of registration; the Optional loop relies on InParams
        /// through InJson being contiguous.
        /// </summary>
        private const int InCurve1 = 0;
        private const int InCurve2 = 1;
        private const int InParams = 2;
        private const int InPositions = 3;
        private const int InCount = 4;
        private const int InJson = 5;

        private const int OutGemMeshes = 0;
        private const int OutPlanes = 1;
        private const int OutGemCount = 2;
        private const int OutJson = 3;

        public ArtisanTaperedBaguettesOnCurvesComponent()
          : base(
              "Tapered Baguettes on Curves",
              "TaperedBaguettes",
              "Places tapered baguette gems spanning between two rail curves, top edge on the first curve",
              "Diamonds",
              "Gems on Curves")
        {
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.DIAMONDS_BAGUETTE_BY_2CURVES;

        public override Guid ComponentGuid => new Guid("7D4E9A21-3C5F-4B8E-A6D2-91F0C3B7E845");

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curve 1", "Crv1", "Top rail curve (carries the top-width edge)", GH_ParamAccess.item);
            pManager.AddCurveParameter("Curve 2", "Crv2", "Bottom rail curve the baguettes span to", GH_ParamAccess.item);
            pManager.AddGenericParameter(
                "Params",
                "Params",
                "Parameters (a Tapered Baguettes - Params). They go on top of the JSON input: only the values they carry change.",
                GH_ParamAccess.item);
            pManager.AddNumberParameter(
                "Positions",
                "Pos",
                "Normalized parameters (0-1) along Curve 1 where baguettes are placed. Overrides Count when wired.",
                GH_ParamAccess.list);
            pManager.AddIntegerParameter(
                "Count",
                "Count",
                "Number of evenly spaced baguettes along Curve 1 (used when Positions is not wired)",
                GH_ParamAccess.item,
                5);
            pManager.AddTextParameter(
                "JSON",
                "JSON",
                "JSON representation of a TaperedBaguette used as prototype",
                GH_ParamAccess.item);

            // Params, Positions, Count and JSON become optional, so only the two curves are
            // required.
            for (var i = InParams; i <= InJson; i++)
                pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Gem Meshes", "Meshes", "Tapered baguette gem meshes", GH_ParamAccess.list);
            pManager.AddPlaneParameter("Planes", "Planes", "Placement frame of each baguette (origin at span midpoint, Y along the span, Z towards the crown)", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Gem Count", "Count", "Number of baguettes placed", GH_ParamAccess.item);
            pManager.AddGenericParameter(
                "JSON",
                "JSON",
                "The tapered baguettes values as built (reader-compatible keys). A Panel shows it as JSON.",
                GH_ParamAccess.item);
        }

        public override bool Read(GH_IO.Serialization.GH_IReader reader) => Readers.Primary.ReaderIO.Read(this, reader, base.Read);

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;

            Curve topCurve = null;
            Curve bottomCurve = null;
            // A missing curve raises a warning rather than an error and leaves every output unset.
            if (!DA.GetData(InCurve1, ref topCurve) || topCurve == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No Curve 1 provided.");
                return;
            }

            if (!DA.GetData(InCurve2, ref bottomCurve) || bottomCurve == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No Curve 2 provided.");
                return;
            }

            var positions = new List<double>();
            // positions stays empty when the input is unwired.
            DA.GetDataList(InPositions, positions);
            var count = 5;
            // count keeps 5 if GetData fails, which matches the input's own default.
            DA.GetData(InCount, ref count);

            var paramsGoo = (GH_ObjectWrapper)null;
            DA.GetData(InParams, ref paramsGoo);

            // Anything other than a Dictionary<string, object> becomes null, and ApplyDict then
            // changes nothing.
            var paramsDict = paramsGoo?.Value as Dictionary<string, object>;

            var jsonString = (string)null;
            DA.GetData(InJson, ref jsonString);
            TaperedBaguette prototype = null;
            // Blank or whitespace JSON skips parsing and leaves the default TaperedBaguette in
            // place.
            if (!string.IsNullOrWhiteSpace(jsonString))
            {
                try
                {
                    prototype = Newtonsoft.Json.JsonConvert.DeserializeObject<TaperedBaguette>(jsonString);
                }
                catch (Exception ex)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Failed to parse JSON: {ex.Message}");
                    return;
                }
            }

            // DeserializeObject returns null for the JSON literal null, so that case also falls
            // back to the default.
            if (prototype == null)
                prototype = new TaperedBaguette();

            // Convert calls in ApplyDict throw on values they cannot convert, such as non-numeric
            // text; that is caught and reported as invalid parameters.
            try
            {
                ApplyDict(paramsDict, prototype);
            }
            catch (Exception ex)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Invalid parameters: {ex.Message}");
                return;
            }

            // Length is the divisor of the scaling ratio, so zero or a negative value is rejected
            // before any placement.
            if (prototype.Length <= 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Reference length must be positive.");
                return;
            }

            var t = new List<double>();
            // Wired, non-empty Positions take precedence; each value is clamped, so -0.2 becomes 0
            // and 1.3 becomes 1. Duplicate values are kept as separate gems.
            if (Params.Input[InPositions].SourceCount > 0 && positions.Count > 0)
            {
                foreach (var p in positions)
                    t.Add(Math.Max(0.0, Math.Min(1.0, p)));
            }
            else
            {
                if (count < 1)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Count must be at least 1.");
                    return;
                }

                // Gems sit at cell centres, so none lands on a curve end. For Count 4 this gives
                // 0.125, 0.375, 0.625 and 0.875.
                for (var i = 0; i < count; i++)
                    t.Add((i + 0.5) / count);
            }

            var gemMeshes = new List<Mesh>();
            var planes = new List<Plane>();
            var degenerate = 0;

            foreach (var tn in t)
            {
                // ParameterAt maps the normalized value linearly onto the curve domain; for domain
                // [0, 10], tn 0.25 gives 2.5. Spacing is therefore uniform in parameter, not
                // necessarily in length.
                var topT = topCurve.Domain.ParameterAt(tn);
                var top = topCurve.PointAt(topT);

                // The bottom point is the point on Curve 2 closest to the top point. Failing to
                // find it or a rejected frame counts as one skipped placement.
                if (!bottomCurve.ClosestPoint(top, out var bottomT) || !TryBuildFrame(topCurve, topT, bottomCurve, bottomT, out var plane, out var span))
                {
                    degenerate++;
                    continue;
                }

                // Each gem scales its own copy, which keeps the prototype unscaled for the JSON
                // output.
                var gem = Clone(prototype);

                // Scale the model to the rail span while keeping the drawn features proportional.
                var ratio = span / gem.Length;
                // For example, Length 2.25 and span 4.5 give ratio 2, so TableHeight 1.75 becomes
                // 3.5 and CuletLength 0.7 becomes 1.4. Widths and depths stay unchanged.
                gem.Length = span;
                gem.TableHeight *= ratio;
                gem.CuletLength *= ratio;

                var obj = new TaperedBaguetteObject(gem, plane);
                // A failed or null mesh is counted as skipped, and its plane is not output, so
                // meshes and planes stay index-aligned.
                if (!obj.Compute(out var mesh) || mesh == null)
                {
                    degenerate++;
                    continue;
                }

                gemMeshes.Add(mesh);
                planes.Add(plane);
            }

            // All skips are reported in one warning with their total.
            if (degenerate > 0)
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"{degenerate} placement(s) skipped (curves touching or degenerate frame).");

            DA.SetDataList(OutGemMeshes, gemMeshes);
            DA.SetDataList(OutPlanes, planes);
            DA.SetData(OutGemCount, gemMeshes.Count);

            // The record uses the prototype's reference values, not the per-gem scaled ones. The
            // count is the number of gems actually placed, not the number requested.
            var jsonDict = TaperedBaguettesBackendSerializer.ToDictionary(prototype);
            jsonDict["tapered_baguettes_count"] = gemMeshes.Count;
            DA.SetData(OutJson, new GH_ParamsDictionary(jsonDict));
            // Message is the caption Grasshopper shows under the component.
            Message = $"{gemMeshes.Count} gems";
        }

        /// <summary>
        /// Copies the keys produced by the Tapered Baguettes - Params component onto p; absent keys
        /// leave their field untouched and a null dict changes nothing.
        /// </summary>
        private static void ApplyDict(Dictionary<string, object> dict, TaperedBaguette p)
        {
            if (dict == null)
                return;

            if (dict.ContainsKey("topWidth"))
                p.TopWidth = Convert.ToDouble(dict["topWidth"]);
            if (dict.ContainsKey("bottomWidth"))
                p.BottomWidth = Convert.ToDouble(dict["bottomWidth"]);
            if (dict.ContainsKey("length"))
                p.Length = Convert.ToDouble(dict["length"]);
            if (dict.ContainsKey("depthPercentage"))
                p.DepthPercentage = Convert.ToInt32(dict["depthPercentage"]);
            if (dict.ContainsKey("girdleDepth"))
                p.GirdleDepth = Convert.ToDouble(dict["girdleDepth"]);
            if (dict.ContainsKey("crownDepth"))
                p.CrownDepth = Convert.ToDouble(dict["crownDepth"]);
            if (dict.ContainsKey("pavilionDepth"))
                p.PavilionDepth = Convert.ToDouble(dict["pavilionDepth"]);
            if (dict.ContainsKey("tableWidth"))
                p.TableWidth = Convert.ToDouble(dict["tableWidth"]);
            if (dict.ContainsKey("tableHeight"))
                p.TableHeight = Convert.ToDouble(dict["tableHeight"]);
            if (dict.ContainsKey("pavilionScale"))
                p.PavilionScale = Convert.ToDouble(dict["pavilionScale"]);
            if (dict.ContainsKey("culetLength"))
                p.CuletLength = Convert.ToDouble(dict["culetLength"]);
            // Compound changes only when the text parses case-insensitively as a GemCompound;
            // other text is ignored without a message.
            if (dict.ContainsKey("compound") && Enum.TryParse(Convert.ToString(dict["compound"])?.Trim(), true, out GemCompound compoundResult))
                p.Compound = compoundResult;
        }

        /// <summary>
        /// Copies the gem through a JSON round trip, so the clone carries exactly the state that
        /// Newtonsoft serializes.
        /// </summary>
        private static TaperedBaguette Clone(TaperedBaguette source)
        {
            var clone = Newtonsoft.Json.JsonConvert.DeserializeObject<TaperedBaguette>(Newtonsoft.Json.JsonConvert.SerializeObject(source));
            return clone;
        }

        /// <summary>
        /// Builds a placement frame at the middle of the span between two rail points: the
        /// plane's Y axis runs along the span towards the top rail, its X axis follows the rails'
        /// tangents (direction-matched) and its normal stays on the world-up side. Returns false
        /// for degenerate spans.
        /// </summary>
        private static bool TryBuildFrame(Curve topCurve, double tTop, Curve bottomCurve, double tBottom, out Plane plane, out double span)
        {
            plane = Plane.Unset;
            var p1 = topCurve.PointAt(tTop);
            var p2 = bottomCurve.PointAt(tBottom);
            // The span is the straight distance between the two rail points, and it becomes the
            // gem's length.
            span = p1.DistanceTo(p2);
            if (span < MinSpan)
                return false;

            // This vector runs from the bottom rail to the top rail and becomes the plane's Y
            // axis.
            var z = p1 - p2;
            z.Unitize();

            var t1 = topCurve.TangentAt(tTop);
            var t2 = bottomCurve.TangentAt(tBottom);
            // A negative dot product means the rails run in opposite directions; flipping t2 stops
            // the sum from cancelling out.
            if (t1 * t2 < 0)
                t2.Reverse();
            // The averaged tangent sets the X direction; when it has zero length, t1 alone is
            // used.
            var xHint = t1 + t2;
            if (!xHint.Unitize())
                xHint = t1;

            // y is perpendicular to both the span and the tangent hint, and comes out as the
            // plane's normal. It cannot be unitized when the hint is parallel to the span.
            var y = Vector3d.CrossProduct(xHint, z);
            if (!y.Unitize())
                return false;
            // Flipping keeps the normal's world Z component non-negative, so the crown faces up.
            if (y * Vector3d.ZAxis < 0)
                y.Reverse();
            // Recomputing x from z and y makes the three axes mutually perpendicular even when the
            // tangents are not perpendicular to the span.
            var x = Vector3d.CrossProduct(z, y);

            var origin = (p1 + p2) / 2.0;
            // Plane(origin, xDirection, yDirection) puts the span on Y, and its normal, X cross Y,
            // equals y.
            plane = new Plane(origin, x, z);
            return plane.IsValid;
        }
    }
}
