/*
 * Flows text along a curve. It fills a TextOnCurve settings object from the inputs and hands that
 * object, together with a copy of the curve, to a TextOnCurveObject. The object's Compute call
 * then fills the outline-curve and solid arrays. Every input's default comes from a fresh
 * TextOnCurve, and each setting is overwritten only when its input yields a usable value. Text,
 * style and alignment are normalised before use, and an empty text or a failed Compute ends the
 * solve with a warning and no output.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using ShapesKernel.Models;
using ShapesKernel.Objects;

namespace ArtisanGrasshopper.Components.Artistic
{
    public class TextOnCurveComponent : GH_Component
    {
        public TextOnCurveComponent()
            : base("Text On Curve", "Text On Curve",
                   "Flows a text along a curve: outline curves, and solids when a thickness is given",
                   "Artistic", "Artistic") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // A fresh settings object supplies every default below, so the inputs start out
            // matching the settings class.
            var defaults = new TextOnCurve();
            pManager.AddCurveParameter("Curve", "Curve", "Curve the text flows along", GH_ParamAccess.item);
            pManager.AddTextParameter("Text", "Text", "Text", GH_ParamAccess.item, defaults.Text);
            pManager.AddTextParameter("Font", "Font", "Font family name", GH_ParamAccess.item, defaults.Font);
            pManager.AddTextParameter("Font Style", "Style", "Regular, Bold or Italic", GH_ParamAccess.item, defaults.FontStyle);
            pManager.AddNumberParameter("Height", "H", "Letter height", GH_ParamAccess.item, defaults.Height);
            pManager.AddNumberParameter("Spacing", "Spacing", "Letter spacing", GH_ParamAccess.item, defaults.Spacing);
            pManager.AddNumberParameter("Thickness", "T", "Solid thickness (0 = curves only)", GH_ParamAccess.item, defaults.Thickness);
            pManager.AddNumberParameter("Move Z", "MoveZ", "Offset along the curve normal", GH_ParamAccess.item, defaults.MoveZ);
            pManager.AddNumberParameter("Rotation", "Rot", "Rotation (degrees)", GH_ParamAccess.item, defaults.Rotation);
            pManager.AddTextParameter("Horizontal Align", "HAlign", "LEFT, CENTER, RIGHT or JUSTIFY", GH_ParamAccess.item, defaults.HorizontalAlign);
            pManager.AddTextParameter("Vertical Align", "VAlign", "TOP, CENTER or BOTTOM", GH_ParamAccess.item, defaults.VerticalAlign);
            pManager.AddBooleanParameter("Flip Horizontal", "FlipH", "Mirror the text horizontally", GH_ParamAccess.item, defaults.TextFlipHorizontal);
            pManager.AddBooleanParameter("Flip Vertical", "FlipV", "Mirror the text vertically", GH_ParamAccess.item, defaults.TextFlipVertical);
            pManager.AddPlaneParameter("Orientation", "Plane", "Orientation plane of the text before flowing", GH_ParamAccess.item, defaults.OrientationPlane);
            // Domain has no default and is the only optional input; when it is left unset, the
            // settings keep their own T0 and T1.
            pManager.AddIntervalParameter("Domain", "Domain", "Optional sub-domain of the curve (t0 to t1) the text is flowed along", GH_ParamAccess.item);
            pManager[pManager.ParamCount - 1].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Curves", "Curves", "Text outline curves", GH_ParamAccess.list);
            pManager.AddBrepParameter("Solids", "Solids", "Text solids (when Thickness > 0)", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;
            Curve curve = null;
            // A missing, null or invalid curve stops the solve with a warning before any settings
            // are read.
            if (!DA.GetData(0, ref curve) || curve == null || !curve.IsValid)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "A valid curve is required.");
                return;
            }

            var p = new TextOnCurve();
            string s = null;
            double d = 0;
            bool b = false;
            Plane plane = Plane.WorldXY;
            Interval domain = Interval.Unset;

            // A null text becomes an empty string, and the emptiness check waits until all inputs
            // have been read.
            if (DA.GetData(1, ref s)) p.Text = s ?? string.Empty;
            // Font, style and the alignments keep their defaults when their input is blank, so an
            // empty string never replaces them.
            if (DA.GetData(2, ref s) && !string.IsNullOrWhiteSpace(s)) p.Font = s.Trim();
            // Style is capitalised, so "BOLD" becomes "Bold" and " italic " becomes "Italic".
            if (DA.GetData(3, ref s) && !string.IsNullOrWhiteSpace(s)) p.FontStyle = Capitalize(s);
            if (DA.GetData(4, ref d)) p.Height = d;
            if (DA.GetData(5, ref d)) p.Spacing = d;
            if (DA.GetData(6, ref d)) p.Thickness = d;
            if (DA.GetData(7, ref d)) p.MoveZ = d;
            if (DA.GetData(8, ref d)) p.Rotation = d;
            // Alignments are trimmed and upper-cased, so " center" becomes "CENTER" and matches
            // the listed values.
            if (DA.GetData(9, ref s) && !string.IsNullOrWhiteSpace(s)) p.HorizontalAlign = s.Trim().ToUpperInvariant();
            if (DA.GetData(10, ref s) && !string.IsNullOrWhiteSpace(s)) p.VerticalAlign = s.Trim().ToUpperInvariant();
            if (DA.GetData(11, ref b)) p.TextFlipHorizontal = b;
            if (DA.GetData(12, ref b)) p.TextFlipVertical = b;
            // An invalid plane is ignored and the default orientation is kept.
            if (DA.GetData(13, ref plane) && plane.IsValid) p.OrientationPlane = plane;
            // Using Min and Max puts the ends in order, so a reversed domain from 5 to 2 gives T0
            // = 2 and T1 = 5.
            if (DA.GetData(14, ref domain) && domain.IsValid)
            {
                p.T0 = domain.Min;
                p.T1 = domain.Max;
            }

            if (string.IsNullOrEmpty(p.Text))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Text is empty.");
                return;
            }

            Curve[] crvs = null;
            Brep[] brps = null;
            try
            {
                // The object gets a duplicate of the input curve, not the input itself. A false
                // result from Compute is reported as a warning that points at the font name.
                var o = new TextOnCurveObject(curve.DuplicateCurve(), p);
                if (!o.Compute(ref crvs, ref brps))
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                        "Could not build the text (check the font name).");
                    return;
                }
            }
            catch (Exception ex)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, ex.Message);
                return;
            }

            // Both lists come from Compute's ref arguments; the Solids output is described as
            // filled only when Thickness is greater than 0.
            DA.SetDataList(0, crvs);
            DA.SetDataList(1, brps);
        }

        /// <summary>
        /// Trims the value, then upper-cases the first character and lower-cases the rest using
        /// invariant culture. All-space input becomes empty, though SolveInstance only passes
        /// non-blank text.
        /// </summary>
        private static string Capitalize(string value)
        {
            string v = value.Trim();
            return v.Length == 0
                ? v
                : char.ToUpperInvariant(v[0]) + v.Substring(1).ToLowerInvariant();
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;
        protected override System.Drawing.Bitmap Icon => Properties.Resources.ARTISTIC_TEXT_ON_CURVE;
        /// <summary>
        /// Grasshopper uses this fixed GUID to recognise the component in saved files.
        /// </summary>
        public override Guid ComponentGuid => new Guid("6B9D2E4F-1C7A-4F83-A5E6-2D8B0C4F7A19");
    }
}
