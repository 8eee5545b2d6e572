/*
 * Gathers the optional basket base-rail settings that are wired in and emits them as one
 * dictionary of overrides. RegisterInputParams fixes twelve inputs, and SolveInstance reads them
 * back by index, so both lists must keep the same order. SolveInstance writes a key only for an
 * input that has a wire and yields data. It turns the Profile text into a mode key and, for
 * SQUARE, into a catalog asset found by ResolveClosedProfile. The dictionary is wrapped in
 * GH_ParamsDictionary and sent to the single output, and unwired inputs leave no key at all.
 */
using System.Collections.Generic;
using System.Linq;
using ArtisanGrasshopper.Objects;
using Grasshopper.Kernel;
using ShapesKernel.Models;

using Bitmap = System.Drawing.Bitmap; using System.Text;
 namespace ArtisanGrasshopper.Components.Gemsets.Basket
{

    // Defines the basket base-rail parameters.
    public class BasketBaseRailParametersComponent : GH_Component
    {
        public BasketBaseRailParametersComponent()
            : base("Basket - Base Rail Parameters", "Basket Base Rail", "Define the base rail parameters for a basket", "Diamonds", "Gemsets")
        { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Every parameter is optional: anything not wired keeps the basket's own base value,
            // so nothing falls back to a hardcoded number.
            pManager.AddBooleanParameter("Enabled", "Enabled", "Enable base rail. Not wired = the basket keeps its own value.", GH_ParamAccess.item); // 0
            pManager.AddTextParameter("Profile", "Profile", "Rail section profile: ROUND or SQUARE. Not wired = the basket keeps its own profile.", GH_ParamAccess.item); // 1
            pManager.AddNumberParameter("Height", "Height", "Height of the base rail. Not wired = the basket keeps its own value.", GH_ParamAccess.item); // 2
            pManager.AddNumberParameter("Width", "Width", "Width of the base rail. Not wired = the basket keeps its own value.", GH_ParamAccess.item); // 3
            pManager.AddNumberParameter("Diameter %", "Diameter %", "Diameter percentage. Not wired = the basket keeps its own value.", GH_ParamAccess.item); // 4
            pManager.AddNumberParameter("Rotation", "Rotation", "Rotation angle. Not wired = the basket keeps its own value.", GH_ParamAccess.item); // 5
            pManager.AddNumberParameter("Move in Z", "Move in Z", "Vertical offset. Not wired = the basket keeps its own value.", GH_ParamAccess.item); // 6
            pManager.AddBooleanParameter("Flush Fit", "Flush Fit", "Flush fit: no base rail, the prongs meet under the gem so the head sits flat on the shank. Wins over Enabled.", GH_ParamAccess.item); // 7
            pManager.AddNumberParameter("Flush Fit Offset", "Flush Fit Offset", "Flush fit: radius (mm) the prong bottoms stop at around the gem centre; 0 = they meet at the centre.", GH_ParamAccess.item); // 8
            pManager.AddNumberParameter("Flush Fit Angle", "Flush Fit Angle", "Flush fit, bent prongs: angle from vertical (degrees, 0-75) the prongs meet the base at; 0 = vertical.", GH_ParamAccess.item); // 9
            pManager.AddNumberParameter("Flush Fit Bend", "Flush Fit Bend", "Flush fit, bent prongs: share of the drop (percent, 0-90) the prong goes straight down before turning in; 0 = it turns from the girdle.", GH_ParamAccess.item); // 10
            pManager.AddBooleanParameter("Flush Fit Round Foot", "Flush Fit Round Foot", "Flush fit: domed feet (half a foot, like the tips); off = flat feet.", GH_ParamAccess.item); // 11

            // The bound 11 must match the last input index above; an input added later stays
            // required unless this limit is raised with it.
            for (int i = 0; i <= 11; i++)
                pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Base Rail Params", "Base Rail", "Base rail parameters for a basket", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // When the license check fails, the method returns before SetData, so the output
            // carries nothing for this solve.
            if (!ArtisanLicense.Require(this)) return;
            var parameters = new Dictionary<string, object>();

            bool enable = true;
            // Both tests are needed: GetData can succeed from data stored on the input itself, but
            // only a wired source (SourceCount above zero) counts as an override; the seed true is
            // never written unless this passes.
            if (DA.GetData(0, ref enable) && Params.Input[0].SourceCount > 0)
                parameters["enable"] = enable;

            // ROUND -> Default mode, SQUARE -> Custom mode with SQUARE profile asset (closed profile).
            string normalizedProfile = null;
            if (DA.GetData(1, ref normalizedProfile)
                && Params.Input[1].SourceCount > 0
                && !string.IsNullOrWhiteSpace(normalizedProfile))
            {
                // Normalizes before matching: " square " trims and upper-cases to SQUARE, and
                // "Round" becomes ROUND; spaces and hyphens become underscores, so "sq-uare" turns
                // into SQ_UARE and falls to the error case.
                switch (normalizedProfile.Trim().ToUpperInvariant().Replace(" ", "_").Replace("-", "_"))
                {
                    case "ROUND":
                        parameters["mode"] = "Default";
                        break;
                    case "SQUARE":
                        // 232 is the catalog id this code looks up for the square profile.
                        var squareBase = ResolveClosedProfile(232);
                        // Mode and profile are written together only when the asset is found;
                        // otherwise neither key is set, so the basket keeps its current profile
                        // and solving goes on.
                        if (squareBase != null)
                        {
                            parameters["mode"] = "Custom";
                            parameters["profile"] = squareBase;
                        }
                        else
                            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                                "SQUARE profile asset (id 232) not found.");
                        break;
                    default:
                        // An unrecognized name only raises an error message; the remaining inputs
                        // are still read and the dictionary is still output, without a mode key.
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
                            $"Unknown rail profile: {normalizedProfile}. Use ROUND or SQUARE.");
                        break;
                }
            }

            // Seeds such as 1.2, 1.5 and 50 are only the ref starting values for GetData; they
            // reach the dictionary only when the input is wired, so they never act as fallbacks.
            double height = 1.2;
            if (DA.GetData(2, ref height) && Params.Input[2].SourceCount > 0)
                parameters["height"] = height;
            double width = 1.5;
            if (DA.GetData(3, ref width) && Params.Input[3].SourceCount > 0)
                parameters["width"] = width;
            double diameter = 50;
            if (DA.GetData(4, ref diameter) && Params.Input[4].SourceCount > 0)
                parameters["diameterPercentage"] = diameter;
            double rotation = 0;
            if (DA.GetData(5, ref rotation) && Params.Input[5].SourceCount > 0)
                parameters["rotation"] = rotation;
            double moveZ = 0;
            if (DA.GetData(6, ref moveZ) && Params.Input[6].SourceCount > 0)
                parameters["moveInZ"] = moveZ;

            // The flush-fit values pass through unchanged: the 0-75 degree angle and 0-90 percent
            // bend ranges named in the input descriptions are not clamped here.
            bool flushFit = false;
            bool flushFitRoundFoot = true;
            double flushFitOffset = 0;
            double flushFitAngle = 0;
            double flushFitBend = 0;
            if (DA.GetData(7, ref flushFit) && Params.Input[7].SourceCount > 0)
                parameters["flushFit"] = flushFit;
            if (DA.GetData(8, ref flushFitOffset) && Params.Input[8].SourceCount > 0)
                parameters["flushFitOffset"] = flushFitOffset;
            if (DA.GetData(9, ref flushFitAngle) && Params.Input[9].SourceCount > 0)
                parameters["flushFitAngle"] = flushFitAngle;
            if (DA.GetData(10, ref flushFitBend) && Params.Input[10].SourceCount > 0)
                parameters["flushFitBend"] = flushFitBend;
            if (DA.GetData(11, ref flushFitRoundFoot) && Params.Input[11].SourceCount > 0)
                parameters["flushFitRoundFoot"] = flushFitRoundFoot;

            // Only the keys set above go into the wrapper; with nothing wired the output is an
            // empty dictionary, not null.
            DA.SetData(0, new GH_ParamsDictionary(parameters));
        }

        // Resolves a closed-profile asset (e.g. SQUARE = 232) from the loaded catalog by id.
        private static ShapesKernel.Models.Asset ResolveClosedProfile(int id)
        {
            // Scans the catalog and returns the first asset whose Id matches, or null when the
            // catalog is null or holds no such id; the caller turns null into a warning.
            var assets = ArtisanGrasshopper.Components.Assets.AssetsLocalService.GetAssets();
            if (assets == null) return null;
            foreach (var a in assets)
                if (a.Id == id) return a;
            return null;
        }

        public override GH_Exposure Exposure => GH_Exposure.obscure;
        protected override Bitmap Icon => Properties.Resources.BASKET_BOTTOM_RAIL;
        public override bool Read(GH_IO.Serialization.GH_IReader reader)
            => ArtisanGrasshopper.Components.Readers.Primary.ReaderIO.Read(this, reader, base.Read);
        /// <summary>
        /// The GUID identifies the component in saved definitions, so changing it stops existing
        /// files from finding this component.
        /// </summary>
        public override System.Guid ComponentGuid => new System.Guid("5FD16C02-767A-4D4E-9602-FAB10B4AE7E6");
    }
}
