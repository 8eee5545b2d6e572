/*
 * Collects the optional fit settings for the contour band into one keyed dictionary and emits it
 * as a single generic output. SolveInstance checks the license first, then reads each input by
 * index. It writes an entry only when the input both yields a value and has at least one wired
 * source, so an unwired input leaves its key absent. Fit mode text is trimmed and upper-cased, and
 * every other value passes through unchanged, with no range or parity checks.
 */
using System;
using System.Collections.Generic;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Objects;
using Grasshopper.Kernel;

namespace ArtisanGrasshopper.Components.Shanks.ContourBand
{
    public class ContourBandFitParamsComponent : GH_Component
    {
        public ContourBandFitParamsComponent()
            : base("Contour Band - Fit Params", "Contour Band - Fit Params",
                "Fit parameters for Contour Band: how the band seats against the mother ring",
                "Shanks", "Shanks") { }

        /// <summary>
        /// Each Optional assignment indexes the parameter added just before it, so the order of the
        /// Add calls matters. Inserting or reordering an input shifts these indices and also the
        /// index-to-key mapping in SolveInstance.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Clearance", "Clearance",
                "Radial offset used to probe outside the rail and seat the band against the ring",
                GH_ParamAccess.item);
            pManager[0].Optional = true;

            pManager.AddNumberParameter("Distance", "Distance",
                "Axial gap between the band and the original ring (negative = press into it)",
                GH_ParamAccess.item);
            pManager[1].Optional = true;

            pManager.AddNumberParameter("Top Distance", "Top Distance",
                "Extra axial gap at the ring top (mm), fading to zero at 90 degrees",
                GH_ParamAccess.item);
            pManager[2].Optional = true;

            // Precision is stored as given under "numberOfPoints"; nothing in this component makes
            // it even or raises it to 2.
            pManager.AddIntegerParameter("Precision", "Precision",
                "Number of profile sections around the ring (always even; minimum 2)",
                GH_ParamAccess.item);
            pManager[3].Optional = true;

            pManager.AddBooleanParameter("Flip Side", "Flip Side",
                "Places the band on the other side of the original ring",
                GH_ParamAccess.item);
            pManager[4].Optional = true;

            pManager.AddBooleanParameter("Both Sides", "Both Sides",
                "Build the band on both sides of the mother ring (mirrored pair)",
                GH_ParamAccess.item);
            pManager[5].Optional = true;

            pManager.AddTextParameter("Fit", "Fit",
                "FLUSH (straight band tucked under the head: only the band's own radial range pushes it), STRAIGHT (straight band clear of the whole silhouette, head included) or SHADOW (follows the silhouette section by section, default)",
                GH_ParamAccess.item);
            pManager[6].Optional = true;

            pManager.AddNumberParameter("Shoulder", "Shoulder",
                "SHADOW only: shoulder rounding in degrees of ring arc; 0 = crisp (the band's half width still sets a physical minimum). Default 5",
                GH_ParamAccess.item);
            pManager[7].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Fit Params", "Fit Params", "Dictionary of fit parameters", GH_ParamAccess.item);
        }

        /// <summary>
        /// Emits an empty dictionary, wrapped the same way, when no input is wired.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // When ArtisanLicense.Require returns false, the method returns before SetData, so the
            // output gets nothing for this solve.
            if (!ArtisanLicense.Require(this)) return;

            var dict = new Dictionary<string, object>();

            double num = 0;
            int integer = 0;
            bool flag = false;

            // SourceCount counts wired sources only, so a value typed into the input itself as
            // persistent data makes GetData succeed but is still ignored here.
            if (DA.GetData(0, ref num) && this.Params.Input[0].SourceCount > 0)
                dict["clearance"] = num;

            num = 0;
            if (DA.GetData(1, ref num) && this.Params.Input[1].SourceCount > 0)
                dict["distance"] = num;

            num = 0;
            if (DA.GetData(2, ref num) && this.Params.Input[2].SourceCount > 0)
                dict["topDistance"] = num;

            if (DA.GetData(3, ref integer) && this.Params.Input[3].SourceCount > 0)
                dict["numberOfPoints"] = integer;

            if (DA.GetData(4, ref flag) && this.Params.Input[4].SourceCount > 0)
                dict["flipSide"] = flag;

            flag = false;
            if (DA.GetData(5, ref flag) && this.Params.Input[5].SourceCount > 0)
                dict["bothSides"] = flag;

            // For example, " shadow " becomes "SHADOW". Null, empty or whitespace-only text adds
            // no "fitMode" key, unlike Distribution in the gems component, which stores blank text
            // as an empty string.
            string text = null;
            if (DA.GetData(6, ref text) && this.Params.Input[6].SourceCount > 0 &&
                !string.IsNullOrWhiteSpace(text))
                dict["fitMode"] = text.Trim().ToUpperInvariant();

            // Shoulder is stored under "shoulderSmoothing"; the key, not the input label, names
            // the entry, so renaming the key changes what the output carries.
            num = 0;
            if (DA.GetData(7, ref num) && this.Params.Input[7].SourceCount > 0)
                dict["shoulderSmoothing"] = num;

            DA.SetData(0, new GH_ParamsDictionary(dict));
        }

        public override GH_Exposure Exposure => GH_Exposure.obscure;
        protected override System.Drawing.Bitmap Icon => Properties.Resources.RING_MATCHING;
        public override bool Read(GH_IO.Serialization.GH_IReader reader) => ReaderIO.Read(this, reader, base.Read);
        /// <summary>
        /// The GUID identifies this component in saved definitions, so changing it stops existing
        /// files from matching this component.
        /// </summary>
        public override Guid ComponentGuid => new Guid("9A5E0C7B-3D84-4F16-A2C9-6B1F8E45D072");
    }
}
