/*
 * Turns the cross prong inputs into a single dictionary for the Cross Prongs input of the trellis
 * component. Each of the sixteen inputs maps to one key, and only inputs with a wired source add
 * theirs, so the consumer overwrites only those properties.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ArtisanGrasshopper.Objects;
using ArtisanGrasshopper.Properties;
using Grasshopper.Kernel;

namespace ArtisanGrasshopper.Components.Gemsets.TrilogyTrellis
{
    /// <summary>
    /// Gathers the cross prong section values into one GH_ParamsDictionary. They only carry values:
    /// an input left unwired leaves the same-named key out, so the trellis' own cross prongs
    /// defaults are used unless a wired input changes them.
    /// </summary>
    public class TrilogyTrellisCrossProngsParametersComponent : GH_Component
    {
        public TrilogyTrellisCrossProngsParametersComponent() : base("Trilogy Trellis - Cross Prongs Parameters", "TT Cross Prongs",
            "Define the cross prong parameters for a trilogy trellis (the 4 blend prongs that cross over the center stone to the opposite side gem)",
            "Diamonds", "Gemsets - Trilogy")
        { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // The inputs have no defaults, and their order fixes the indices that AddIfWired uses
            // below.
            pManager.AddNumberParameter("Prongs Diameter", "Diameter", "Prong tube diameter", GH_ParamAccess.item);
            pManager.AddNumberParameter("Gem Inside", "Gem Inside", "Radial dig into the center gem girdle at the stub", GH_ParamAccess.item);
            pManager.AddNumberParameter("Over Girdle", "Over Girdle", "Height of the grip tip above the center gem girdle", GH_ParamAccess.item);
            pManager.AddNumberParameter("Top Vertical", "Top Vertical", "Length of the straight vertical stub below the tip before the blend starts", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bulge Start", "Bulge Start", "Tangent strength leaving the center stub", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bulge End", "Bulge End", "Tangent strength arriving onto the side gem's outer prong axis", GH_ParamAccess.item);
            pManager.AddNumberParameter("Side Gem Inside", "Side Gem Inside", "Radial dig into the side gem girdle at the outer corner", GH_ParamAccess.item);
            pManager.AddNumberParameter("Side Over Girdle", "Side Over Girdle", "Height of the grip tip above the side gem girdle", GH_ParamAccess.item);
            pManager.AddNumberParameter("Tip Length", "Tip Length", "Straight run of the outer prong below the side gem girdle", GH_ParamAccess.item);
            pManager.AddNumberParameter("Middle Inside 1", "Mid Inside 1", "Horizontal offset of the blend's middle control point, crossing family 1", GH_ParamAccess.item);
            pManager.AddNumberParameter("Middle Inside 2", "Mid Inside 2", "Horizontal offset of the blend's middle control point, crossing family 2", GH_ParamAccess.item);
            pManager.AddNumberParameter("Middle Height 1", "Mid Height 1", "Vertical offset of the middle control point, crossing family 1", GH_ParamAccess.item);
            pManager.AddNumberParameter("Middle Height 2", "Mid Height 2", "Vertical offset of the middle control point, crossing family 2", GH_ParamAccess.item);
            pManager.AddNumberParameter("Middle Position 1", "Mid Position 1", "Position of the middle control point along the blend (0-1), crossing family 1", GH_ParamAccess.item);
            pManager.AddNumberParameter("Middle Position 2", "Mid Position 2", "Position of the middle control point along the blend (0-1), crossing family 2", GH_ParamAccess.item);
            pManager.AddNumberParameter("Extension For Manufacturing", "Manuf. Ext.", "Extra prong material added at both grip tips in Manufacturing mode", GH_ParamAccess.item);

            // Every input is optional, so the component solves with nothing wired and outputs an
            // empty dictionary.
            for (var i = 0; i < pManager.ParamCount; i++) pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Cross Prongs Parameters", "Cross Prongs", "Cross prong parameters for a trilogy trellis", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;
            var attributes = new Dictionary<string, object>();
            // A shared buffer captured by AddIfWired; each call overwrites it before storing, and
            // the dictionary receives the double value itself.
            double number = 0;

            void AddIfWired(int index, string key)
            {
                // Both checks are needed. GetData alone also succeeds for a value set on an
                // unwired input itself, which has no source, so that value is left out. A wired
                // input whose data read fails adds nothing.
                if (DA.GetData(index, ref number) && Params.Input[index].SourceCount > 0) attributes[key] = number;
            }

            // The keys must match the names the trellis component looks up for cross prongs,
            // because a misspelt key is ignored there without notice. Each index matches the
            // input's registration position.
            AddIfWired(0, "prongsDiameter");
            AddIfWired(1, "gemInside");
            AddIfWired(2, "overGirdle");
            AddIfWired(3, "topVertical");
            AddIfWired(4, "bulgeStart");
            AddIfWired(5, "bulgeEnd");
            AddIfWired(6, "sideGemInside");
            AddIfWired(7, "sideOverGirdle");
            AddIfWired(8, "tipLength");
            AddIfWired(9, "middleInside1");
            AddIfWired(10, "middleInside2");
            AddIfWired(11, "middleHeight1");
            AddIfWired(12, "middleHeight2");
            AddIfWired(13, "middlePosition1");
            AddIfWired(14, "middlePosition2");
            AddIfWired(15, "extensionForManufacturing");

            // The dictionary is output even when it is empty, and an empty one changes no cross
            // prong value downstream.
            DA.SetData(0, new GH_ParamsDictionary(attributes));
        }

        /// <summary>
        /// Hidden exposure keeps the component off the toolbar, while it stays available through
        /// search.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;
        protected override Bitmap Icon => Resources.GEMSET_TRILOGY_TRELLIS;

        public override Guid ComponentGuid => new Guid("b9e2a5f1-3c74-4d08-9a6b-2e8f7c1d5b39");
    }
}
