/*
 * Reads a halo settings dictionary in Grasshopper and splits it into five channel outputs, one
 * text and four numbers. Unlike the spec-driven readers, it registers its own input and outputs
 * and looks up fixed halo_channel_ keys itself. SolveInstance does all the work after a license
 * check.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ArtisanGrasshopper.Properties;
using Newtonsoft.Json.Linq;

namespace ArtisanGrasshopper.Components.Readers.Gemsets;

public class HaloDictReaderComponent : GH_Component
{
    public HaloDictReaderComponent() : base("Halo Reader", "HaloReader", "Reads a Halo dictionary and outputs its standard values.", "Readers", "Gemsets") { }

    protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
    {
        pManager.AddGenericParameter("Halo Dictionary", "HaloDict", "Dictionary with halo parameters.", GH_ParamAccess.item);
    }

    protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
    {
        pManager.AddTextParameter("Channel Profile", "ChannelProfile", "Halo channel profile.", GH_ParamAccess.item);
        pManager.AddNumberParameter("Channel Height", "ChannelHeight", "Halo channel height.", GH_ParamAccess.item);
        pManager.AddNumberParameter("Channel Width", "ChannelWidth", "Halo channel width.", GH_ParamAccess.item);
        pManager.AddNumberParameter("Channel Inner Height", "ChannelInnerHeight", "Halo channel inner height.", GH_ParamAccess.item);
        pManager.AddNumberParameter("Channel Inner Width", "ChannelInnerWidth", "Halo channel inner width.", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        // Returns before touching the input when the license check fails, leaving every output
        // empty.
        if (!ArtisanLicense.Require(this)) return;
        GH_ObjectWrapper? input = null;
        // A missing item and a wrapper holding null both end here with a warning rather than a
        // conversion error.
        if (!DA.GetData(0, ref input) || input?.Value == null)
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No halo dictionary provided.");
            return;
        }
        // Only a Dictionary<string, object?> passes this test; a JSON string, a JObject or another
        // dictionary type gets this warning.
        if (input.Value is not Dictionary<string, object?> d)
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Input is not a dictionary.");
            return;
        }

        // Converting to a JObject lets Value<T> coerce each entry, so a number stored as an int
        // still comes out as a double.
        var obj = JObject.FromObject(d);
        // Each output is set only when its key exists. An absent key leaves that output empty
        // rather than zero.
        if (obj["halo_channel_profile"]       is not null) DA.SetData(0, obj.Value<string>("halo_channel_profile"));
        if (obj["halo_channel_height"]        is not null) DA.SetData(1, obj.Value<double>("halo_channel_height"));
        if (obj["halo_channel_width"]         is not null) DA.SetData(2, obj.Value<double>("halo_channel_width"));
        if (obj["halo_channel_inner_height"]  is not null) DA.SetData(3, obj.Value<double>("halo_channel_inner_height"));
        if (obj["halo_channel_inner_width"]   is not null) DA.SetData(4, obj.Value<double>("halo_channel_inner_width"));
    }

    /// <summary>
    /// Hidden keeps the component off the toolbar, while files that already contain it still load.
    /// </summary>
    public override GH_Exposure Exposure => GH_Exposure.hidden;
    protected override Bitmap Icon => Resources.G4_06_DIAMOND_HALO;
    public override Guid ComponentGuid => new Guid("b1b2c3d4-e5f6-4a7b-8c9d-0e1f2a3b4b5e");
}
