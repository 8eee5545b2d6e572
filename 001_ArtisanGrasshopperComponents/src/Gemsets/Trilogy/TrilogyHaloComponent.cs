/*
 * Builds the halos around a three-stone set (a centre gem and two side gems) and reports the
 * settings used. SolveInstance reads the gems, eight optional parameter dictionaries, the side
 * placement values and the JSON. It starts from the JSON model, or a new model with the default
 * channel and closed profile assets, and lets each wired dictionary change only the keys it
 * carries. Side placement values override the model only when their input has a wire. A
 * TrilogyHaloObject computes breps, gems and cutters from the model and the three gem planes. The
 * JSON output holds the flattened centre and side settings plus the five side values.
 */
using System;
using ArtisanGrasshopper.Components.Assets;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Components.Shanks;
using ArtisanGrasshopper.Objects;
using Grasshopper.Kernel;
using Newtonsoft.Json;
using Rhino.Geometry;
using ShapesKernel.Gems;
using ShapesKernel.Models;
using ShapesKernel.Objects;

namespace ArtisanGrasshopper.Components.Gemsets.Trilogy;

public class TrilogyHaloComponent : GH_Component
{
    /// <summary>
    /// input indices used for reading and for the Optional loop, which needs Channel through Side
    /// Airgaps to stay contiguous.
    /// </summary>
    private const int InGems = 0;
    private const int InChannel = 1;
    private const int InHaloGems = 2;
    private const int InProngs = 3;
    private const int InAirgaps = 4;
    private const int InSideChannel = 5;
    private const int InSideGems = 6;
    private const int InSideProngs = 7;
    private const int InSideAirgaps = 8;
    private const int InSideSeparation = 9;
    private const int InSideRotationY = 10;
    private const int InSideDistanceAbove = 11;
    private const int InCutSidesWithCenter = 12;
    private const int InCutByRingSize = 13;
    private const int InComputationMode = 14;
    private const int InJson = 15;

    /// <summary>
    /// output indices, in the order RegisterOutputParams adds them.
    /// </summary>
    private const int OutBreps = 0;
    private const int OutGems = 1;
    private const int OutCutters = 2;
    private const int OutJson = 3;

    public TrilogyHaloComponent()
        : base("Trilogy Halo", "Trilogy Halo",
            "Halos over a three stones set (center gem + two side gems). The Halo params components feed the centre and, optionally, the sides.",
            "Diamonds", "Gemsets - Trilogy")
    {
    }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        // a throwaway default model supplies the defaults of the number and boolean inputs, so the
        // unwired inputs show the model's own values.
        var defaults = new TrilogyHalo();

        pManager.AddParameter(new Param_GemObject(), "Gems", "Gems", "The three gems of the set: center, side A, side B", GH_ParamAccess.list);
        pManager.AddGenericParameter("Channel", "Channel", "Centre halo channel (a Halo - Channel Params). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
        pManager.AddGenericParameter("Halo Gems", "Halo Gems", "Centre halo gems (a Halo - Gems Params). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
        pManager.AddGenericParameter("Prongs", "Prongs", "Centre halo prongs (a Halo - Prongs Params). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
        pManager.AddGenericParameter("Airgaps", "Airgaps", "Centre halo airgaps (a Bezel - Airgap Params). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
        pManager.AddGenericParameter("Side Channel", "Side Channel", "Side halos channel. Wiring any Side input enables side edition; otherwise the sides copy the centre. Only the values they carry change.", GH_ParamAccess.item);
        pManager.AddGenericParameter("Side Gems", "Side Gems", "Side halos gems. Only the values they carry change.", GH_ParamAccess.item);
        pManager.AddGenericParameter("Side Prongs", "Side Prongs", "Side halos prongs. Only the values they carry change.", GH_ParamAccess.item);
        pManager.AddGenericParameter("Side Airgaps", "Side Airgaps", "Side halos airgaps. Only the values they carry change.", GH_ParamAccess.item);
        pManager.AddNumberParameter("Side Separation", "Side Sep", "Separation of the side halos from the centre one", GH_ParamAccess.item, defaults.SideSeparation);
        pManager.AddNumberParameter("Side Rotation Y", "Side Rot", "Rotation of the side halos about Y (degrees)", GH_ParamAccess.item, defaults.SideRotationY);
        pManager.AddNumberParameter("Side Distance Above", "Side Above", "Height of the side halos over the centre one", GH_ParamAccess.item, defaults.SideDistanceAbove);
        pManager.AddBooleanParameter("Cut Sides With Center", "Cut Sides", "Trim the side halos against the centre one", GH_ParamAccess.item, defaults.CutSidesWithCenter);
        pManager.AddBooleanParameter("Cut By Ring Size", "Cut Ring", "Cut the halos by the finger cylinder", GH_ParamAccess.item, defaults.CutByRingSize);
        pManager.AddTextParameter("Computation Mode", "Mode", "RENDER or MANUFACTURING", GH_ParamAccess.item, @"RENDER");
        pManager.AddTextParameter("JSON", "JSON", "JSON representation of a TrilogyHalo", GH_ParamAccess.item);

        // Channel to Side Airgaps (1 to 8) are optional; the number, boolean and mode inputs
        // already carry defaults, and Gems stays required.
        for (var i = InChannel; i <= InSideAirgaps; i++) pManager[i].Optional = true;
        pManager[InJson].Optional = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddBrepParameter("Breps", "Breps", "Halo breps", GH_ParamAccess.list);
        pManager.AddGenericParameter("Gems", "Gems", "Halo gems", GH_ParamAccess.list);
        pManager.AddBrepParameter("Cutters", "Cutters", "Cutter breps", GH_ParamAccess.list);
        pManager.AddGenericParameter("JSON", "JSON", "The trilogy halo values as built (reader-compatible keys). A Panel shows it as JSON.", GH_ParamAccess.item);
    }

    public override bool Read(GH_IO.Serialization.GH_IReader reader)
    {
        return ReaderIO.Read(this, reader, base.Read);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        if (!ArtisanLicense.Require(this)) return;

        if (!TrilogyShared.ReadGems(this, DA, InGems, out var gemCenter, out var gemA, out var gemB)) return;
        var channel = TrilogyShared.ReadDict(DA, InChannel);
        var gems = TrilogyShared.ReadDict(DA, InHaloGems);
        var prongs = TrilogyShared.ReadDict(DA, InProngs);
        var airgaps = TrilogyShared.ReadDict(DA, InAirgaps);
        var sideChannel = TrilogyShared.ReadDict(DA, InSideChannel);
        var sideGems = TrilogyShared.ReadDict(DA, InSideGems);
        var sideProngs = TrilogyShared.ReadDict(DA, InSideProngs);
        var sideAirgaps = TrilogyShared.ReadDict(DA, InSideAirgaps);

        // starting values only; whatever GetData puts here is used below only for inputs that have
        // a wire.
        double sideSeparation = 0, sideRotationY = 0, sideAbove = 0;
        var cutSides = false;
        var cutByRing = false;
        DA.GetData(InSideSeparation, ref sideSeparation);
        DA.GetData(InSideRotationY, ref sideRotationY);
        DA.GetData(InSideDistanceAbove, ref sideAbove);
        DA.GetData(InCutSidesWithCenter, ref cutSides);
        DA.GetData(InCutByRingSize, ref cutByRing);

        string json = null;
        DA.GetData(InJson, ref json);

        var mode = TrilogyShared.ReadMode(DA, InComputationMode);

        TrilogyHalo model = null;
        // a blank or whitespace-only string counts as no JSON; a malformed string stops the solve
        // with an error instead of falling back to defaults.
        if (!string.IsNullOrWhiteSpace(json))
        {
            try
            {
                model = JsonConvert.DeserializeObject<TrilogyHalo>(json);
            }
            catch (Exception ex)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Failed to parse JSON: {ex.Message}");
                return;
            }
        }

        // only a model built here gets the default channel and closed profile assets; a model from
        // JSON keeps the assets its JSON held.
        if (model == null)
        {
            var channelAsset = AssetsLocalService.GetDefaultAssetFor(TypeOfAssetBackend.CHANNEL_PROFILE);
            var profileAsset = AssetsLocalService.GetDefaultAssetFor(TypeOfAssetBackend.CLOSED_PROFILE);
            model = new TrilogyHalo(channelAsset, profileAsset);
        }

        // the wired parameters feed each basket on top of the JSON input: a
        // JSON-only edit keeps every JSON field, a wired dictionary only changes
        // the values it declares
        TrilogyShared.Apply(model.Center.Channel, channel, this);
        TrilogyShared.Apply(model.Center.Gems, gems, this);
        TrilogyShared.Apply(model.Center.Prongs, prongs, this);
        TrilogyShared.Apply(model.Center.AirGaps, airgaps, this);

        // a single non-null side dictionary is enough to turn side edition on, and all four are
        // then passed to Apply, null ones included; nothing resets SideEdition to false, so a true
        // value from the JSON stays.
        if (sideChannel != null || sideGems != null || sideProngs != null || sideAirgaps != null)
        {
            model.SideEdition = true;
            TrilogyShared.Apply(model.Sides.Channel, sideChannel, this);
            TrilogyShared.Apply(model.Sides.Gems, sideGems, this);
            TrilogyShared.Apply(model.Sides.Prongs, sideProngs, this);
            TrilogyShared.Apply(model.Sides.AirGaps, sideAirgaps, this);
        }

        // the side transform params act only when wired
        if (Params.Input[InSideSeparation].SourceCount > 0) model.SideSeparation = sideSeparation;
        // a number typed into an unwired input has SourceCount 0 and is ignored. For example, with
        // no wire on Side Rot, the model keeps the SideRotationY from its JSON even if the input
        // shows another value.
        if (Params.Input[InSideRotationY].SourceCount > 0) model.SideRotationY = sideRotationY;
        if (Params.Input[InSideDistanceAbove].SourceCount > 0) model.SideDistanceAbove = sideAbove;
        if (Params.Input[InCutSidesWithCenter].SourceCount > 0) model.CutSidesWithCenter = cutSides;
        if (Params.Input[InCutByRingSize].SourceCount > 0) model.CutByRingSize = cutByRing;

        Brep[] breps = null;
        GemObject[] outputGems = null;
        Brep[] cutters = null;
        try
        {
            var obj = new TrilogyHaloObject(model, gemCenter, gemCenter.Plane, gemA, gemA.Plane, gemB, gemB.Plane);
            // Compute gives no error text here, so a false return gets one fixed warning, and the
            // outputs below are still set from whatever Compute left in the arrays.
            if (!obj.Compute(mode, ref breps, ref outputGems, ref cutters))
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "The trilogy halo could not be fully computed.");
        }
        catch (Exception e)
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Trilogy halo generation failed: {e.Message}");
            return;
        }

        DA.SetDataList(OutBreps, breps);
        DA.SetDataList(OutGems, TrilogyShared.WrapGems(outputGems));
        DA.SetDataList(OutCutters, cutters);

        // the centre and side keys use different prefixes, so merging the side entries never
        // overwrites a centre entry.
        var dictionary = ShankDictionary.Flatten(model.Center, "trilogy_halo_center_");
        foreach (var kv in ShankDictionary.Flatten(model.EffectiveSides, "trilogy_halo_sides_"))
            dictionary[kv.Key] = kv.Value;
        // the five side settings are written last with the values the model actually used, whether
        // they came from wires, the JSON or the model defaults.
        dictionary["trilogy_halo_side_separation"] = model.SideSeparation;
        dictionary["trilogy_halo_side_rotation_y"] = model.SideRotationY;
        dictionary["trilogy_halo_side_distance_above"] = model.SideDistanceAbove;
        dictionary["trilogy_halo_cut_sides_with_center"] = model.CutSidesWithCenter;
        dictionary["trilogy_halo_cut_by_ring_size"] = model.CutByRingSize;
        DA.SetData(OutJson, new GH_ParamsDictionary(dictionary));
    }

    public override GH_Exposure Exposure => GH_Exposure.primary;
    protected override System.Drawing.Bitmap Icon => Properties.Resources.GEMSET_TRILOGY_HALO;
    public override Guid ComponentGuid => new("9E2B7D41-5C8A-4F36-A1D7-3B6E8C0F2A53");
}
