/*
 * Builds an advanced bezel around one gem and outputs its Breps together with a dictionary of the
 * values used. The model comes from the JSON input when one is given, otherwise from built-in
 * default profiles. The gem is then attached, and the dictionaries on the Bezel, Cutters and
 * Airgaps inputs are laid over the model key by key, so only the values they carry replace those
 * from the JSON or the defaults. The computation mode text picks RENDER or MANUFACTURING.
 * AdvancedBezelObject then computes the geometry, and the final model is serialized to the JSON
 * output.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json;
using Rhino.Geometry;
using ArtisanGrasshopper.Components.Assets;
using ArtisanGrasshopper.Objects;
using ArtisanGrasshopper.Properties;
using ShapesKernel.Gems;
using ShapesKernel.Models;
using ShapesKernel.Objects;

namespace ArtisanGrasshopper.Components.Gemsets.AdvancedBezel;

/// <summary>
/// Component to create an advanced bezel from a GemObject
/// </summary>
public class ArtisanAdvancedBezelComponent : GH_Component
{
    /// <summary>
    /// Input positions in registration order; SolveInstance also reads inputs 1 to 5 by literal
    /// index, so reordering the inputs means changing both.
    /// </summary>
    private const int InGem = 0;
    private const int InBezel = 1;
    private const int InCutters = 2;
    private const int InAirgaps = 3;
    private const int InComputationMode = 4;
    private const int InJson = 5;

    /// <summary>
    /// Output positions matching RegisterOutputParams.
    /// </summary>
    private const int OutBreps = 0;
    private const int OutJson = 1;

    public ArtisanAdvancedBezelComponent()
        : base("Advanced Bezel", "AdvancedBezel",
               "Creates an advanced bezel (free wall profile) from a GemObject", "Diamonds", "Gemsets")
    {
    }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        pManager.AddParameter(new Param_GemObject(), "Gem", "Gem", "Gem object to create the advanced bezel for", GH_ParamAccess.item);
        pManager.AddGenericParameter("Bezel", "Bezel", "Basic advanced bezel parameters (an Advanced Bezel - Parameters). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
        pManager.AddGenericParameter("Cutters", "Cutters", "Cutter parameters for the advanced bezel (an Advanced Bezel - Cutter Parameters). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
        pManager.AddGenericParameter("Airgaps", "Airgaps", "Airgap parameters for the advanced bezel (an Advanced Bezel - Airgap Parameters). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
        // The registered default is the text "RENDER", so an unwired mode input reads as RENDER.
        pManager.AddTextParameter("Computation Mode", "Computation Mode", "Computation mode: RENDER or MANUFACTURING. Defaults to RENDER.", GH_ParamAccess.item, ComputationMode.RENDER.ToString());
        pManager.AddTextParameter("JSON", "JSON", "JSON representation of an AdvancedBezel. The wall profile point list (ProfilePoints, relative DX/DY offsets with IsBreak flags) can only be edited through this input.", GH_ParamAccess.item);

        // All inputs but the gem are optional so the user can choose which ones to connect
        for (int i = 1; i <= 5; i++)
        {
            pManager[i].Optional = true;
        }
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddBrepParameter("Breps", "Breps", "Brep parts of the advanced bezel", GH_ParamAccess.list);
        pManager.AddGenericParameter("JSON", "JSON", "The advanced bezel values as built (reader-compatible keys). A Panel shows it as JSON.", GH_ParamAccess.item);
    }

    public override bool Read(GH_IO.Serialization.GH_IReader reader) =>
        Readers.Primary.ReaderIO.Read(this, reader, base.Read);

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        if (!ArtisanLicense.Require(this)) return;

        GH_GemObject gemGH = null;
        // The gem input is not optional, so a failed read ends the solve with no outputs.
        if (!DA.GetData(InGem, ref gemGH))
            return;

        // A wrapper that holds no GemObject is reported as an error, and nothing is output.
        GemObject gem = gemGH?.Value;
        if (gem == null)
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid GemObject");
            return;
        }

        Dictionary<string, object> bezelParams = null;
        Dictionary<string, object> cutterParams = null;
        Dictionary<string, object> airgapParams = null;
        string jsonString = null;

        GH_ObjectWrapper bezelGoo = null;
        // Anything on these inputs that is not a Dictionary<string, object> becomes null through
        // as and is ignored, just like an unwired input.
        if (DA.GetData<GH_ObjectWrapper>(1, ref bezelGoo))
            bezelParams = bezelGoo.Value as Dictionary<string, object>;

        GH_ObjectWrapper cutterGoo = null;
        if (DA.GetData<GH_ObjectWrapper>(2, ref cutterGoo))
            cutterParams = cutterGoo.Value as Dictionary<string, object>;

        GH_ObjectWrapper airgapGoo = null;
        if (DA.GetData<GH_ObjectWrapper>(3, ref airgapGoo))
            airgapParams = airgapGoo.Value as Dictionary<string, object>;

        // Optional; jsonString stays null when the input is unwired.
        DA.GetData(5, ref jsonString);

        ShapesKernel.Models.AdvancedBezel model = null;
        // Blank or whitespace-only JSON is skipped, so the default model below is used.
        if (!string.IsNullOrWhiteSpace(jsonString))
        {
            try
            {
                // The text "null" deserializes to null, which also falls through to the default
                // model.
                model = JsonConvert.DeserializeObject<ShapesKernel.Models.AdvancedBezel>(jsonString);
            }
            catch (Exception ex)
            {
                // Malformed JSON stops the solve with an error instead of silently using defaults.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Failed to parse JSON: {ex.Message}");
                return;
            }
        }

        // Used when no JSON is wired or it yields no model; the wall takes the default bezel
        // profile, and the airgaps and cutters each take the default closed profile.
        if (model == null)
        {
            // Built-in default profiles.
            var wallProfile = AssetsLocalService.GetDefaultAssetFor(TypeOfAssetBackend.BEZEL_PROFILE);
            var airgapProfile = AssetsLocalService.GetDefaultAssetFor(TypeOfAssetBackend.CLOSED_PROFILE);
            var cutProfile = AssetsLocalService.GetDefaultAssetFor(TypeOfAssetBackend.CLOSED_PROFILE);
            model = new ShapesKernel.Models.AdvancedBezel(wallProfile, airgapProfile, cutProfile);
        }

        model.SetGem(gem.Gem, false, false);

        // Overlay rule: each key present overwrites one property and absent keys keep their value.
        // Example: JSON Height 1.2 with a dictionary holding only width 0.8 builds Height 1.2 and
        // Width 0.8. The block is skipped when the model has no Parameters.
        if (bezelParams != null && model.Parameters != null)
        {
            var p = model.Parameters;
            if (bezelParams.ContainsKey("asset")) p.Profile = bezelParams["asset"] as Asset;
            if (bezelParams.ContainsKey("height")) p.Height = Convert.ToDouble(bezelParams["height"]);
            if (bezelParams.ContainsKey("width")) p.Width = Convert.ToDouble(bezelParams["width"]);
            if (bezelParams.ContainsKey("gemInside")) p.GemInside = Convert.ToDouble(bezelParams["gemInside"]);
            if (bezelParams.ContainsKey("girdleHeight")) p.GirdleHeight = Convert.ToDouble(bezelParams["girdleHeight"]);
            if (bezelParams.ContainsKey("girdleWidth")) p.GirdleWidth = Convert.ToDouble(bezelParams["girdleWidth"]);
            // Convert.ToInt32 rounds a boxed double to the nearest whole number, with halves going
            // to the even one: 2.5 becomes 2 and 3.5 becomes 4.
            if (bezelParams.ContainsKey("support")) p.Support = Convert.ToInt32(bezelParams["support"]);
            if (bezelParams.ContainsKey("supportWidth")) p.SupportWidth = Convert.ToDouble(bezelParams["supportWidth"]);
            if (bezelParams.ContainsKey("supportThickness")) p.SupportThickness = Convert.ToDouble(bezelParams["supportThickness"]);
            if (bezelParams.ContainsKey("filletRadius")) p.FilletRadius = Convert.ToDouble(bezelParams["filletRadius"]);
            if (bezelParams.ContainsKey("bezelMode")) p.BezelMode = Convert.ToInt32(bezelParams["bezelMode"]);
            if (bezelParams.ContainsKey("revolveAxisX")) p.RevolveAxisX = Convert.ToDouble(bezelParams["revolveAxisX"]);
            if (bezelParams.ContainsKey("revolveAxisY")) p.RevolveAxisY = Convert.ToDouble(bezelParams["revolveAxisY"]);
        }

        // The same overlay for cutters: JSON Cutters.Number 6 with a wired number 8 builds 8
        // cutters, and an unwired width keeps the JSON width.
        if (cutterParams != null && model.Cutters != null)
        {
            var c = model.Cutters;
            if (cutterParams.ContainsKey("asset")) c.Profile = cutterParams["asset"] as Asset;
            if (cutterParams.ContainsKey("enable")) c.Enable = Convert.ToBoolean(cutterParams["enable"]);
            if (cutterParams.ContainsKey("number")) c.Number = Convert.ToInt32(cutterParams["number"]);
            if (cutterParams.ContainsKey("width")) c.Width = Convert.ToDouble(cutterParams["width"]);
            if (cutterParams.ContainsKey("height")) c.Height = Convert.ToDouble(cutterParams["height"]);
            if (cutterParams.ContainsKey("rotation")) c.Rotation = Convert.ToDouble(cutterParams["rotation"]);
            if (cutterParams.ContainsKey("rotationV")) c.RotationV = Convert.ToDouble(cutterParams["rotationV"]);
            if (cutterParams.ContainsKey("rotationGlobal")) c.RotationGlobal = Convert.ToDouble(cutterParams["rotationGlobal"]);
            if (cutterParams.ContainsKey("moveInVertical")) c.MoveInVertical = Convert.ToDouble(cutterParams["moveInVertical"]);
        }

        // The same overlay for airgaps; it is skipped when the model has no AirGaps.
        if (airgapParams != null && model.AirGaps != null)
        {
            var a = model.AirGaps;
            if (airgapParams.ContainsKey("asset")) a.Profile = airgapParams["asset"] as Asset;
            if (airgapParams.ContainsKey("enable")) a.Enable = Convert.ToBoolean(airgapParams["enable"]);
            if (airgapParams.ContainsKey("number")) a.Number = Convert.ToInt32(airgapParams["number"]);
            if (airgapParams.ContainsKey("width")) a.Width = Convert.ToDouble(airgapParams["width"]);
            if (airgapParams.ContainsKey("height")) a.Height = Convert.ToDouble(airgapParams["height"]);
            if (airgapParams.ContainsKey("rotation")) a.Rotation = Convert.ToDouble(airgapParams["rotation"]);
            if (airgapParams.ContainsKey("rotationV")) a.RotationV = Convert.ToDouble(airgapParams["rotationV"]);
            if (airgapParams.ContainsKey("rotationGlobal")) a.RotationGlobal = Convert.ToDouble(airgapParams["rotationGlobal"]);
            if (airgapParams.ContainsKey("moveInVertical")) a.MoveInVertical = Convert.ToDouble(airgapParams["moveInVertical"]);
        }

        // The bezel is built in the gem's plane.
        Plane gemPlane = gem.Plane;

        string modeString = ComputationMode.RENDER.ToString();
        // When the input has data, GetData overwrites the RENDER default.
        DA.GetData(4, ref modeString);

        // The text is trimmed and matched without regard to case: " manufacturing " gives
        // MANUFACTURING. Any text that does not parse, or null, falls back to RENDER with no
        // message.
        if (!Enum.TryParse(modeString?.Trim(), true, out ComputationMode computationMode))
            computationMode = ComputationMode.RENDER;

        var breps = new List<Brep>();

        try
        {
            var bezelObj = new AdvancedBezelObject(model, gemPlane);
            // On success the whole bezel is one Brep. On failure, any partial Breps that came back
            // are still output, and a warning carries the error text or a generic boolean-failure
            // message.
            if (bezelObj.Compute(computationMode, out var singleBrep, out var resultBreps, out var error))
            {
                breps.Add(singleBrep);
            }
            else
            {
                if (resultBreps != null) breps.AddRange(resultBreps);
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, string.IsNullOrEmpty(error) ? "Advanced bezel boolean operation failed" : error);
            }
        }
        catch (Exception ex)
        {
            // An exception ends the solve with an error, and neither Breps nor JSON are output.
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Advanced bezel generation failed: {ex.Message}");
            return;
        }

        DA.SetDataList(OutBreps, breps);
        // Serialized after the overlays, so it shows the values actually built rather than the
        // JSON input as given.
        DA.SetData(OutJson, new GH_ParamsDictionary(AdvancedBezelGemsetBackendSerializer.ToDictionary(model)));
    }

    public override GH_Exposure Exposure => GH_Exposure.primary;

    protected override System.Drawing.Bitmap Icon => Properties.Resources.GEMSETTING_BEZEL_ADVANCED;

    /// <summary>
    /// Saved definitions refer to the component by this GUID, so it must stay fixed.
    /// </summary>
    public override Guid ComponentGuid => new Guid("3f8a1c6e-52d4-4b0f-9e7a-8c1d2b3a4f56");
}
