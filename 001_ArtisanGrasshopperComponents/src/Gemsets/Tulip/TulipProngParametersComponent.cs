/*
 * Collects prong settings for a tulip setting from nineteen optional inputs into one dictionary on
 * a single output. SolveInstance reads each input in slot order. It writes a camelCase key only
 * when that input delivered a value and has at least one wire, so an unwired input adds no key at
 * all rather than a zero. The dictionary is wrapped in GH_ParamsDictionary before it is output.
 */
using ArtisanGrasshopper.Objects;
using Grasshopper.Kernel;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace ArtisanGrasshopper.Components.Gemsets.Tulip
{
    /// <summary>
    /// TulipProngParametersComponent - Grasshopper component for setting the parameters of the prongs of a tulip.
    /// </summary>
    public class TulipProngParametersComponent : GH_Component
    {
        public TulipProngParametersComponent() : base("Tulip - Prong Parameters", "Tulip Prongs", "Define the prong (petal) parameters for a tulip", "Diamonds", "Gemsets") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Registration order fixes the indices used in SolveInstance: Number is slot 0, and
            // Pipe Diameter Top, added last, is slot 18.
            pManager.AddIntegerParameter("Number", "Number", "Number of petal pairs (snaps to 4 or 6)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Pipe Diameter", "Pipe Diameter", "SubD pipe section diameter at the base (bottom), mm", GH_ParamAccess.item);
            pManager.AddNumberParameter("Depth Bulge", "Depth Bulge", "Bulge width: multiplier on the reference tangential bow", GH_ParamAccess.item);
            pManager.AddNumberParameter("Height", "Height", "Vertical scale factor of the whole setting", GH_ParamAccess.item);

            // --- Seat of the stone ---------------------------------------------
            pManager.AddNumberParameter("Gem Inside", "Gem Inside", "Radial offset from the stone curve", GH_ParamAccess.item);

            // --- Stone curve & initial spline ----------------------------------
            pManager.AddNumberParameter("Bulge Inside", "Bulge Inside", "Smooth radial bulge (+in / -out)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bulge Position", "Bulge Position", "Height fraction where the bulge belly is centred (0..1)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bulge Spread", "Bulge Spread", "How far the bulge reaches up/down from its centre", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bulge Close Bottom", "Bulge Close Bottom", "Height fraction over which the bulge closes at the bottom", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bulge Close Top", "Bulge Close Top", "Height fraction over which the bulge closes at the top", GH_ParamAccess.item);
            pManager.AddNumberParameter("Move In Z", "Move In Z", "Vertical offset of the whole setting", GH_ParamAccess.item);

            // --- Tip mode & claw -----------------------------------------------
            pManager.AddTextParameter("Mode", "Mode", "Prong tip mode: ROUND or CLAW", GH_ParamAccess.item);
            pManager.AddNumberParameter("Tip Cap", "Tip Cap", "Claw: extension length of the claw tip", GH_ParamAccess.item);
            pManager.AddNumberParameter("Cap Distance To Center", "Cap Distance To Center", "Claw: move the claw tip toward the stone centre", GH_ParamAccess.item);
            pManager.AddNumberParameter("Cap Height", "Cap Height", "Claw: move the claw tip up / down", GH_ParamAccess.item);
            pManager.AddNumberParameter("Tip Smoothness", "Tip Smoothness", "Claw: blend smoothness", GH_ParamAccess.item);
            pManager.AddNumberParameter("Tip Width", "Tip Width", "Claw: width remaining at the very tip", GH_ParamAccess.item);
            pManager.AddNumberParameter("Extension For Manufacturing", "Extension For Manufacturing", "Extension for manufacturing", GH_ParamAccess.item);
            // This input is registered after the claw inputs, so it takes slot 18 even though it
            // belongs with Pipe Diameter at slot 1.
            pManager.AddNumberParameter("Pipe Diameter Top", "Pipe Diameter Top", "SubD pipe section diameter at the tip (top), mm; 0 = same as Pipe Diameter", GH_ParamAccess.item);

            // Set all inputs as optional
            for (int i = 0; i <= 18; i++)
            {
                // All nineteen inputs, slots 0 to 18, are optional, so the component runs with
                // none wired and then outputs an empty dictionary.
                pManager[i].Optional = true;
            }
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Prong Parameters", "Prongs", "Prong parameters for a tulip", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;

            // The dictionary is rebuilt on every solve and holds keys only for the inputs that
            // pass both checks below.
            var dict = new Dictionary<string, object>();

            // These zero starting values never reach the output, because a key is written only
            // after GetData succeeds.
            int number = 0;
            double pipeDiameter = 0, depthBulge = 0, height = 0;
            double gemInside = 0;
            double bulgeInside = 0, bulgePosition = 0, bulgeSpread = 0,
                   bulgeCloseBottom = 0, bulgeCloseTop = 0, moveInZ = 0;
            string mode = null;
            double tipCap = 0, capDistanceToCenter = 0, capHeight = 0, tipSmoothness = 0, tipWidth = 0;
            double extensionForManufacturing = 0;

            // Both checks are needed: GetData must succeed, and SourceCount > 0 demands a wire, so
            // a value set only in the input's own persistent data adds no key. Example: Number
            // wired to 6 gives number = 6, and Number unwired gives no number key.
            if (DA.GetData(0, ref number) && Params.Input[0].SourceCount > 0) dict["number"] = number;
            if (DA.GetData(1, ref pipeDiameter) && Params.Input[1].SourceCount > 0) dict["pipeDiameter"] = pipeDiameter;
            if (DA.GetData(2, ref depthBulge) && Params.Input[2].SourceCount > 0) dict["depthBulge"] = depthBulge;
            if (DA.GetData(3, ref height) && Params.Input[3].SourceCount > 0) dict["height"] = height;
            if (DA.GetData(4, ref gemInside) && Params.Input[4].SourceCount > 0) dict["gemInside"] = gemInside;
            if (DA.GetData(5, ref bulgeInside) && Params.Input[5].SourceCount > 0) dict["bulgeInside"] = bulgeInside;
            if (DA.GetData(6, ref bulgePosition) && Params.Input[6].SourceCount > 0) dict["bulgePosition"] = bulgePosition;
            if (DA.GetData(7, ref bulgeSpread) && Params.Input[7].SourceCount > 0) dict["bulgeSpread"] = bulgeSpread;
            if (DA.GetData(8, ref bulgeCloseBottom) && Params.Input[8].SourceCount > 0) dict["bulgeCloseBottom"] = bulgeCloseBottom;
            if (DA.GetData(9, ref bulgeCloseTop) && Params.Input[9].SourceCount > 0) dict["bulgeCloseTop"] = bulgeCloseTop;
            if (DA.GetData(10, ref moveInZ) && Params.Input[10].SourceCount > 0) dict["moveInZ"] = moveInZ;
            // mode is copied exactly as given, including its case.
            if (DA.GetData(11, ref mode) && Params.Input[11].SourceCount > 0) dict["mode"] = mode;
            if (DA.GetData(12, ref tipCap) && Params.Input[12].SourceCount > 0) dict["tipCap"] = tipCap;
            if (DA.GetData(13, ref capDistanceToCenter) && Params.Input[13].SourceCount > 0) dict["capDistanceToCenter"] = capDistanceToCenter;
            if (DA.GetData(14, ref capHeight) && Params.Input[14].SourceCount > 0) dict["capHeight"] = capHeight;
            if (DA.GetData(15, ref tipSmoothness) && Params.Input[15].SourceCount > 0) dict["tipSmoothness"] = tipSmoothness;
            if (DA.GetData(16, ref tipWidth) && Params.Input[16].SourceCount > 0) dict["tipWidth"] = tipWidth;
            if (DA.GetData(17, ref extensionForManufacturing) && Params.Input[17].SourceCount > 0) dict["extensionForManufacturing"] = extensionForManufacturing;
            // Declared apart from the other locals, it feeds slot 18 and the pipeDiameterTop key.
            double pipeDiameterTop = 0;
            if (DA.GetData(18, ref pipeDiameterTop) && Params.Input[18].SourceCount > 0) dict["pipeDiameterTop"] = pipeDiameterTop;

            // The same dictionary, with only the keys gathered above, is wrapped for the single
            // output.
            DA.SetData(0, new GH_ParamsDictionary(dict));
        }

        public override GH_Exposure Exposure => GH_Exposure.obscure;
        protected override System.Drawing.Bitmap Icon => Properties.Resources.GEMSETING_TULIP;
        public override bool Read(GH_IO.Serialization.GH_IReader reader) => ArtisanGrasshopper.Components.Readers.Primary.ReaderIO.Read(this, reader, base.Read);
        /// <summary>
        /// Saved definitions find the component by this GUID, so it must stay fixed.
        /// </summary>
        public override Guid ComponentGuid => new Guid("b1c2d3e4-0002-4b02-9e02-200000000002");
    }
}
