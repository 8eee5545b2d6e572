/*
 * Packs the trilogy trellis under-girdle rail settings into one GH_ParamsDictionary, following the
 * same pattern as the shank prong component. It has eight optional inputs: three booleans and five
 * numbers. After a license check, each input is copied under a camelCase key only when it is wired
 * and read successfully. Unwired inputs leave their key absent, so the output names only what was
 * actually supplied.
 */
using System;
using System.Collections.Generic;
using ArtisanGrasshopper.Objects;
using Grasshopper.Kernel;

namespace ArtisanGrasshopper.Components.Gemsets.TrilogyTrellis
{
    public class TrilogyTrellisUpperRailParametersComponent : GH_Component
    {
        public TrilogyTrellisUpperRailParametersComponent() : base(
            "Trilogy Trellis - Upper Rail Parameters",
            "TT Upper Rail",
            "Define the under-girdle rail parameters for a trilogy trellis. Wire to Upper Rail (center + sides) or to Side Rail (sides only).",
            "Diamonds",
            "Gemsets - Trilogy")
        { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddBooleanParameter("Enable Center", "Enable Center", "Build the center gem's rail", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Enable Sides", "Enable Sides", "Build the side gems' rails", GH_ParamAccess.item);
            pManager.AddNumberParameter("Width", "Width", "Rail section width", GH_ParamAccess.item);
            pManager.AddNumberParameter("Height", "Height", "Rail section height", GH_ParamAccess.item);
            pManager.AddNumberParameter("Height Under Girdle", "H. Under Girdle", "Drop of the rail below the gem girdle", GH_ParamAccess.item);
            pManager.AddNumberParameter("Rotation", "Rotation", "Twists the cross-section around the rail tangent (degrees)", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Chamfer", "Chamfer", "Boolean-subtract each gem's crown cutter from its own rail", GH_ParamAccess.item);
            pManager.AddNumberParameter("Chamfer Offset", "Chamfer Offset", "Chamfer cutter offset", GH_ParamAccess.item);

            // All eight inputs are optional, so the component still solves when only one flag or
            // size is wired.
            for (int i = 0; i < pManager.ParamCount; i++)
                pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Upper Rail Parameters", "Upper Rail", "Under-girdle rail parameters for a trilogy trellis", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // A failed license check returns before SetData, leaving the output without a
            // dictionary.
            if (!ArtisanLicense.Require(this)) return;

            var attributes = new Dictionary<string, object>();

            // checker starts as true, but that initial value never reaches the dictionary.
            // enableCenter and enableSides are written only after GetData succeeds on a wired
            // input, and the two flags share this one buffer.
            bool checker = true;

            if (DA.GetData(0, ref checker) && Params.Input[0].SourceCount > 0)
                attributes["enableCenter"] = checker;
            if (DA.GetData(1, ref checker) && Params.Input[1].SourceCount > 0)
                attributes["enableSides"] = checker;

            // Width, height, drop and rotation share one numeric buffer. Rotation is passed
            // through in degrees as entered, with no wrapping or range check.
            double number = 0;

            if (DA.GetData(2, ref number) && Params.Input[2].SourceCount > 0)
                attributes["width"] = number;
            if (DA.GetData(3, ref number) && Params.Input[3].SourceCount > 0)
                attributes["height"] = number;
            if (DA.GetData(4, ref number) && Params.Input[4].SourceCount > 0)
                attributes["heightUnderGirdle"] = number;
            if (DA.GetData(5, ref number) && Params.Input[5].SourceCount > 0)
                attributes["rotation"] = number;

            // The false starting value is never stored, for the same reason as checker.
            bool chamfer = false;

            // The chamfer flag and its offset are stored independently. chamferOffset can
            // therefore be emitted while chamfer is absent or false.
            if (DA.GetData(6, ref chamfer) && Params.Input[6].SourceCount > 0)
                attributes["chamfer"] = chamfer;
            // number still holds the rotation read from index 5. The GetData guard means it is
            // stored only if this input supplies its own value.
            if (DA.GetData(7, ref number) && Params.Input[7].SourceCount > 0)
                attributes["chamferOffset"] = number;

            // Exactly one dictionary is emitted per solve. It may be empty when nothing is wired.
            DA.SetData(0, new GH_ParamsDictionary(attributes));
        }

        public override GH_Exposure Exposure => GH_Exposure.obscure;
        protected override System.Drawing.Bitmap Icon => Properties.Resources.GEMSET_TRILOGY_TRELLIS;
        /// <summary>
        /// This GUID differs from the shank prong component's. Each must stay fixed so saved
        /// definitions reload the right component.
        /// </summary>
        public override Guid ComponentGuid => new Guid("c7f0b3e6-5a29-4c81-b4d8-3f6a9e2c8d17");
    }
}
