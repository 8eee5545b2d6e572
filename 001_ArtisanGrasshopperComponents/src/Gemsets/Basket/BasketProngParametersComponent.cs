/*
 * Gathers the optional basket prong inputs into one parameter dictionary for downstream basket
 * components. SolveInstance reads each input in order and adds its camelCase key only when the
 * input is wired, so an unwired input leaves its key absent rather than set to zero. The profile
 * text becomes a mode: Default for ROUND, Claw for CLAW, or Custom together with a library asset
 * for any other name. The prong type is checked against a fixed set. Once both are read, an
 * unsupported pairing of the two raises a warning, but the values still pass through, and the
 * dictionary goes out as a GH_ParamsDictionary on the single output.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Grasshopper.Kernel;

namespace ArtisanGrasshopper.Components.Gemsets.Basket;

public class BasketProngParametersComponent : GH_Component
{
    public BasketProngParametersComponent()
        : base("Basket - Prong Parameters", "Basket Prongs", "Define the prong parameters for a basket", "Diamonds", "Gemsets") { }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        pManager.AddIntegerParameter("Number", "Number", "Number of prongs", GH_ParamAccess.item);
        pManager.AddTextParameter("Profile", "Profile", "Prong section profile: ROUND, SQUARE, HEART, TRAPEZOID or CLAW", GH_ParamAccess.item);
        pManager.AddNumberParameter("Diameter Top", "Diameter Top", "Diameter at the top", GH_ParamAccess.item);
        pManager.AddNumberParameter("Diameter Girdle", "Diameter Girdle", "Diameter at girdle", GH_ParamAccess.item);
        pManager.AddNumberParameter("Diameter Bottom", "Diameter Bottom", "Diameter at the bottom", GH_ParamAccess.item);
        pManager.AddNumberParameter("Height", "Height", "Height of prongs", GH_ParamAccess.item);
        pManager.AddNumberParameter("Height Over Girdle", "Height Over Girdle", "Height over girdle", GH_ParamAccess.item);
        pManager.AddBooleanParameter("Straight", "Straight", "Straight prong?", GH_ParamAccess.item);
        pManager.AddNumberParameter("Cap Bump", "Cap Bump", "Bump amount applied to the prong cap", GH_ParamAccess.item);
        pManager.AddBooleanParameter("V Prongs", "V Prongs", "V prongs on the sharp corners of the stone (princess corners, pear and heart tips, 6-prong marquise tips, trillion corners); ROUND profile only", GH_ParamAccess.item);
        pManager.AddNumberParameter("V Thickness", "V Thickness", "Metal width of the V prongs; 0 = in proportion to the prong diameter", GH_ParamAccess.item);
        pManager.AddNumberParameter("V Arm Length", "V Arm Length", "How far each arm of a V prong runs along the girdle from the corner; 0 = in proportion to the prong diameter", GH_ParamAccess.item);
        pManager.AddTextParameter("Prong Type", "Prong Type", "Prongs per position: SINGLE, DOUBLE (a pair side by side) or TRIPLE (the pair plus a thinner prong between them). ROUND takes all three, CLAW SINGLE or DOUBLE (the Double Claw), the other profiles SINGLE", GH_ParamAccess.item);
        pManager.AddNumberParameter("Overlap", "Overlap", "DOUBLE / TRIPLE: how much the prongs of a pair, and the Triple's middle, cross; 0 = they touch, never a gap", GH_ParamAccess.item);
        // All 14 inputs (indices 0 to 13) are optional, so the component solves with any subset
        // wired. The upper bound here must grow if an input is added above.
        for (int i = 0; i <= 13; i++) pManager[i].Optional = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddGenericParameter("Prong Parameters", "Prongs", "Prong parameters for a basket", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        // When Require returns false the method returns before the output is set, so downstream
        // components get no dictionary.
        if (!ArtisanLicense.Require(this)) return;

        var parameters = new Dictionary<string, object>();

        var number = 0;
        // GetData also succeeds for a value set on the parameter itself. The SourceCount test
        // keeps only wired values, so an unwired input adds no key, and the 0 default here never
        // reaches the dictionary.
        if (DA.GetData(0, ref number) && Params.Input[0].SourceCount > 0)
            parameters["number"] = number;

        string? profile = null;
        if (DA.GetData(1, ref profile) && Params.Input[1].SourceCount > 0 && !string.IsNullOrWhiteSpace(profile))
        {
            // Normalizes the text only for the builtin names. For example " claw " becomes CLAW,
            // while "round-x" becomes ROUND_X and matches neither. The asset lookup below is given
            // the raw text, not this key.
            var key = profile.Trim().ToUpperInvariant().Replace(" ", "_").Replace("-", "_");
            if (key == "ROUND")
            {
                parameters["mode"] = "Default";
            }
            else if (key == "CLAW")
            {
                parameters["mode"] = "Claw";
            }
            else
            {
                // Every other name, including SQUARE, HEART and TRAPEZOID, goes to the lookup
                // among the basket prong profiles. A null result is reported as an error and no
                // mode key is stored, so the dictionary goes out without one.
                var asset = Assets.AssetResolver.Resolve(Assets.TypeOfAssetBackend.CLOSED_PROFILE, profile, null, ShapesKernel.Serializers.Backend.AssetRecord.BasketProngProfiles);
                if (asset == null)
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
                        $"Unknown prong profile: {profile}. Use ROUND, SQUARE, HEART, TRAPEZOID, CLAW or the name of a closed profile of your library.");
                else
                {
                    parameters["mode"] = "Custom";
                    parameters["profile"] = asset;
                }
            }
        }

        var diameterTop = 0.0;
        if (DA.GetData(2, ref diameterTop) && Params.Input[2].SourceCount > 0)
            parameters["diameterTop"] = diameterTop;

        var diameterGirdle = 0.0;
        if (DA.GetData(3, ref diameterGirdle) && Params.Input[3].SourceCount > 0)
            parameters["diameterGirdle"] = diameterGirdle;

        var diameterBottom = 0.0;
        if (DA.GetData(4, ref diameterBottom) && Params.Input[4].SourceCount > 0)
            parameters["diameterBottom"] = diameterBottom;

        var height = 0.0;
        if (DA.GetData(5, ref height) && Params.Input[5].SourceCount > 0)
            parameters["height"] = height;

        var heightOverGirdle = 0.0;
        if (DA.GetData(6, ref heightOverGirdle) && Params.Input[6].SourceCount > 0)
            parameters["heightOverGirdle"] = heightOverGirdle;

        var straight = false;
        if (DA.GetData(7, ref straight) && Params.Input[7].SourceCount > 0)
            parameters["straight"] = straight;

        var capBump = 0.0;
        if (DA.GetData(8, ref capBump) && Params.Input[8].SourceCount > 0)
            parameters["capBump"] = capBump;

        var vProngs = false;
        if (DA.GetData(9, ref vProngs) && Params.Input[9].SourceCount > 0)
            parameters["vProngs"] = vProngs;

        var vThickness = 0.0;
        if (DA.GetData(10, ref vThickness) && Params.Input[10].SourceCount > 0)
            parameters["vThickness"] = vThickness;

        var vArmLength = 0.0;
        if (DA.GetData(11, ref vArmLength) && Params.Input[11].SourceCount > 0)
            parameters["vArmLength"] = vArmLength;

        string? prongTypeInput = null;
        // overlap is read after the prong type block but separately from it, so it is stored even
        // when no prong type is wired.
        var overlap = 0.0;
        if (DA.GetData(12, ref prongTypeInput) && Params.Input[12].SourceCount > 0 && !string.IsNullOrWhiteSpace(prongTypeInput))
        {
            // The text is only trimmed and upper-cased, so " double" is accepted as DOUBLE. An
            // unknown word raises an error and leaves prongType out, while the rest of the
            // dictionary is still output.
            var prongType = prongTypeInput.Trim().ToUpperInvariant();
            if (prongType == "SINGLE" || prongType == "DOUBLE" || prongType == "TRIPLE")
                parameters["prongType"] = prongType;
            else
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Unknown prong type: {prongTypeInput}. Use SINGLE, DOUBLE or TRIPLE.");
        }
        if (DA.GetData(13, ref overlap) && Params.Input[13].SourceCount > 0)
            parameters["overlap"] = overlap;

        // DOUBLE and TRIPLE need ROUND (DOUBLE also CLAW); the other profiles run single prongs.
        if (parameters.TryGetValue("prongType", out var ptVal) && parameters.TryGetValue("mode", out var mdVal))
        {
            // This check runs only when both prongType and mode were stored. It only warns: Custom
            // with DOUBLE, or Claw with TRIPLE, still go into the dictionary unchanged.
            var prongType = Convert.ToString(ptVal)!;
            var mode = Convert.ToString(mdVal)!;
            if (string.Equals(mode, "Custom", StringComparison.OrdinalIgnoreCase) && prongType != "SINGLE")
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "SQUARE, HEART and TRAPEZOID prongs are single: DOUBLE and TRIPLE need the ROUND profile (DOUBLE also CLAW).");
            else if (string.Equals(mode, "Claw", StringComparison.OrdinalIgnoreCase) && prongType == "TRIPLE")
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "CLAW takes SINGLE or DOUBLE (the Double Claw): TRIPLE needs the ROUND profile.");
        }

        // Past the license check the output is set on every solve, even after errors, and it
        // carries whatever keys were collected, possibly none.
        DA.SetData(0, new Objects.GH_ParamsDictionary(parameters));
    }

    private static ShapesKernel.Models.Asset? ResolveClosedProfile(int id)
    {
        foreach (var a in Assets.AssetsLocalService.GetAssets() ?? System.Array.Empty<ShapesKernel.Models.Asset>())
            if (a.Id == id) return a;
        return null;
    }

    /// <summary>
    /// Loading saved state goes through the shared ReaderIO helper, which is handed base.Read to
    /// call.
    /// </summary>
    public override bool Read(GH_IO.Serialization.GH_IReader reader)
        => Components.Readers.Primary.ReaderIO.Read(this, reader, base.Read);

    public override GH_Exposure Exposure => GH_Exposure.obscure;

    protected override System.Drawing.Bitmap Icon => Properties.Resources.BASKET_PRONGS;

    /// <summary>
    /// Grasshopper finds the component in saved definitions by this id, so it must stay unchanged.
    /// </summary>
    public override Guid ComponentGuid => new Guid("731F5EF5-367C-45E9-B5EF-E23883E96D4F");
}
