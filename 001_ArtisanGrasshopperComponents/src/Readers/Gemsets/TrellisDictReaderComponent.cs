/*
 * Takes a dictionary of trellis settings and splits out four top-profile values. SolveInstance
 * accepts only a Dictionary<string, object> inside a GH_ObjectWrapper and converts it to a
 * Newtonsoft JObject. It fills each output only when its key is present, so missing keys leave
 * outputs empty rather than failing the solve.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json.Linq;

namespace ArtisanGrasshopper.Components.Readers.Gemsets;

/// <summary>
/// Reads standard trellis parameters from a dictionary.
/// </summary>
public class TrellisDictReaderComponent : GH_Component
{
    /// <summary>
    /// Initializes a new instance of the <see cref="TrellisDictReaderComponent"/> class.
    /// </summary>
    public TrellisDictReaderComponent()
        : base("Trellis Reader", "TrellisReader",
            "Reads a Trellis dictionary and outputs its standard values.",
            "Readers", "Gemsets")
    {
    }

    /// <inheritdoc />
    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        pManager.AddGenericParameter("Trellis Dictionary", "TrellisDict", "Dictionary with trellis parameters.", GH_ParamAccess.item);
    }

    /// <inheritdoc />
    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddTextParameter("Top Profile", "TopProfile", "Trellis top profile.", GH_ParamAccess.item);
        pManager.AddNumberParameter("Top Profile Height", "TopProfileHeight", "Trellis top profile height.", GH_ParamAccess.item);
        pManager.AddNumberParameter("Top Profile Width", "TopProfileWidth", "Trellis top profile width.", GH_ParamAccess.item);
        pManager.AddBooleanParameter("Top Profile Gem Inside", "TopProfileGemInside", "Trellis top profile gem inside.", GH_ParamAccess.item);
    }

    /// <inheritdoc />
    protected override void SolveInstance(IGH_DataAccess DA)
    {
        // When the license check fails, the component stops before reading its input.
        if (!ArtisanLicense.Require(this)) return;
        // A missing input or a wrapper with a null value stops the solve with the first warning.
        GH_ObjectWrapper goo = null;
        if (!DA.GetData(0, ref goo) || goo?.Value == null)
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No trellis dictionary provided.");
            return;
        }
        // Only this exact dictionary type is accepted; any other wrapped value gives the second
        // warning.
        if (goo.Value is not Dictionary<string, object> dict)
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Input is not a dictionary.");
            return;
        }
        // Converting to a JObject lets Value<T> change the stored type, so an integer width of 3
        // comes out as 3.0 on the number output.
        JObject json = JObject.FromObject(dict);

        // Each key is tested on its own: a dictionary holding only trellis_top_profile_width fills
        // output 2 and leaves the other three empty.
        if (json["trellis_top_profile"] != null)
            DA.SetData(0, json.Value<string>("trellis_top_profile"));
        if (json["trellis_top_profile_height"] != null)
            DA.SetData(1, json.Value<double>("trellis_top_profile_height"));
        if (json["trellis_top_profile_width"] != null)
            DA.SetData(2, json.Value<double>("trellis_top_profile_width"));
        if (json["trellis_top_profile_gem_inside"] != null)
            DA.SetData(3, json.Value<bool>("trellis_top_profile_gem_inside"));
    }

    /// <inheritdoc />
    public override GH_Exposure Exposure => GH_Exposure.hidden;

    /// <inheritdoc />
    protected override Bitmap Icon => Properties.Resources.GEMSETING_TRELLIS;

    /// <inheritdoc />
    public override Guid ComponentGuid => new Guid("c1b2c3d4-e5f6-4a7b-8c9d-0e1f2a3b4b5e");
}
