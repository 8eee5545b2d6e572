/*
 * Turns up to 25 optional prong inputs into a Dictionary<string, object> and outputs it as one
 * item. A key is added only when its input is wired and yields a value, so the dictionary names
 * exactly the fields to change. The trellis component's Prongs input applies the dictionary key by
 * key. Each key written here must therefore equal the key it checks there, such as prongMode for
 * the Mode input.
 */
using Grasshopper.Kernel;
using ShapesKernel.Models;
using System;

using System.Collections.Generic;
using System.Drawing;
using ArtisanGrasshopper.Objects;
using ArtisanGrasshopper.Properties;

namespace ArtisanGrasshopper.Components.Gemsets.Trellis
{
    // Parameters → JSON converters for Trellis.
    // Each parameter is optional: only the ones wired and given a value end up
    // in the dictionary, and the builder only overrides those, over its seed
    // defaults.

    public class TrellisProngsParametersComponent : GH_Component
    {
        public TrellisProngsParametersComponent()
            : base("Trellis - Prongs Parameters", "Trellis Prongs",
                "Define the prong parameters for a trellis gemset",
                "Diamonds", "Gemsets") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Registration order fixes each input's index. The GetData calls in SolveInstance use
            // the literal indices 0 to 24 in this same order, with Prongs Diameter Top last at 24.
            pManager.AddNumberParameter("Prongs Diameter", "Prongs Diameter",
                "Prong tube diameter at the base (ring side), mm", GH_ParamAccess.item);
            pManager.AddNumberParameter("Gem Inside", "Gem Inside",
                "Radial offset of the prong top from the girdle", GH_ParamAccess.item);
            pManager.AddNumberParameter("Over Girdle", "Over Girdle",
                "Prong height over the girdle", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bend Inside", "Bend Inside",
                "How far the prong bends inward", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bulge Start 1", "Bulge Start 1",
                "First bulge start", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bulge End 1", "Bulge End 1",
                "First bulge end", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bulge Start 2", "Bulge Start 2",
                "Second bulge start", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bulge End 2", "Bulge End 2",
                "Second bulge end", GH_ParamAccess.item);
            pManager.AddNumberParameter("Birth Separation Y", "Birth Separation Y",
                "Y separation at the prong birth", GH_ParamAccess.item);
            pManager.AddNumberParameter("Opening Angle", "Opening Angle",
                "Opening angle of the trellis (deg)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Middle Offset 1", "Middle Offset 1",
                "First middle control offset", GH_ParamAccess.item);
            pManager.AddNumberParameter("Middle Offset 2", "Middle Offset 2",
                "Second middle control offset", GH_ParamAccess.item);
            pManager.AddNumberParameter("Top Vertical", "Top Vertical",
                "Vertical offset of the prong top", GH_ParamAccess.item);
            // Mode and Bottom Profile stay free text. The trellis component trims them, parses
            // them case-insensitively and ignores text that names no member.
            pManager.AddTextParameter("Mode", "Mode",
                "Prong mode: CIRCLE or CLAW", GH_ParamAccess.item);
            pManager.AddTextParameter("Bottom Profile", "Bottom Profile",
                "Bottom section profile: CIRCLE or SQUARE", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bottom Width", "Bottom Width",
                "Bottom section width (Square profile)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bottom Height", "Bottom Height",
                "Bottom section height (Square profile)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Ring Separation Y", "Ring Separation Y",
                "Symmetric Y separation of the prong landing points", GH_ParamAccess.item);
            // A wired false is still written, so it can switch Face Tangent off over the JSON
            // value.
            pManager.AddBooleanParameter("Face Tangent", "Face Tangent",
                "Prong faces the girdle tangent (ON) or the gem centre (OFF)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Claw Cap Distance", "Claw Cap Distance",
                "Claw: apex toward the gem centre", GH_ParamAccess.item);
            pManager.AddNumberParameter("Claw Cap Height", "Claw Cap Height",
                "Claw: apex along the gem axis", GH_ParamAccess.item);
            pManager.AddNumberParameter("Claw Tip Width", "Claw Tip Width",
                "Claw: apex thickness fraction", GH_ParamAccess.item);
            pManager.AddNumberParameter("Claw Tip Smoothness", "Claw Tip Smoothness",
                "Claw: body to cap transition smoothness", GH_ParamAccess.item);
            pManager.AddNumberParameter("Extension For Manufacturing", "Extension For Manufacturing",
                "Extra prong material above the gem (Manufacturing only)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Prongs Diameter Top", "Prongs Diameter Top",
                "Prong tube diameter at the tip (gem side), mm; 0 = same as Prongs Diameter", GH_ParamAccess.item);
            // None of the inputs has a default and all are optional, so an unwired input never
            // produces a value.
            for (int i = 0; i < pManager.ParamCount; i++)
                pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Prongs Parameters", "Prongs",
                "Prong parameters for a trellis gemset", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;
            // The dictionary stays empty when nothing is wired, and an empty dictionary changes no
            // prong value downstream.
            var prongs = new Dictionary<string, object>();

            // These zero initial values are never emitted on their own. A variable reaches the
            // dictionary only after GetData has filled it.
            double prongsDiameter = 0, gemInside = 0, overGirdle = 0, bendInside = 0;
            double bulgeStart1 = 0, bulgeEnd1 = 0, bulgeStart2 = 0, bulgeEnd2 = 0;
            double birthSeparationY = 0, openingAngle = 0, middleOffset1 = 0, middleOffset2 = 0, topVertical = 0;
            double bottomWidth = 0, bottomHeight = 0, ringSeparationY = 0;
            double clawCapDistance = 0, clawCapHeight = 0, clawTipWidth = 0, clawTipSmoothness = 0;
            double extensionForManufacturing = 0, prongsDiameterTop = 0;
            string mode = null, bottomProfile = null;
            bool faceTangent = false;

            // Both checks are needed. GetData also succeeds on a value stored in the parameter
            // itself with no wire, and SourceCount > 0 drops that case, so only wired values
            // become overrides. A wired 0 still passes and replaces the JSON value.
            if (DA.GetData(0, ref prongsDiameter) && Params.Input[0].SourceCount > 0)
                prongs["prongsDiameter"] = prongsDiameter;
            if (DA.GetData(1, ref gemInside) && Params.Input[1].SourceCount > 0)
                prongs["gemInside"] = gemInside;
            if (DA.GetData(2, ref overGirdle) && Params.Input[2].SourceCount > 0)
                prongs["overGirdle"] = overGirdle;
            if (DA.GetData(3, ref bendInside) && Params.Input[3].SourceCount > 0)
                prongs["bendInside"] = bendInside;
            if (DA.GetData(4, ref bulgeStart1) && Params.Input[4].SourceCount > 0)
                prongs["bulgeStart1"] = bulgeStart1;
            if (DA.GetData(5, ref bulgeEnd1) && Params.Input[5].SourceCount > 0)
                prongs["bulgeEnd1"] = bulgeEnd1;
            if (DA.GetData(6, ref bulgeStart2) && Params.Input[6].SourceCount > 0)
                prongs["bulgeStart2"] = bulgeStart2;
            if (DA.GetData(7, ref bulgeEnd2) && Params.Input[7].SourceCount > 0)
                prongs["bulgeEnd2"] = bulgeEnd2;
            if (DA.GetData(8, ref birthSeparationY) && Params.Input[8].SourceCount > 0)
                prongs["birthSeparationY"] = birthSeparationY;
            if (DA.GetData(9, ref openingAngle) && Params.Input[9].SourceCount > 0)
                prongs["openingAngle"] = openingAngle;
            if (DA.GetData(10, ref middleOffset1) && Params.Input[10].SourceCount > 0)
                prongs["middleOffset1"] = middleOffset1;
            if (DA.GetData(11, ref middleOffset2) && Params.Input[11].SourceCount > 0)
                prongs["middleOffset2"] = middleOffset2;
            if (DA.GetData(12, ref topVertical) && Params.Input[12].SourceCount > 0)
                prongs["topVertical"] = topVertical;

            // The text goes out untrimmed under prongMode, the key the trellis component reads for
            // ProngMode; bottomProfile likewise feeds BottomProfile.
            if (DA.GetData(13, ref mode) && Params.Input[13].SourceCount > 0)
                prongs["prongMode"] = mode;
            if (DA.GetData(14, ref bottomProfile) && Params.Input[14].SourceCount > 0)
                prongs["bottomProfile"] = bottomProfile;
            if (DA.GetData(15, ref bottomWidth) && Params.Input[15].SourceCount > 0)
                prongs["bottomWidth"] = bottomWidth;
            if (DA.GetData(16, ref bottomHeight) && Params.Input[16].SourceCount > 0)
                prongs["bottomHeight"] = bottomHeight;
            if (DA.GetData(17, ref ringSeparationY) && Params.Input[17].SourceCount > 0)
                prongs["ringSeparationY"] = ringSeparationY;
            if (DA.GetData(18, ref faceTangent) && Params.Input[18].SourceCount > 0)
                prongs["faceTangent"] = faceTangent;
            if (DA.GetData(19, ref clawCapDistance) && Params.Input[19].SourceCount > 0)
                prongs["clawCapDistance"] = clawCapDistance;
            if (DA.GetData(20, ref clawCapHeight) && Params.Input[20].SourceCount > 0)
                prongs["clawCapHeight"] = clawCapHeight;
            if (DA.GetData(21, ref clawTipWidth) && Params.Input[21].SourceCount > 0)
                prongs["clawTipWidth"] = clawTipWidth;
            if (DA.GetData(22, ref clawTipSmoothness) && Params.Input[22].SourceCount > 0)
                prongs["clawTipSmoothness"] = clawTipSmoothness;
            if (DA.GetData(23, ref extensionForManufacturing) && Params.Input[23].SourceCount > 0)
                prongs["extensionForManufacturing"] = extensionForManufacturing;
            // A wired 0 is written like any other value; by the input description, it makes the
            // tip match Prongs Diameter.
            if (DA.GetData(24, ref prongsDiameterTop) && Params.Input[24].SourceCount > 0)
                prongs["prongsDiameterTop"] = prongsDiameterTop;

            // The whole dictionary leaves as a single item on the only output, index 0.
            DA.SetData(0, new GH_ParamsDictionary(prongs));
        }

        /// <summary>
        /// Obscure exposure places the component in the less visible part of its Grasshopper panel.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.obscure;

        protected override Bitmap Icon => Resources.GEMSETING_TRELLIS;

        /// <summary>
        /// Loading goes through ReaderIO.Read with base.Read passed in, the same as in the trellis
        /// component.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader)
            => Components.Readers.Primary.ReaderIO.Read(this, reader, base.Read);

        /// <summary>
        /// This GUID identifies the component type in saved definitions. It must stay fixed and
        /// distinct from the trellis component's.
        /// </summary>
        public override Guid ComponentGuid => new Guid("c1d2e3f4-0002-4c02-9f02-300000000002");
    }
}
