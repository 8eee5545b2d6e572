/*
 * Turns whichever inputs are wired into a dictionary of bail overrides and outputs it wrapped in
 * GH_ParamsDictionary. Each key is the camel-case name that ArtisanBailComponent looks up. An
 * input contributes only when it has a connected source, so the downstream bail changes only those
 * fields. With nothing wired the output is an empty dictionary.
 */
namespace ArtisanGrasshopper.Components.Accessories;

using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Objects;
using Properties;

/// <summary>
/// Values for the bail, to go on top of the <c>Bail Reader</c>'s JSON input. Only the inputs that are wired are
/// carried; its only output goes to the <c>Bail</c> input of the Bail component, on top of the JSON.
/// </summary>
public class BailParametersComponent : GH_Component
{
    public BailParametersComponent()
      : base("Bail Parameters", "Bail Params",
          "Define parameters for a Bail accessory",
          "Accessories", "Accessories")
    {
    }

    protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
    {
        // Every input is optional. Each pManager index must equal the position of the call just
        // made, and SolveInstance reads the same slots by these numbers.
        pManager.AddNumberParameter("Diameter Top", "DTop", "Top diameter of the bail", GH_ParamAccess.item); pManager[0].Optional = true;
        pManager.AddNumberParameter("Diameter Bottom", "DBot", "Bottom diameter of the bail", GH_ParamAccess.item); pManager[1].Optional = true;
        pManager.AddNumberParameter("Distance", "Dist", "Distance between bail loops", GH_ParamAccess.item); pManager[2].Optional = true;
        pManager.AddBooleanParameter("Torus Enable", "TorusE", "Enable torus", GH_ParamAccess.item); pManager[3].Optional = true;
        pManager.AddNumberParameter("Torus Thickness", "TorusThk", "Thickness of torus", GH_ParamAccess.item); pManager[4].Optional = true;
        pManager.AddNumberParameter("Torus Diameter", "TorusDia", "Diameter of torus", GH_ParamAccess.item); pManager[5].Optional = true;
        pManager.AddNumberParameter("Torus Overlap", "TorusOvl", "Overlapping distance of torus", GH_ParamAccess.item); pManager[6].Optional = true;
        pManager.AddNumberParameter("Torus Rotation", "TorusRot", "Rotation of torus", GH_ParamAccess.item); pManager[7].Optional = true;
        pManager.AddNumberParameter("Starting On Top", "STop", "Starting point on top", GH_ParamAccess.item); pManager[8].Optional = true;
        pManager.AddNumberParameter("Starting On Bottom", "SBot", "Starting point on bottom", GH_ParamAccess.item); pManager[9].Optional = true;
        pManager.AddNumberParameter("Curve Tension", "Tens", "Curve tension of the bail", GH_ParamAccess.item); pManager[10].Optional = true;
        // Top Profile is a text input, so its entry holds a string.
        pManager.AddTextParameter("Top Profile", "Profile", "Bail profile type", GH_ParamAccess.item); pManager[11].Optional = true;
    }

    protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
    {
        pManager.AddGenericParameter("Bail Params", "Params", "Parameters for Bail component", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        if (!ArtisanLicense.Require(this)) return;

        // A fresh dictionary is built on every solve, so keys from an earlier run never carry
        // over.
        Dictionary<string, object> paramsDictionary = new Dictionary<string, object>();

        // These starting values never reach the output. An entry is added only when GetData
        // succeeds and the input has a source, and then the value read replaces the starting one.
        double diameterTop = 1.0;
        double diameterBottom = 1.0;
        double distance = 2.0;
        bool torusEnable = false;
        double torusThickness = 0.3;
        double torusDiameter = 1.5;
        double torusOverlappingDistance = 0.1;
        double torusRotation = 0.0;
        double startingOnTop = 0.0;
        double startingOnBottom = 0.0;
        double curveTension = 0.5;
        string topProfile = "DEFAULT";

        // Both tests are needed: SourceCount > 0 drops a value typed into the input itself with no
        // wire, so a Diameter Top of 2.0 set internally is not carried. Each key is added at most
        // once per solve, so Add never meets a duplicate.
        if (DA.GetData(0, ref diameterTop) && Params.Input[0].SourceCount > 0) paramsDictionary.Add("diameterTop", diameterTop);
        if (DA.GetData(1, ref diameterBottom) && Params.Input[1].SourceCount > 0) paramsDictionary.Add("diameterBottom", diameterBottom);
        if (DA.GetData(2, ref distance) && Params.Input[2].SourceCount > 0) paramsDictionary.Add("distance", distance);
        if (DA.GetData(3, ref torusEnable) && Params.Input[3].SourceCount > 0) paramsDictionary.Add("torusEnable", torusEnable);
        if (DA.GetData(4, ref torusThickness) && Params.Input[4].SourceCount > 0) paramsDictionary.Add("torusThickness", torusThickness);
        if (DA.GetData(5, ref torusDiameter) && Params.Input[5].SourceCount > 0) paramsDictionary.Add("torusDiameter", torusDiameter);
        if (DA.GetData(6, ref torusOverlappingDistance) && Params.Input[6].SourceCount > 0) paramsDictionary.Add("torusOverlappingDistance", torusOverlappingDistance);
        if (DA.GetData(7, ref torusRotation) && Params.Input[7].SourceCount > 0) paramsDictionary.Add("torusRotation", torusRotation);
        if (DA.GetData(8, ref startingOnTop) && Params.Input[8].SourceCount > 0) paramsDictionary.Add("startingOnTop", startingOnTop);
        if (DA.GetData(9, ref startingOnBottom) && Params.Input[9].SourceCount > 0) paramsDictionary.Add("startingOnBottom", startingOnBottom);
        if (DA.GetData(10, ref curveTension) && Params.Input[10].SourceCount > 0) paramsDictionary.Add("curveTension", curveTension);
        if (DA.GetData(11, ref topProfile) && Params.Input[11].SourceCount > 0) paramsDictionary.Add("topProfile", topProfile);

        // The dictionary is wrapped so it can leave through the generic output.
        DA.SetData(0, new GH_ParamsDictionary(paramsDictionary));
    }

    /// <summary>
    /// The resource bitmap is returned as is, without the 24×24 resize the Bail component does.
    /// </summary>
    protected override System.Drawing.Bitmap Icon => Resources.BAIL_PARAMETERS;

    /// <summary>
    /// Saved definitions find this component by its GUID, so it must stay fixed.
    /// </summary>
    public override Guid ComponentGuid => new Guid("B7C0D6E8-5A3D-41AA-BB1A-91E3F10A9D11");

    /// <summary>
    /// Exposed as obscure, while the Bail component it feeds is primary.
    /// </summary>
    public override GH_Exposure Exposure => GH_Exposure.obscure;
}
