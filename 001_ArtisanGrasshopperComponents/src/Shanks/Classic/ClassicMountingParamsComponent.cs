/*
 * Packs the mounting-hole settings of a Classic ring into one parameter dictionary that a later
 * component can read. Each of the eight inputs is optional. A value enters the dictionary under a
 * fixed key only when a wire feeds that input. The keys are mode, diameter, depth, distance,
 * offset, through, flatSeat and seatLength, the same ones
 * ClassicMountingReaderComponent.BuildConnector emits. An unwired input adds no key at all, so the
 * local defaults never reach the output.
 */
using System;
using System.Collections.Generic;
using ArtisanGrasshopper.Objects;
using ArtisanGrasshopper.Properties;
using Grasshopper.Kernel;
using ShapesKernel.Models;

namespace ArtisanGrasshopper.Components.Shanks.Classic
{
    public class ClassicMountingParamsComponent : GH_Component
    {
        /// <summary>
        /// The last two arguments put the component in the Shanks category and the Shanks
        /// subcategory.
        /// </summary>
        public ClassicMountingParamsComponent()
            : base(
                "Classic - Mounting Parameters",
                "Classic - Mounting",
                "Define the gemset mounting holes of a Classic ring: the peg holes (and the flat seat) at the top of the band",
                "Shanks",
                "Shanks"
            )
        { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Mode", "Mode", "Mounting holes: NONE, SINGLE (one peg) or DOUBLE (two pegs)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Diameter", "Diameter", "Peg hole diameter (mm)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Depth", "Depth", "Hole depth from the top surface (mm)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Distance", "Distance", "DOUBLE: centre-to-centre distance between the two holes (mm)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Offset", "Offset", "Shift of the holes along the band from the top centre (mm)", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Through", "Through", "Holes go through the band", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Flat Seat", "Flat Seat", "A flat seat at the top where the gemset base rests", GH_ParamAccess.item);
            pManager.AddNumberParameter("Seat Length", "Seat Length", "Flat seat length along the band (mm)", GH_ParamAccess.item);
            // Indices 0 through 7 cover all eight inputs, so the component can run with nothing
            // connected and output an empty dictionary.
            for (var i = 0; i <= 7; i++) pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Mounting Params", "Mounting", "Gemset mounting holes parameters for a Classic", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // When the license check returns false, the method returns before setting the output.
            if (!ArtisanLicense.Require(this)) return;
            var ghDict = new Dictionary<string, object>();
            string mode = null;
            double diameter = 0.9;
            double depth = 1.0;
            double distance = 2.0;
            double offset = 0.0;
            double seatLength = 3.0;
            bool through = false;
            bool flatSeat = false;

            // The SourceCount test means a value typed into the input itself, with no wire, is
            // ignored even when GetData succeeds. Mode is trimmed and upper-cased, so " double "
            // is stored as "DOUBLE", and a blank or whitespace-only mode adds no key.
            if (DA.GetData(0, ref mode) && Params.Input[0].SourceCount > 0 && !String.IsNullOrWhiteSpace(mode))
                ghDict["mode"] = mode.Trim().ToUpperInvariant();
            if (DA.GetData(1, ref diameter) && Params.Input[1].SourceCount > 0)
                ghDict["diameter"] = diameter;
            if (DA.GetData(2, ref depth) && Params.Input[2].SourceCount > 0)
                ghDict["depth"] = depth;
            if (DA.GetData(3, ref distance) && Params.Input[3].SourceCount > 0)
                ghDict["distance"] = distance;
            if (DA.GetData(4, ref offset) && Params.Input[4].SourceCount > 0)
                ghDict["offset"] = offset;
            if (DA.GetData(5, ref through) && Params.Input[5].SourceCount > 0)
                ghDict["through"] = through;
            if (DA.GetData(6, ref flatSeat) && Params.Input[6].SourceCount > 0)
                ghDict["flatSeat"] = flatSeat;
            if (DA.GetData(7, ref seatLength) && Params.Input[7].SourceCount > 0)
                ghDict["seatLength"] = seatLength;

            // Wrapping the dictionary in GH_ParamsDictionary sends it as one item on the single
            // generic output.
            DA.SetData(0, new GH_ParamsDictionary(ghDict));
        }

        protected override System.Drawing.Bitmap Icon => Resources.CLASSIC_ADVANCED;
        /// <summary>
        /// Grasshopper identifies a component in saved files by this Guid, so changing it breaks
        /// existing definitions.
        /// </summary>
        public override Guid ComponentGuid => new Guid("A1D8F4C6-2E7B-4F93-8C05-6B9E3D1A7F42");
        public override GH_Exposure Exposure => GH_Exposure.obscure;
    }
}
