/*
 * Gathers the optional cutter settings into a key/value dictionary and outputs it wrapped in a
 * GH_ParamsDictionary, for the advanced bezel component to lay over its model's cutters. Only
 * wired inputs produce keys, so a missing key leaves the bezel's value as it was. The profile text
 * is turned into a closed-profile Asset from the cutter profile records before it is stored. The
 * key names match those read in the advanced bezel component's cutter block.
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
/// Component to define cutter parameters for advanced bezel
/// </summary>
public class AdvancedBezelCutterParametersComponent : GH_Component
{
    public AdvancedBezelCutterParametersComponent()
        : base("Advanced Bezel - Cutter Parameters", "AB Cutters",
               "Define the cutter parameters for an advanced bezel", "Diamonds", "Gemsets")
    {
    }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        pManager.AddBooleanParameter("Enable", "Enable", "Enable cutters", GH_ParamAccess.item);
        pManager.AddTextParameter("Profile", "Profile", "Cutter profile: ROUNDED, SQUARE or SHARP. Not wired = the bezel keeps its own profile.", GH_ParamAccess.item);
        pManager.AddIntegerParameter("Number", "Number", "Number of cutters", GH_ParamAccess.item);
        pManager.AddNumberParameter("Width", "Width", "Cutter width", GH_ParamAccess.item);
        pManager.AddNumberParameter("Height", "Height", "Cutter height", GH_ParamAccess.item);
        pManager.AddNumberParameter("Rotation", "Rotation", "Rotation", GH_ParamAccess.item);
        pManager.AddNumberParameter("Rotation V", "Rotation V", "Vertical (conic) rotation", GH_ParamAccess.item);
        pManager.AddNumberParameter("Rotation Global", "Rotation Global", "Global rotation around the gem axis", GH_ParamAccess.item);
        pManager.AddNumberParameter("Move In Vertical", "Move In Vertical", "Vertical offset of the cutters", GH_ParamAccess.item);

        // Marks all nine inputs optional; extend the bound if an input is added, or the new one
        // will be required.
        for (int i = 0; i <= 8; i++)
            pManager[i].Optional = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddGenericParameter("Cutter Parameters", "Cutters", "Advanced bezel cutter parameters", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        // If Require returns false, the component outputs nothing.
        if (!ArtisanLicense.Require(this)) return;

        var attributes = new Dictionary<string, object>();
        double value = 0;
        bool enableValue = false;

        // The SourceCount test keeps values typed directly on the input out of the dictionary;
        // only wired sources count.
        if (DA.GetData(0, ref enableValue) && Params.Input[0].SourceCount > 0)
            attributes["enable"] = enableValue;
        string? profileName = null;
        // Whitespace-only or empty names are skipped silently, the same as an unwired input.
        if (DA.GetData(1, ref profileName) && Params.Input[1].SourceCount > 0 && !string.IsNullOrWhiteSpace(profileName))
        {
            var asset = ResolveCutterProfile(profileName);
            // When resolution fails, a warning is raised and "asset" is left out, so the bezel
            // keeps its current cutter profile while the other keys are still emitted.
            if (asset != null) attributes["asset"] = asset; else AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Cutter profile not found: " + profileName + ".");
        }

        int number = 0;
        if (DA.GetData(2, ref number) && Params.Input[2].SourceCount > 0)
            attributes["number"] = number;

        // The shared value is overwritten by each successful read; because TryAdd stores only on
        // success with a source, a stale number from an earlier input is never stored.
        TryAdd(3, "width", ref DA, attributes, ref value);
        TryAdd(4, "height", ref DA, attributes, ref value);
        TryAdd(5, "rotation", ref DA, attributes, ref value);
        TryAdd(6, "rotationV", ref DA, attributes, ref value);
        TryAdd(7, "rotationGlobal", ref DA, attributes, ref value);
        TryAdd(8, "moveInVertical", ref DA, attributes, ref value);

        // An empty dictionary is a valid output and changes no cutter property downstream.
        DA.SetData(0, new GH_ParamsDictionary(attributes));
    }

    /// <summary>
    /// inline is null on the only call shown, so only the name and the cutter profile records take
    /// part in the lookup.
    /// </summary>
    private static Asset? ResolveCutterProfile(string name, string? inline = null) =>
        AssetResolver.Resolve(TypeOfAssetBackend.CLOSED_PROFILE, name, inline, AssetRecord.ClosedCutterProfiles);

    public override GH_Exposure Exposure => GH_Exposure.obscure;

    protected override System.Drawing.Bitmap Icon => Properties.Resources.GEMSETTING_BEZEL_ADVANCED;

    /// <summary>
    /// Definitions saved with this component reference it by this GUID; keep it fixed.
    /// </summary>
    public override Guid ComponentGuid => new Guid("d4c81f3a-9b26-4e75-8a1c-5e2f7d0b9a34");

    /// <summary>
    /// Stores the number under key only when the read succeeds and the input is wired.
    /// </summary>
    private void TryAdd(int index, string key, ref IGH_DataAccess DA, Dictionary<string, object> attributes, ref double value)
    {
        if (DA.GetData(index, ref value) && Params.Input[index].SourceCount > 0)
            attributes[key] = value;
    }
}
