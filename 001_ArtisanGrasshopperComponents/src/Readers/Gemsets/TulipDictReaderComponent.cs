/*
 * Takes a dictionary of tulip settings and splits out its number, thickness and height.
 * SolveInstance accepts only a Dictionary<string, object> inside a GH_ObjectWrapper and converts
 * it to a Newtonsoft JObject. It sets each output only when its key is present.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json.Linq;

namespace ArtisanGrasshopper.Components.Readers.Gemsets;

/// <summary>
/// Reads standard tulip parameters from a dictionary.
/// </summary>
public class TulipDictReaderComponent : GH_Component
{
    /// <summary>
    /// Initializes a new instance of the <see cref="TulipDictReaderComponent"/> class.
    /// </summary>
    public TulipDictReaderComponent()
        : base("Tulip Reader", "TulipReader",
            "Reads a Tulip dictionary and outputs its standard values.",
            "Readers", "Gemsets")
    {
    }

    /// <inheritdoc />
    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        pManager.AddGenericParameter("Tulip Dictionary", "TulipDict", "Dictionary with tulip parameters.", GH_ParamAccess.item);
    }

    /// <inheritdoc />
    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddIntegerParameter("Number", "Number", "Tulip number.", GH_ParamAccess.item);
        pManager.AddNumberParameter("Thickness", "Thickness", "Tulip thickness.", GH_ParamAccess.item);
        pManager.AddNumberParameter("Height", "Height", "Tulip height.", GH_ParamAccess.item);
    }

    /// <inheritdoc />
    protected override void SolveInstance(IGH_DataAccess DA)
    {
        // When Require returns false, nothing is read and every output stays empty.
        if (!ArtisanLicense.Require(this)) return;
        GH_ObjectWrapper goo = null;
        // A missing input or a null wrapped value stops the solve with the first warning.
        if (!DA.GetData(0, ref goo) || goo?.Value == null)
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No tulip dictionary provided.");
            return;
        }
        // Any wrapped value that is not this exact dictionary type is refused with the second
        // warning.
        if (goo.Value is not Dictionary<string, object> dict)
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Input is not a dictionary.");
            return;
        }
        // The JObject lets Value<T> convert between types, so a tulip_height stored as the integer
        // 2 reads out as 2.0.
        JObject json = JObject.FromObject(dict);

        // Keys are tested one by one: a dictionary with only tulip_number fills output 0 and
        // leaves thickness and height empty.
        if (json["tulip_number"] != null)
            DA.SetData(0, json.Value<int>("tulip_number"));
        if (json["tulip_thickness"] != null)
            DA.SetData(1, json.Value<double>("tulip_thickness"));
        if (json["tulip_height"] != null)
            DA.SetData(2, json.Value<double>("tulip_height"));
    }

    /// <inheritdoc />
    public override GH_Exposure Exposure => GH_Exposure.hidden;

    /// <inheritdoc />
    protected override Bitmap Icon => Properties.Resources.GEMSETING_TULIP;

    /// <inheritdoc />
    public override Guid ComponentGuid => new Guid("d1b2c3d4-e5f6-4a7b-8c9d-0e1f2a3b4b5e");
}
