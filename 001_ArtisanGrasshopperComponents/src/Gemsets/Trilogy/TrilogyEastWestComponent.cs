/*
 * Builds the metal baskets for a three-stone set (a centre gem and two side gems) and reports what
 * was built. SolveInstance reads the gems, the prong and rail dictionary lists and the optional
 * JSON. It starts from the model in the JSON, or a new default model, and applies the wired lists
 * on top. Side baskets get their own lists only when a Side input is wired. A
 * TrilogyEastWestObject then computes breps and placed gems from the model and the three gem
 * planes. A summary dictionary of counts goes to the JSON output.
 */
using System;
using System.Collections.Generic;
using ArtisanGrasshopper.Components.Assets;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Objects;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json;
using Rhino.Geometry;
using ShapesKernel.Gems;
using ShapesKernel.Models;
using ShapesKernel.Objects;

namespace ArtisanGrasshopper.Components.Gemsets.Trilogy;

public class TrilogyEastWestComponent : GH_Component
{
    /// <summary>
    /// input indices in registration order; they must match the order of the Add calls in
    /// RegisterInputParams, since every value is read back by index.
    /// </summary>
    private const int InGems = 0;
    private const int InProngs = 1;
    private const int InRails = 2;
    private const int InSideProngs = 3;
    private const int InSideRails = 4;
    private const int InRailProfile = 5;
    private const int InComputationMode = 6;
    private const int InJson = 7;

    /// <summary>
    /// output indices, in the order RegisterOutputParams adds them.
    /// </summary>
    private const int OutBreps = 0;
    private const int OutGems = 1;
    private const int OutJson = 2;

    public TrilogyEastWestComponent()
        : base("Trilogy East West", "Trilogy East West",
            "Advanced baskets over a three stones set (center gem + two side gems). Prong and rail params come from the Advanced Basket params components, one dictionary per prong / rail.",
            "Diamonds", "Gemsets - Trilogy")
    {
    }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        pManager.AddParameter(new Param_GemObject(), "Gems", "Gems", "The three gems of the set: center, side A, side B", GH_ParamAccess.list);
        pManager.AddGenericParameter("Prongs", "Prongs", "Centre basket prongs, one dictionary each (Advanced Basket - Prong Parameters). When wired, this list replaces the prong list coming from the JSON input.", GH_ParamAccess.list);
        pManager.AddGenericParameter("Rails", "Rails", "Centre basket rails, one dictionary each (Advanced Basket - Rail Parameters). When wired, this list replaces the rail list coming from the JSON input.", GH_ParamAccess.list);
        pManager.AddGenericParameter("Side Prongs", "Side Prongs", "Side baskets prongs. Wiring any Side input enables side edition; otherwise the sides copy the centre", GH_ParamAccess.list);
        pManager.AddGenericParameter("Side Rails", "Side Rails", "Side baskets rails", GH_ParamAccess.list);
        pManager.AddGenericParameter("Rail Profile", "Rail Profile", "Closed profile Asset for the rails. Default: 'Square rounded corners'", GH_ParamAccess.item);
        pManager.AddTextParameter("Computation Mode", "Mode", "RENDER or MANUFACTURING", GH_ParamAccess.item, @"RENDER");
        pManager.AddTextParameter("JSON", "JSON", "JSON representation of a TrilogyEastWest", GH_ParamAccess.item);

        // indices 1 to 5 are Prongs through Rail Profile; Gems stays required and Computation Mode
        // falls back to its RENDER default.
        for (var i = 1; i <= 5; i++) pManager[i].Optional = true;
        // index 7 is the JSON input, so a model can be built with no JSON at all.
        pManager[7].Optional = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddBrepParameter("Breps", "Breps", "Basket breps", GH_ParamAccess.list);
        pManager.AddGenericParameter("Gems", "Gems", "The gems as placed by the set", GH_ParamAccess.list);
        pManager.AddGenericParameter("JSON", "JSON", "The trilogy east west values as built (reader-compatible keys). A Panel shows it as JSON.", GH_ParamAccess.item);
    }

    public override bool Read(GH_IO.Serialization.GH_IReader reader)
    {
        // base.Read is passed in rather than called here, so ReaderIO decides when the standard
        // Grasshopper reading runs.
        return ReaderIO.Read(this, reader, base.Read);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        // a failed license check stops the solve before any input is read, so no outputs are set.
        if (!ArtisanLicense.Require(this)) return;

        // the three gems supply the planes the object is built on; if they can't be read, the
        // solve stops here.
        if (!TrilogyShared.ReadGems(this, DA, InGems, out var gemCenter, out var gemA, out var gemB)) return;
        var prongs = TrilogyShared.ReadDictList(DA, InProngs);
        var rails = TrilogyShared.ReadDictList(DA, InRails);
        var sideProngs = TrilogyShared.ReadDictList(DA, InSideProngs);
        var sideRails = TrilogyShared.ReadDictList(DA, InSideRails);

        GH_ObjectWrapper profileWrapper = null;
        // an unwired input and a wired value that is not an Asset both give null, and both fall
        // back to the default profile below.
        var profileObj = DA.GetData(InRailProfile, ref profileWrapper)
            ? profileWrapper?.Value as Asset
            : null;
        profileObj ??= TrilogyShared.DefaultRailProfile();

        string json = null;
        DA.GetData(InJson, ref json);
        var mode = TrilogyShared.ReadMode(DA, InComputationMode);

        TrilogyEastWest model = null;
        // a blank or whitespace-only string counts as no JSON; a malformed string stops the solve
        // with an error instead of falling back to defaults.
        if (!string.IsNullOrWhiteSpace(json))
        {
            try
            {
                model = JsonConvert.DeserializeObject<TrilogyEastWest>(json);
            }
            catch (Exception ex)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Failed to parse JSON: {ex.Message}");
                return;
            }
        }

        // covers no JSON and JSON that deserialises to null, such as the literal null.
        model ??= new TrilogyEastWest();

        // the prongs / rails wired feed the centre basket (they replace the JSON lists)
        TrilogyShared.ApplyBasket(model.Center, prongs, rails, profileObj);

        // wiring any of the Side inputs turns the side edition on
        if (Params.Input[InSideProngs].SourceCount > 0 || Params.Input[InSideRails].SourceCount > 0)
        {
            // nothing here sets SideEdition back to false, so a true value read from the JSON
            // survives when no side input is wired.
            model.SideEdition = true;
            TrilogyShared.ApplyBasket(model.Sides, sideProngs, sideRails, profileObj);
        }
        else
        {
            // unwired sides still receive the rail profile, but with no wired prong or rail lists.
            TrilogyShared.ApplyBasket(model.Sides, null, null, profileObj);
        }

        TrilogyEastWestObject obj;
        Brep[] breps = null;
        GemObject[] gems = null;
        string error = null;
        try
        {
            obj = new TrilogyEastWestObject(model, gemCenter, gemCenter.Plane, gemA, gemA.Plane, gemB, gemB.Plane);
            // a false result with an empty error string adds no message, and the outputs below are
            // still set from whatever Compute left in breps and gems.
            if (!obj.Compute(mode, ref breps, ref gems, ref error) && !string.IsNullOrEmpty(error))
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, error);
        }
        catch (Exception e)
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Trilogy east west generation failed: {e.Message}");
            return;
        }

        DA.SetDataList(OutBreps, breps);
        DA.SetDataList(OutGems, TrilogyShared.WrapGems(gems));

        // each count falls back to 0 when its array is null; the side counts come from
        // EffectiveSides rather than Sides.
        var dictionary = new Dictionary<string, object>
        {
            ["trilogy_east_west_side_edition"] = model.SideEdition,
            ["trilogy_east_west_center_prongs"] = model.Center.Prongs?.Length ?? 0,
            ["trilogy_east_west_center_rails"] = model.Center.Rails?.Length ?? 0,
            ["trilogy_east_west_sides_prongs"] = model.EffectiveSides.Prongs?.Length ?? 0,
            ["trilogy_east_west_sides_rails"] = model.EffectiveSides.Rails?.Length ?? 0
        };
        DA.SetData(OutJson, new GH_ParamsDictionary(dictionary));
    }

    public override GH_Exposure Exposure => GH_Exposure.primary;
    protected override System.Drawing.Bitmap Icon => Properties.Resources.GEMSET_TRILOGY_EAST_WEST;
    public override Guid ComponentGuid => new("9E2B7D41-5C8A-4F36-A1D7-3B6E8C0F2A52");
}
