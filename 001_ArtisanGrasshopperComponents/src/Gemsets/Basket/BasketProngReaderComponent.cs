/*
 * Splits a basket prong dictionary back into separate Grasshopper outputs and rebuilds a connector
 * dictionary that uses the prong parameters component's key names. SolveInstance turns the
 * incoming Dictionary<string, object> into a JObject. It then sets each output only when its
 * snake_case basket_prong_* key is present. BuildConnector maps the same keys to camelCase,
 * together with rotation and claw settings that have no output of their own.
 * ResolveProngProfileInto then adds the mode and, for library profiles, the asset. Read records
 * the output names before loading saved state and passes them to a restore-by-name step
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json.Linq;

namespace ArtisanGrasshopper.Components.Gemsets.Basket;

public class BasketProngReaderComponent : GH_Component
{
    public BasketProngReaderComponent()
        : base("Basket Prong Reader", "BasketProngReader",
            "Reads a Basket prong dictionary and outputs its standard values.", "Readers", "Gemsets") { }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        pManager.AddGenericParameter("Basket Dictionary", "BasketDict", "Dictionary with basket parameters.", GH_ParamAccess.item);
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddIntegerParameter("Number", "Number", "Number of prongs.", GH_ParamAccess.item);                           // 0
        pManager.AddTextParameter("Profile", "Profile", "Prong section profile: ROUND, SQUARE, HEART, TRAPEZOID or CLAW.", GH_ParamAccess.item); // 1
        pManager.AddNumberParameter("Diameter Top", "Diameter Top", "Diameter at the top.", GH_ParamAccess.item);            // 2
        pManager.AddNumberParameter("Diameter Girdle", "Diameter Girdle", "Diameter at girdle.", GH_ParamAccess.item);       // 3
        pManager.AddNumberParameter("Diameter Bottom", "Diameter Bottom", "Diameter at the bottom.", GH_ParamAccess.item);   // 4
        pManager.AddNumberParameter("Height", "Height", "Height of prongs.", GH_ParamAccess.item);                           // 5
        pManager.AddNumberParameter("Height Over Girdle", "Height Over Girdle", "Height over girdle.", GH_ParamAccess.item); // 6
        pManager.AddBooleanParameter("Straight", "Straight", "Straight prong?", GH_ParamAccess.item);                        // 7
        pManager.AddNumberParameter("Cap Bump", "Cap Bump", "Bump amount applied to the prong cap.", GH_ParamAccess.item);   // 8
        pManager.AddGenericParameter("Connector", "Connector", "All values as dictionary for direct connection to the Params component.", GH_ParamAccess.item); // 9
        pManager.AddBooleanParameter("V Prongs", "V Prongs", "V prongs on the sharp corners of the stone.", GH_ParamAccess.item);              // 10
        pManager.AddNumberParameter("V Thickness", "V Thickness", "Metal width of the V prongs; 0 = automatic.", GH_ParamAccess.item);        // 11
        pManager.AddNumberParameter("V Arm Length", "V Arm Length", "Arm length of the V prongs along the girdle; 0 = automatic.", GH_ParamAccess.item); // 12
        pManager.AddTextParameter("Prong Type", "Prong Type", "Prongs per position: SINGLE, DOUBLE or TRIPLE.", GH_ParamAccess.item);                  // 13
        pManager.AddNumberParameter("Overlap", "Overlap", "How much the prongs of a pair, and the Triple's middle, cross; 0 = they touch.", GH_ParamAccess.item); // 14
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        if (!ArtisanLicense.Require(this)) return;

        // The object starts empty, so with no input or a non-dictionary input every key lookup
        // below is null. No value output is set, and the connector comes out as an empty
        // dictionary.
        var obj = new JObject();

        // Input - accept a Dictionary (Params component output)
        GH_ObjectWrapper? wrapper = null;
        // When nothing usable arrives, GetData fails or the wrapper holds null, and both cases
        // take the warning branch.
        if (DA.GetData(0, ref wrapper) && wrapper?.Value != null)
        {
            switch (wrapper.Value)
            {
                // Only this exact dictionary type is accepted. FromObject serializes its values
                // into JSON tokens, which the Value<T> calls below convert back to int, double,
                // bool or string.
                case Dictionary<string, object> dict:
                    obj = JObject.FromObject(dict);
                    break;
                default:
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Input is not a dictionary.");
                    break;
            }
        }
        else
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No basket dictionary provided.");
        }

        // Output - only set when key exists, so downstream reads as null (not a valid value)
        if (obj["basket_prong_number"] != null) DA.SetData(0, obj.Value<int>("basket_prong_number"));
        if (obj["basket_prong_profile"] != null) DA.SetData(1, obj.Value<string>("basket_prong_profile"));
        if (obj["basket_prong_diameter_top"] != null) DA.SetData(2, obj.Value<double>("basket_prong_diameter_top"));
        if (obj["basket_prong_diameter_girdle"] != null) DA.SetData(3, obj.Value<double>("basket_prong_diameter_girdle"));
        if (obj["basket_prong_diameter_bottom"] != null) DA.SetData(4, obj.Value<double>("basket_prong_diameter_bottom"));
        if (obj["basket_prong_height"] != null) DA.SetData(5, obj.Value<double>("basket_prong_height"));
        if (obj["basket_prong_height_over_girdle"] != null) DA.SetData(6, obj.Value<double>("basket_prong_height_over_girdle"));
        if (obj["basket_prong_straight"] != null) DA.SetData(7, obj.Value<bool>("basket_prong_straight"));
        if (obj["basket_prong_cap_bump"] != null) DA.SetData(8, obj.Value<double>("basket_prong_cap_bump"));
        // The indices jump from 8 to 10 because output 9 is the connector, which is registered
        // between Cap Bump and V Prongs.
        if (obj["basket_prong_v_prongs"] != null) DA.SetData(10, obj.Value<bool>("basket_prong_v_prongs"));
        if (obj["basket_prong_v_thickness"] != null) DA.SetData(11, obj.Value<double>("basket_prong_v_thickness"));
        if (obj["basket_prong_v_arm_length"] != null) DA.SetData(12, obj.Value<double>("basket_prong_v_arm_length"));
        if (obj["basket_prong_type"] != null) DA.SetData(13, obj.Value<string>("basket_prong_type"));
        if (obj["basket_prong_overlap"] != null) DA.SetData(14, obj.Value<double>("basket_prong_overlap"));

        // Connector
        var connector = BuildConnector(obj, this);
        // The connector is set on every solve past the license check, even when the input was
        // missing, so output 9 always carries a dictionary.
        DA.SetData(9, connector);
    }

    /// <summary>Reads a <c>basket_prong_profile*</c> value into the connector's prong section profile type:
    /// ROUND (the default mode), CLAW, or a closed profile of the library (the <c>Custom</c> mode).</summary>
    private static void ResolveProngProfileInto(GH_Component? host, Dictionary<string, object> connector, string? profileName, string? inline = null)
    {
        // When both the name and the inline value are blank, nothing is written, and the connector
        // then has neither a mode nor a profile key.
        if (string.IsNullOrWhiteSpace(profileName) && string.IsNullOrWhiteSpace(inline)) return;
        // A name resolves to the builtin section profile it names, or whatever closed profile of the library carries that name.
        var key = ShapesKernel.Serializers.Backend.AssetRecord.Normalize(profileName);
        if (key == "ROUND")
        {
            connector["mode"] = "Default";
        }
        else if (key == "CLAW")
        {
            connector["mode"] = "Claw";
        }
        else
        {
            // Both the name and the inline value go to the lookup, which is restricted to the
            // basket prong profiles.
            var asset = Assets.AssetResolver.Resolve(Assets.TypeOfAssetBackend.CLOSED_PROFILE, profileName, inline, ShapesKernel.Serializers.Backend.AssetRecord.BasketProngProfiles);
            if (asset == null)
                host?.AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
                    $"Unknown prong profile: {profileName}. Use ROUND, SQUARE, HEART, TRAPEZOID, CLAW or the name of a closed profile of your library.");
            else
            {
                connector["mode"] = "Custom";
                connector["profile"] = asset;
            }
        }
    }

    private static ShapesKernel.Models.Asset? ResolveClosedProfile(int id)
    {
        foreach (var a in Assets.AssetsLocalService.GetAssets() ?? System.Array.Empty<ShapesKernel.Models.Asset>())
            if (a.Id == id) return a;
        return null;
    }

    /// <summary>
    /// Internal, so other code can build a connector from a JObject. Each key is copied only when
    /// present, and the profile step runs last, so mode and profile are added after the plain
    /// values.
    /// </summary>
    internal static Dictionary<string, object> BuildConnector(JObject obj, GH_Component? host)
    {
        var connector = new Dictionary<string, object>();
        if (obj["basket_prong_number"] != null) connector["number"] = obj.Value<int>("basket_prong_number");
        if (obj["basket_prong_diameter_top"] != null) connector["diameterTop"] = obj.Value<double>("basket_prong_diameter_top");
        if (obj["basket_prong_diameter_girdle"] != null) connector["diameterGirdle"] = obj.Value<double>("basket_prong_diameter_girdle");
        if (obj["basket_prong_diameter_bottom"] != null) connector["diameterBottom"] = obj.Value<double>("basket_prong_diameter_bottom");
        if (obj["basket_prong_height"] != null) connector["height"] = obj.Value<double>("basket_prong_height");
        if (obj["basket_prong_height_over_girdle"] != null) connector["heightOverGirdle"] = obj.Value<double>("basket_prong_height_over_girdle");
        if (obj["basket_prong_straight"] != null) connector["straight"] = obj.Value<bool>("basket_prong_straight");
        if (obj["basket_prong_cap_bump"] != null) connector["capBump"] = obj.Value<double>("basket_prong_cap_bump");
        // Rotation and the four claw values have no outputs of their own and reach downstream
        // components only through the connector.
        if (obj["basket_prong_rotation"] != null) connector["rotation"] = obj.Value<double>("basket_prong_rotation");
        if (obj["basket_prong_claw_gem_inside"] != null) connector["clawGemInside"] = obj.Value<double>("basket_prong_claw_gem_inside");
        if (obj["basket_prong_claw_height"] != null) connector["clawHeight"] = obj.Value<double>("basket_prong_claw_height");
        if (obj["basket_prong_claw_tension"] != null) connector["clawTension"] = obj.Value<double>("basket_prong_claw_tension");
        // clawOnCurve is read as an int, while the other claw values are read as doubles.
        if (obj["basket_prong_claw_on_curve"] != null) connector["clawOnCurve"] = obj.Value<int>("basket_prong_claw_on_curve");
        if (obj["basket_prong_v_prongs"] != null) connector["vProngs"] = obj.Value<bool>("basket_prong_v_prongs");
        if (obj["basket_prong_v_thickness"] != null) connector["vThickness"] = obj.Value<double>("basket_prong_v_thickness");
        if (obj["basket_prong_v_arm_length"] != null) connector["vArmLength"] = obj.Value<double>("basket_prong_v_arm_length");
        if (obj["basket_prong_type"] != null) connector["prongType"] = obj.Value<string>("basket_prong_type");
        if (obj["basket_prong_overlap"] != null) connector["overlap"] = obj.Value<double>("basket_prong_overlap");
        // Value<string> gives null for a missing key. If both profile keys are missing,
        // ResolveProngProfileInto returns without adding anything.
        ResolveProngProfileInto(host, connector, obj.Value<string>("basket_prong_profile"), obj.Value<string>("basket_prong_profile_asset"));
        return connector;
    }

    public override GH_Exposure Exposure => GH_Exposure.hidden;

    protected override System.Drawing.Bitmap Icon => Properties.Resources.BASKET_PRONGS;

    /// <summary>
    /// Grasshopper finds the component in saved definitions by this id, so it must stay unchanged.
    /// </summary>
    public override Guid ComponentGuid => new Guid("9bdfd8a3-9b43-48ca-9d82-3311e38fb277");

    public override bool Read(GH_IO.Serialization.GH_IReader reader)
    {
        // The current output names are taken before the stored state is read and then handed to
        // RestoreOutputsByName. The result of the read itself is what gets returned.
        var names = Components.Readers.Primary.ReaderIO.OutputNames(this);
        var ok = Components.Readers.Primary.ReaderIO.Read(this, reader, base.Read);
        Components.Readers.Primary.ReaderIO.RestoreOutputsByName(this, names);
        return ok;
    }
}
