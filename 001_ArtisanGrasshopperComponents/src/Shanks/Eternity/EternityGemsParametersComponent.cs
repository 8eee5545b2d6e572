/*
 * Collects the gem settings of an eternity ring from seven optional inputs into one keyed
 * dictionary, wrapped as GH_ParamsDictionary on the single output. SolveInstance reads each input
 * by index and adds a camelCase key only for inputs that are wired, so an unconnected input leaves
 * its key absent rather than writing a default zero or null. The keys are the same ones built by
 * the gems reader's connector, so either component can feed the same consumer.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using ArtisanGrasshopper.Components.Readers.Primary;
using Rhino.Geometry;
using ArtisanGrasshopper.Objects; // contains GH_ParamsDictionary

namespace ArtisanGrasshopper.Components.Shanks.Eternity
{
    public class EternityGemsParametersComponent : GH_Component
    {
        public EternityGemsParametersComponent()
            : base("Eternity - Gems Parameters", "Eternity - Gems Parameters",
                 "Define gem-related parameters for an Eternity ring",
                 "Shanks", "Shanks") { }

        // ───────── inputs ─────────
        protected override void RegisterInputParams(GH_InputParamManager p)
        {
            p.AddNumberParameter("Carat", "Carat", "Gem carat weight", GH_ParamAccess.item);
            p.AddTextParameter("Shape", "Shape", "Gem shape (ROUND / PRINCESS / OVAL ...)", GH_ParamAccess.item);
            p.AddTextParameter("Compound", "Compound", "Gem compound (Diamond / Sapphire ...)", GH_ParamAccess.item);
            p.AddTextParameter("Distribution", "Distribution", "Gem distribution FULL, HALF, THREEQUARTERS, FIVESTONES, SEVENSTONES, NINESTONES", GH_ParamAccess.item);
            p.AddNumberParameter("Move In Z", "Move In Z", "Vertical adjustment", GH_ParamAccess.item);
            p.AddNumberParameter("Min Distance", "Min Distance", "Minimum spacing between gems", GH_ParamAccess.item);
            p.AddTextParameter("Orientation", "Orientation", "Gem orientation (NATURAL / ROTATED)", GH_ParamAccess.item);

            // Marking every input optional lets the component solve with any subset wired;
            // otherwise Grasshopper would warn about the missing inputs and skip the solve.
            for (int i = 0; i < p.ParamCount; i++)
                p.Param(i).Optional = true;
        }

        // ───────── outputs ─────────
        protected override void RegisterOutputParams(GH_OutputParamManager p)
        {
            p.AddGenericParameter("Eternity Gems Params", "Eternity Gems Params", "Gem parameters for Eternity ring", GH_ParamAccess.item);
        }

        // ───────── core logic ─────────
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // When the license check fails the method returns before setting the output, so
            // downstream components receive no dictionary.
            if (!ArtisanLicense.Require(this)) return;
            var dict = new Dictionary<string, object>();
            
            double carat = 0, moveInZ = 0, minDistance = 0;
            string shape = null, compound = null, distribution = null, orientation = null;

            // Both conditions are needed: GetData must succeed and the input must have a wired
            // source, so a value stored on the parameter itself without a wire is ignored.
            // Example: with only Carat wired to 1.2, the output is {carat: 1.2}.
            if (DA.GetData(0, ref carat) && Params.Input[0].SourceCount > 0)
                dict["carat"] = carat;

            if (DA.GetData(1, ref shape) && Params.Input[1].SourceCount > 0)
                dict["shape"] = shape;

            if (DA.GetData(2, ref compound) && Params.Input[2].SourceCount > 0)
                dict["compound"] = compound;

            if (DA.GetData(3, ref distribution) && Params.Input[3].SourceCount > 0)
                dict["distribution"] = distribution;

            if (DA.GetData(4, ref moveInZ) && Params.Input[4].SourceCount > 0)
                dict["moveInZ"] = moveInZ;

            if (DA.GetData(5, ref minDistance) && Params.Input[5].SourceCount > 0)
                dict["minDistance"] = minDistance;

            if (DA.GetData(6, ref orientation) && Params.Input[6].SourceCount > 0)
                dict["orientation"] = orientation;

            // An empty dictionary is still emitted when nothing is wired.
            DA.SetData(0, new GH_ParamsDictionary(dict));
        }

        // ───────── IO ─────────
        public override bool Read(GH_IO.Serialization.GH_IReader reader) =>
            ReaderIO.Read(this, reader, base.Read);

        protected override System.Drawing.Bitmap Icon => Properties.Resources.SHANK_ETERNITY;
        /// <summary>
        /// The GUID identifies this component in saved definitions, so changing it stops existing
        /// files from finding it.
        /// </summary>
        public override Guid ComponentGuid => new Guid("C050C638-7D48-4C96-AC59-A9C99C08EF31");
        public override GH_Exposure Exposure => GH_Exposure.obscure;
    }
}
