/*
 * Collects the optional gem inputs into a dictionary for the Class Ring component's Gem input,
 * adding a key only for each input that is wired and holds a value. Text is trimmed and
 * upper-cased, so " oval " becomes "OVAL", while numbers pass through unchanged. The keys
 * gemShape, stoneType, cabochonHeight and moveZ match the names the ring component looks up, and
 * any key left out lets the ring keep its JSON or default gem value.
 */
namespace ArtisanGrasshopper.Components.Shanks.ClassRing
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using Grasshopper.Kernel;

    using ArtisanGrasshopper.Objects;
    using ArtisanGrasshopper.Components.Readers.Primary;


    public class ClassRingGemParametersComponent : GH_Component
    {
        public ClassRingGemParametersComponent()
            : base("Class Ring - Gem Params", "Class Ring - Gem Params", "Gem parameters for Class Ring", "Shanks", "Shanks")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Gem Shape", "Gem Shape", "Gem shape: OVAL, ROUND or CUSHION", GH_ParamAccess.item);
            pManager[0].Optional = true;

            pManager.AddTextParameter("Stone Type", "Stone Type", "Stone type: GEMSTONE (faceted) or CABOCHON", GH_ParamAccess.item);
            pManager[1].Optional = true;

            pManager.AddNumberParameter("Cabochon Height", "Cabochon Height", "Dome height of the cabochon stone. Values at or below zero fall back to half the smaller side of the seat.", GH_ParamAccess.item);
            pManager[2].Optional = true;

            pManager.AddNumberParameter("Move Z", "Move Z", "Vertical stone offset from the seat plane: negative sinks the stone into the head", GH_ParamAccess.item);
            pManager[3].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Gem Params", "Gem Params", "Dictionary of gem parameters", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;

            Dictionary<string, object> gemDict = new Dictionary<string, object>();
            string gemShape = null;
            string stoneType = null;
            double doubleVal = 0;

            // SourceCount > 0 ignores values not supplied by a wire, and whitespace-only text is
            // dropped just like an unwired input.
            if (DA.GetData(0, ref gemShape) && this.Params.Input[0].SourceCount > 0 && !string.IsNullOrWhiteSpace(gemShape))
                gemDict["gemShape"] = gemShape.Trim().ToUpperInvariant();

            gemShape = null;
            if (DA.GetData(1, ref stoneType) && this.Params.Input[1].SourceCount > 0 && !string.IsNullOrWhiteSpace(stoneType))
                gemDict["stoneType"] = stoneType.Trim().ToUpperInvariant();

            // Cabochon Height is written as given, zero and negative values included; this
            // dictionary applies no fallback.
            if (DA.GetData(2, ref doubleVal) && this.Params.Input[2].SourceCount > 0) gemDict["cabochonHeight"] = doubleVal;

            // doubleVal is reset so the Move Z read starts from zero rather than the previous
            // value.
            doubleVal = 0;
            if (DA.GetData(3, ref doubleVal) && this.Params.Input[3].SourceCount > 0) gemDict["moveZ"] = doubleVal;

            // When nothing is wired the dictionary is empty, and applying it changes no gem value.
            DA.SetData(0, new GH_ParamsDictionary(gemDict));
        }
        /// <summary>
        /// Reading a saved component is handed to ReaderIO, with base.Read as the default reader.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader) => ReaderIO.Read(this, reader, base.Read);

        public override GH_Exposure Exposure => GH_Exposure.obscure;

        protected override Bitmap Icon => Properties.Resources.SHANK_CLASSRING;

        /// <summary>
        /// This GUID identifies the component in saved definitions, so it must not change.
        /// </summary>
        public override Guid ComponentGuid => new Guid("6F1D8B3C-4E97-42A5-8C2B-D75E09A4F163");
    }
}
