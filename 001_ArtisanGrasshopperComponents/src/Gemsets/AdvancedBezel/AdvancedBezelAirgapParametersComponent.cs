/*
 * Gathers the optional airgap settings into a key/value dictionary and outputs it wrapped in a
 * GH_ParamsDictionary, for the advanced bezel component to lay over its model. A setting is stored
 * only when its input is wired, so a missing key means the bezel keeps its own value. The profile
 * name is resolved to a closed-profile Asset before it is stored. The key names match those read
 * in the advanced bezel component's airgap block.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using ArtisanGrasshopper.Components.Assets;
using ArtisanGrasshopper.Objects;
using ShapesKernel.Models;
using ShapesKernel.Serializers.Backend;

namespace ArtisanGrasshopper.Components.Gemsets.AdvancedBezel;

/// <summary>
/// Component to define airgap parameters for advanced bezel
/// </summary>
public class AdvancedBezelAirgapParametersComponent : GH_Component
{
    public AdvancedBezelAirgapParametersComponent()
        : base("Advanced Bezel - Airgap Parameters", "AB Airgaps",
               "Define the airgap parameters for an advanced bezel", "Diamonds", "Gemsets")
    {
    }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        pManager.AddBooleanParameter("Enable", "Enable", "Enable airgaps", GH_ParamAccess.item);
        pManager.AddTextParameter("Profile", "Profile", "Airgap profile: HEART, SQUARE or ROUNDED_SQUARE. Not wired = the bezel keeps its own profile.", GH_ParamAccess.item);
        pManager.AddIntegerParameter("Number", "Number", "Number of airgaps", GH_ParamAccess.item);
        pManager.AddNumberParameter("Width", "Width", "Airgap width", GH_ParamAccess.item);
        pManager.AddNumberParameter("Height", "Height", "Airgap height", GH_ParamAccess.item);
        pManager.AddNumberParameter("Rotation", "Rotation", "Rotation", GH_ParamAccess.item);
        pManager.AddNumberParameter("Rotation V", "Rotation V", "Vertical (conic) rotation", GH_ParamAccess.item);
        pManager.AddNumberParameter("Rotation Global", "Rotation Global", "Global rotation around the gem axis", GH_ParamAccess.item);
        pManager.AddNumberParameter("Move In Vertical", "Move In Vertical", "Vertical offset of the airgaps", GH_ParamAccess.item);

        // All nine inputs are optional so any subset can be wired; the bound 8 has to grow if an
        // input is added.
        for (int i = 0; i <= 8; i++)
            pManager[i].Optional = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddGenericParameter("Airgap Parameters", "Airgaps", "Advanced bezel airgap parameters", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        // If Require returns false, the solve ends with nothing output.
        if (!ArtisanLicense.Require(this)) return;

        var attributes = new Dictionary<string, object>();
        double value = 0;
        bool enableValue = false;

        // GetData can also succeed from a value typed on the input itself; requiring SourceCount >
        // 0 means only wired values are stored, so an unwired Enable leaves the bezel's setting
        // alone.
        if (DA.GetData(0, ref enableValue) && Params.Input[0].SourceCount > 0)
            attributes["enable"] = enableValue;
        string? profileName = null;
        // A blank or whitespace-only name is treated like an unwired input, so it gives no key and
        // no warning.
        if (DA.GetData(1, ref profileName) && Params.Input[1].SourceCount > 0 && !string.IsNullOrWhiteSpace(profileName))
        {
            var asset = ResolveAirgapProfile(profileName);
            // An unknown name only warns; no "asset" key is written, so the bezel keeps its
            // profile while the other wired values still go out.
            if (asset != null) attributes["asset"] = asset; else AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Airgap profile not found: " + profileName + ".");
        }

        int number = 0;
        if (DA.GetData(2, ref number) && Params.Input[2].SourceCount > 0)
            attributes["number"] = number;

        // All six calls share value; a failed read may leave the previous number in it, but TryAdd
        // then stores nothing, so one input's number never lands under another key.
        TryAdd(3, "width", ref DA, attributes, ref value);
        TryAdd(4, "height", ref DA, attributes, ref value);
        TryAdd(5, "rotation", ref DA, attributes, ref value);
        TryAdd(6, "rotationV", ref DA, attributes, ref value);
        TryAdd(7, "rotationGlobal", ref DA, attributes, ref value);
        TryAdd(8, "moveInVertical", ref DA, attributes, ref value);

        // With nothing wired the dictionary is empty, and the bezel component then changes no
        // airgap property.
        DA.SetData(0, new GH_ParamsDictionary(attributes));
    }

    /// <summary>
    /// Looks the name up with the closed-profile asset type against the airgap profile records; the
    /// only call here passes no inline value, so inline is null.
    /// </summary>
    private static Asset? ResolveAirgapProfile(string name, string? inline = null) =>
       AssetResolver.Resolve(TypeOfAssetBackend.CLOSED_PROFILE, name, inline, AssetRecord.ClosedAirgapProfiles);

    public override GH_Exposure Exposure => GH_Exposure.obscure;

    protected override System.Drawing.Bitmap Icon => Properties.Resources.GEMSETTING_BEZEL_ADVANCED;

    /// <summary>
    /// Saved definitions find the component by this GUID, so it must not change.
    /// </summary>
    public override Guid ComponentGuid => new Guid("6e5a2d97-1c48-4f3b-b2e8-9d0c4a7f5e12");

    /// <summary>
    /// Same wired-only rule as for Enable and Number: the key is written only when the read
    /// succeeds and the input has a source.
    /// </summary>
    private void TryAdd(int index, string key, ref IGH_DataAccess DA, Dictionary<string, object> attributes, ref double value)
    {
        if (DA.GetData(index, ref value) && Params.Input[index].SourceCount > 0)
            attributes[key] = value;
    }
}
