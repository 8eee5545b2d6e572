/*
 * Turns the wired bead inputs into a dictionary of overrides and outputs it wrapped in
 * GH_ParamsDictionary for the Bead component's Bead input. Keys are the names BeadComponent looks
 * up: profile, width, length, height, wallDistance, holeDiameter and radius. Unwired inputs add
 * nothing, so the output can be an empty dictionary.
 */
namespace ArtisanGrasshopper.Components.Accessories;

using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Objects;
using Properties;

/// <summary>
/// Values for the bead, to go on top of the <c>Bead Reader</c>'s JSON input. Only the inputs that are wired are
/// carried; its only output goes to the <c>Bead</c> input of the Bead component, on top of the JSON.
/// </summary>
public class BeadParametersComponent : GH_Component
{
    public BeadParametersComponent()
      : base("Bead Parameters", "Bead Params",
          "Define parameters for a Bead accessory",
          "Accessories", "Accessories")
    {
    }

    protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
    {
        // Each pManager index must match the position of the call just made, because SolveInstance
        // reads the inputs by the same numbers.
        pManager.AddTextParameter("Profile", "Profile", "Profile type (e.g. SQUARE, ROUND)", GH_ParamAccess.item); pManager[0].Optional = true;
        pManager.AddNumberParameter("Width", "Width", "Width of bead", GH_ParamAccess.item); pManager[1].Optional = true;
        pManager.AddNumberParameter("Length", "Length", "Length of bead", GH_ParamAccess.item); pManager[2].Optional = true;
        pManager.AddNumberParameter("Height", "Height", "Height of bead", GH_ParamAccess.item); pManager[3].Optional = true;
        pManager.AddNumberParameter("Wall Distance", "WallDist", "Wall distance of bead", GH_ParamAccess.item); pManager[4].Optional = true;
        pManager.AddNumberParameter("Hole Diameter", "HoleDia", "Hole diameter of bead", GH_ParamAccess.item); pManager[5].Optional = true;
        pManager.AddNumberParameter("Radius", "Radius", "Fillet radius of bead", GH_ParamAccess.item); pManager[6].Optional = true;
    }

    protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
    {
        pManager.AddGenericParameter("Bead Params", "Params", "Parameters for Bead component", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        if (!ArtisanLicense.Require(this)) return;

        // A fresh dictionary per solve keeps earlier keys from carrying over.
        Dictionary<string, object> paramsDictionary = new Dictionary<string, object>();

        // These starting values never reach the output; only values read from wired inputs are
        // added.
        string profile = "SQUARE";
        double width = 10.0;
        double length = 10.0;
        double height = 10.0;
        double wallDistance = 2.5;
        double holeDiameter = 3.0;
        double radius = 0.8;

        // An entry needs both a successful read and a connected source, so a value typed into the
        // input with no wire, such as a Width of 12, is dropped. Each key is added once at most,
        // so Add never meets a duplicate.
        if (DA.GetData(0, ref profile) && Params.Input[0].SourceCount > 0) paramsDictionary.Add("profile", profile);
        if (DA.GetData(1, ref width) && Params.Input[1].SourceCount > 0) paramsDictionary.Add("width", width);
        if (DA.GetData(2, ref length) && Params.Input[2].SourceCount > 0) paramsDictionary.Add("length", length);
        if (DA.GetData(3, ref height) && Params.Input[3].SourceCount > 0) paramsDictionary.Add("height", height);
        if (DA.GetData(4, ref wallDistance) && Params.Input[4].SourceCount > 0) paramsDictionary.Add("wallDistance", wallDistance);
        if (DA.GetData(5, ref holeDiameter) && Params.Input[5].SourceCount > 0) paramsDictionary.Add("holeDiameter", holeDiameter);
        if (DA.GetData(6, ref radius) && Params.Input[6].SourceCount > 0) paramsDictionary.Add("radius", radius);

        // The dictionary is wrapped so it can leave through the generic output.
        DA.SetData(0, new GH_ParamsDictionary(paramsDictionary));
    }

    protected override System.Drawing.Bitmap Icon => Resources.BEAD__PARAMETERS;

    /// <summary>
    /// Saved definitions find this component by its GUID, so it must stay fixed.
    /// </summary>
    public override Guid ComponentGuid => new Guid("C7D2C2F1-7F35-4D9F-823B-6A81F4D23AA1");

    /// <summary>
    /// Exposed as obscure, while the Bead component it feeds is primary.
    /// </summary>
    public override GH_Exposure Exposure => GH_Exposure.obscure;
}
