/*
 * Builds the parameter set for one rail of an advanced basket as a string-keyed dictionary,
 * wrapped in a GH_ParamsDictionary for the basket component's Rails list. Each of the 18 optional
 * inputs is read by index and stored under a fixed key only when it has a wired source, so unset
 * settings are absent rather than zero. Text inputs are trimmed and dropped when blank, the
 * profile is kept as an Asset, and the Gems list is collected through RecordInput.Sections.
 * Loading a saved definition goes through ReaderIO.Read, which receives the base reader as a
 * delegate.
 */
using System;
using System.Drawing;
using GH_IO.Serialization;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ShapesKernel.Models;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Components.Util;
using ArtisanGrasshopper.Objects;

namespace ArtisanGrasshopper.Components.Gemsets.AdvancedBasket;

public class AdvancedBasketRailParametersComponent : GH_Component
{
    public AdvancedBasketRailParametersComponent()
        : base(
            "Advanced Basket - Rail Parameters",
            "AB Rail",
            "Define ONE rail of an advanced basket. Wire several of these into the Rails list input of the Advanced Basket component.",
            "Diamonds",
            "Gemsets") { }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        pManager.AddTextParameter("Mode", "Mode", "Rail mode: ROUND, CUSTOM or SQUARE", GH_ParamAccess.item);
        pManager.AddNumberParameter("Position", "Position", "Vertical position of the rail under the girdle", GH_ParamAccess.item);
        pManager.AddNumberParameter("Width", "Width", "Rail profile width", GH_ParamAccess.item);
        pManager.AddNumberParameter("Height", "Height", "Rail profile height", GH_ParamAccess.item);
        pManager.AddNumberParameter("Under Girdle", "Under Girdle", "Distance of the rail under the gem girdle", GH_ParamAccess.item);
        pManager.AddNumberParameter("Rotation", "Rotation", "Rotation of the rail profile (degrees)", GH_ParamAccess.item);
        pManager.AddNumberParameter("Bend Height", "Bend Height", "Height of the rail bend", GH_ParamAccess.item);
        pManager.AddNumberParameter("Bend Rotation", "Bend Rotation", "Rotation of the rail bend (degrees)", GH_ParamAccess.item);
        pManager.AddNumberParameter("Gem Size Percentage", "Gem Size %", "Rail size as a percentage of the gem size", GH_ParamAccess.item);
        pManager.AddNumberParameter("Fillet Radius", "Fillet Radius", "Fillet radius of the rail profile corners", GH_ParamAccess.item);
        pManager.AddNumberParameter("Offset Y", "Offset Y", "Shifts the whole rail along the local Y axis (0 = centered on the gem)", GH_ParamAccess.item);
        pManager.AddTextParameter("Creation Mode", "Creation Mode", "Rail creation mode: SWEEP or REVOLVE", GH_ParamAccess.item);
        pManager.AddTextParameter("Profile Position", "Profile Position", "Custom profile orientation: FRONT or SIDE", GH_ParamAccess.item);
        pManager.AddTextParameter("Profile Mirror", "Profile Mirror", "Custom profile mirroring: NONE or MIRROR", GH_ParamAccess.item);
        pManager.AddGenericParameter("Profile", "Profile", "Closed profile asset for CUSTOM mode", GH_ParamAccess.item);
        pManager.AddBooleanParameter("Chamfer", "Chamfer", "Carves the gem seat into the rail (boolean with the gem cutter, like the Basket's upper rail)", GH_ParamAccess.item);
        pManager.AddNumberParameter("Chamfer Offset", "Chamfer Offset", "Shifts the chamfer cutter outward (+) / inward (-) from the gem", GH_ParamAccess.item);
        pManager.AddGenericParameter("Gems", "Gems",
            "Gems on the outer face of this rail, between the prongs: wire a Basket - Rail Gems (a Cathedral - Gem Drill adds the drills: several wires merge). " +
            "Flush, Prongs, Prongs with Channel or Scalloped. Every free stretch between prongs takes the stones that fit: Angle, Distribution and Number of gems are not used. " +
            "The rail then has the square section whatever its Mode, and grows to what the stones need when it is smaller. A bent rail (Bend Height) takes none.",
            GH_ParamAccess.list);

        // The bound of 17 is the last index, the Gems list, so all 18 inputs become optional.
        for (int i = 0; i <= 17; i++) pManager[i].Optional = true;
    }

    /// <summary>
    /// The value returned by ReaderIO.Read, not a direct call to base.Read, is what reports whether
    /// loading succeeded.
    /// </summary>
    public override bool Read(GH_IReader reader) => ReaderIO.Read(this, reader, base.Read);

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddGenericParameter("Rail Parameters", "Rail", "Parameters of one advanced basket rail", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        // When the license check fails, the solve returns before any output is set.
        if (!ArtisanLicense.Require(this)) return;

        var attributes = new System.Collections.Generic.Dictionary<string, object>();
        double number = 0;
        string text = null;

        void Apply(int index, string key)
        {
            // The SourceCount test drops values that come only from an unwired input's persistent
            // data. The shared number is read only right after GetData succeeds.
            if (DA.GetData(index, ref number) && Params.Input[index].SourceCount > 0)
                attributes[key] = number;
        }

        void ApplyText(int index, string key)
        {
            // Clearing text starts each call without the string read by the previous text input.
            text = null;
            // Stored text is only trimmed, not validated or case-folded. For example, " sweep " is
            // stored as "sweep", not as SWEEP, and any other word passes through as well.
            if (DA.GetData(index, ref text) && Params.Input[index].SourceCount > 0 && !string.IsNullOrWhiteSpace(text))
                attributes[key] = text.Trim();
        }

        ApplyText(0, "mode");
        Apply(1, "position");
        Apply(2, "width");
        Apply(3, "height");
        Apply(4, "underGirdle");
        Apply(5, "rotation");
        Apply(6, "bendHeight");
        Apply(7, "bendRotation");
        Apply(8, "gemSizePercentage");
        Apply(9, "filletRadius");
        Apply(10, "offsetY");
        ApplyText(11, "creationMode");
        ApplyText(12, "profilePosition");
        ApplyText(13, "profileMirror");

        GH_ObjectWrapper wrapper = null;
        // Once this input is wired, the profile key is always written, and a value that is not an
        // Asset is stored as null.
        if (DA.GetData(14, ref wrapper) && Params.Input[14].SourceCount > 0)
        {
            Asset profile = wrapper?.Value as Asset;
            attributes["profile"] = profile;
        }

        {
            // The inner braces scope chamfer to this one read. A boolean cannot go through the
            // number or text helpers, so it is handled inline with the same SourceCount guard.
            bool chamfer = false;
            if (DA.GetData(15, ref chamfer) && Params.Input[15].SourceCount > 0)
                attributes["chamfer"] = chamfer;
        }
        // Chamfer Offset is stored whenever it is wired, whether or not Chamfer is set.
        Apply(16, "chamferOffset");

        // A null result from RecordInput.Sections leaves the gems key out of the dictionary
        // entirely.
        var gems = RecordInput.Sections(this, DA, 17);
        if (gems != null) attributes["gems"] = gems;

        DA.SetData(0, new GH_ParamsDictionary(attributes));
    }

    /// <summary>
    /// Obscure exposure places this helper in the less prominent part of the component's toolbar
    /// panel.
    /// </summary>
    public override GH_Exposure Exposure => GH_Exposure.obscure;

    protected override Bitmap Icon => Properties.Resources.ADVANCED_BASKET;

    /// <summary>
    /// Grasshopper matches saved definitions to components by this GUID, so changing it would stop
    /// existing files from loading this component.
    /// </summary>
    public override Guid ComponentGuid => new("1b8d5e62-9f47-4a3c-b7e0-6c2a94d8f135");
}
