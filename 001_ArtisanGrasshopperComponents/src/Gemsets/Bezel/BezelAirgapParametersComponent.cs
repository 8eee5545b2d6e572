using Grasshopper.Kernel;
using ShapesKernel.Models;
using ShapesKernel.Serializers.Backend;
using ArtisanGrasshopper.Components.Assets;
using System;
using System.Collections.Generic;
using Grasshopper.Kernel.Types;
using ArtisanGrasshopper.Objects;


namespace ArtisanGrasshopper.Components.Gemsets.Bezel;

/// <summary>
/// Component that collects bezel air-gap overrides into a dictionary; every key is optional and
/// present only when its input is wired.
/// </summary>
public class BezelAirgapParametersComponent : GH_Component
{
    /// <summary>
    /// Initializes a new instance of the BezelAirgapParametersComponent class.
    /// </summary>
    public BezelAirgapParametersComponent()
      : base("Bezel - Airgap Parameters", "Bezel Airgaps",
          "Define the airgap parameters for a bezel",
          "Diamonds", "Gemsets")
    {
    }

    /// <summary>
    /// Registers all the input parameters for this component.
    /// </summary>
    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        pManager.AddBooleanParameter("Enable", "Enable", "Enable airgaps. Not wired = the bezel keeps its own value.", GH_ParamAccess.item);
        pManager.AddTextParameter("Profile", "Profile", "Airgap profile: HEART, SQUARE or ROUNDED_SQUARE. Not wired = the bezel keeps its own profile.", GH_ParamAccess.item);
        pManager.AddIntegerParameter("Number", "Number", "Number of airgaps. Not wired = the bezel keeps its own value.", GH_ParamAccess.item);
        pManager.AddNumberParameter("Width", "Width", "Airgap width. Not wired = the bezel keeps its own value.", GH_ParamAccess.item);
        pManager.AddNumberParameter("Height", "Height", "Airgap height. Not wired = the bezel keeps its own value.", GH_ParamAccess.item);
        pManager.AddNumberParameter("Rotation", "Rotation", "Rotation. Not wired = the bezel keeps its own value.", GH_ParamAccess.item);
        pManager.AddNumberParameter("Rotation V", "RotationV", "Vertical rotation. Not wired = the bezel keeps its own value.", GH_ParamAccess.item);
        pManager.AddNumberParameter("Rotation Global", "RotationGlobal", "Global rotation. Not wired = the bezel keeps its own value.", GH_ParamAccess.item);
        pManager.AddNumberParameter("Move In Vertical", "MoveInVertical", "Move in vertical. Not wired = the bezel keeps its own value.", GH_ParamAccess.item);
        // Bound 8 covers all nine inputs; it must track the input count.
        for (int i = 0; i <= 8; i++)
        {
            pManager[i].Optional = true;
        }
    }

    /// <summary>
    /// Registers all the output parameters for this component.
    /// </summary>
    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddGenericParameter("Airgap Parameters", "Airgaps", "Bezel airgap parameters", GH_ParamAccess.item);
    }

    /// <summary>
    /// This is the method that actually does the work.
    /// </summary>
    /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
    protected override void SolveInstance(IGH_DataAccess DA)
    {
        if (!ArtisanLicense.Require(this)) return;
        var attributes = new Dictionary<string, object>();
        string stringValue = null;
        bool boolValue = false;
        int intValue = 0;
        double doubleValue = 0.0;
        double number = 0;
       
        // SourceCount > 0 ignores values typed into the parameter, so only wired inputs override
        // the bezel.
        if (DA.GetData(0, ref boolValue) && Params.Input[0].SourceCount > 0)
        {
            attributes["enable"] = boolValue;
        }

        // An unresolved profile name leaves "asset" out and warns, so the bezel keeps its own
        // profile instead of failing.
        if (DA.GetData(1, ref stringValue) && Params.Input[1].SourceCount > 0 && !string.IsNullOrWhiteSpace(stringValue)) { var _a = ResolveAirgapProfile(stringValue); if (_a != null) attributes["asset"] = _a; else AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Airgap profile not found: {stringValue}. Use HEART, SQUARE or ROUNDED_SQUARE."); }

        if (DA.GetData(2, ref intValue) && Params.Input[2].SourceCount > 0)
        {
            attributes["number"] = intValue;
        }

        // doubleValue and number are separate buffers, but each key is still written only after
        // its own GetData succeeds, so sharing them would not leak values between inputs.
        if (DA.GetData(3, ref doubleValue) && Params.Input[3].SourceCount > 0)
        {
            attributes["width"] = doubleValue;
        }

        if (DA.GetData(4, ref doubleValue) && Params.Input[4].SourceCount > 0)
        {
            attributes["height"] = doubleValue;
        }

        if (DA.GetData(5, ref number) && Params.Input[5].SourceCount > 0)
        {
            attributes["rotation"] = number;
        }

        if (DA.GetData(6, ref number) && Params.Input[6].SourceCount > 0)
        {
            attributes["rotationV"] = number;
        }

        if (DA.GetData(7, ref number) && Params.Input[7].SourceCount > 0)
        {
            attributes["rotationGlobal"] = number;
        }

        if (DA.GetData(8, ref number) && Params.Input[8].SourceCount > 0)
        {
            attributes["moveInVertical"] = number;
        }

        // Output keys ("enable", "number", "rotationV", ...) match those produced by
        // BezelAirgapReaderComponent.BuildConnector, so either can feed the same consumer.
        GH_ParamsDictionary paramsDictionary = new GH_ParamsDictionary(attributes);
        DA.SetData(0, paramsDictionary);
    }

    /// <summary>
    /// Resolves through the shared asset resolver against CLOSED_PROFILE assets, with the air-gap
    /// profile record as the known set.
    /// </summary>
    private static Asset ResolveAirgapProfile(string name, string inline = null)
        => AssetResolver.Resolve(TypeOfAssetBackend.CLOSED_PROFILE, name, inline, AssetRecord.ClosedAirgapProfiles);

    /// <summary>
    /// The Exposure property controls where in the panel a component icon 
    /// will appear. There are seven possible locations (primary to septenary), 
    /// each of which can be combined with the GH_Exposure.obscure flag, which 
    /// ensures the component will only be visible on panel dropdowns.
    /// </summary>
    public override GH_Exposure Exposure => GH_Exposure.obscure;
    protected override System.Drawing.Bitmap Icon => Properties.Resources.BEZEL_AIRGAP;
    /// <summary>
    /// Gets the unique ID for this component. Do not change this ID after release.
    /// </summary>
    public override Guid ComponentGuid
    {
        get { return new Guid("A1BCA1D2-9C87-45DD-9F12-4F6F4EDB7161"); }
    }
}

/// <summary>
/// A component to read a dictionary with an bezel airgaps.
/// </summary>
public class BezelAirgapReaderComponent : GH_Component
{
	/// <summary>
	/// Initializes a new instance of the <see cref="BezelAirgapReaderComponent"/> class.
	/// </summary>
	public BezelAirgapReaderComponent()
	  : base("Bezel Airgap Reader", "BezelAirgapReader",
		  "Reads a Bezel airgap dictionary and outputs its standard values.",
		  "Readers", "Gemsets")
	{
	}

	/// <summary>
	/// Registers all the input parameters for this component.
	/// </summary>
	protected override void RegisterInputParams(GH_InputParamManager pManager)
	{
		pManager.AddGenericParameter("Bezel Dictionary", "BezelDict", "Dictionary with bezel parameters.", GH_ParamAccess.item);
	}

	/// <summary>
	/// Registers all the output parameters for this component.
	/// </summary>
	protected override void RegisterOutputParams(GH_OutputParamManager pManager)
	{
		pManager.AddBooleanParameter("Enable", "Enable", "Enable airgaps.", GH_ParamAccess.item);
		pManager.AddTextParameter("Profile", "Profile", "Airgap profile.", GH_ParamAccess.item);
		pManager.AddIntegerParameter("Number", "Number", "Number of airgaps.", GH_ParamAccess.item);
		pManager.AddNumberParameter("Width", "Width", "Airgap width.", GH_ParamAccess.item);
		pManager.AddNumberParameter("Height", "Height", "Airgap height.", GH_ParamAccess.item);
		pManager.AddNumberParameter("Rotation", "Rotation", "Rotation.", GH_ParamAccess.item);
		pManager.AddNumberParameter("Rotation V", "RotationV", "Vertical rotation.", GH_ParamAccess.item);
		pManager.AddNumberParameter("Rotation Global", "RotationGlobal", "Global rotation.", GH_ParamAccess.item);
		pManager.AddNumberParameter("Move In Vertical", "MoveInVertical", "Move in vertical.", GH_ParamAccess.item);
		pManager.AddGenericParameter("Connector", "Connector", "All values as dictionary for direct connection to the Params component.", GH_ParamAccess.item);
	}

	/// <summary>
	/// This is the method that actually does the work.
	/// Converts the input dictionary into JObject and outputs the values.
	/// </summary>
	/// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
	protected override void SolveInstance(IGH_DataAccess DA)
	{
        if (!ArtisanLicense.Require(this)) return;
		// Starts empty, so a missing or non-dictionary input still runs every check below and
		// leaves each output unset instead of throwing.
		Newtonsoft.Json.Linq.JObject jObject = new();

		Grasshopper.Kernel.Types.GH_ObjectWrapper dictObj = null;
		// Only a plain Dictionary<string, object> is accepted; any other wrapped value just gives
		// a warning.
		if (DA.GetData<Grasshopper.Kernel.Types.GH_ObjectWrapper>(0, ref dictObj) && dictObj?.Value != null)
			if (dictObj.Value is Dictionary<string, object> inputDict)
				jObject = Newtonsoft.Json.Linq.JObject.FromObject(inputDict);
			else
				AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Input is not a dictionary.");
        else
            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No bezel dictionary provided.");

		// Each output is set only when its snake_case key exists, so absent keys leave that output
		// empty rather than a default such as false or 0.
		if (jObject["bezel_airgap_enable"] != null)
			DA.SetData(0, jObject.Value<bool>("bezel_airgap_enable"));
		if (jObject["bezel_airgap_profile"] != null)
			DA.SetData(1, jObject.Value<string>("bezel_airgap_profile"));
		if (jObject["bezel_airgap_number"] != null)
			DA.SetData(2, jObject.Value<int>("bezel_airgap_number"));
		if (jObject["bezel_airgap_width"] != null)
			DA.SetData(3, jObject.Value<double>("bezel_airgap_width"));
		if (jObject["bezel_airgap_height"] != null)
			DA.SetData(4, jObject.Value<double>("bezel_airgap_height"));
		if (jObject["bezel_airgap_rotation"] != null)
			DA.SetData(5, jObject.Value<double>("bezel_airgap_rotation"));
		if (jObject["bezel_airgap_rotation_v"] != null)
			DA.SetData(6, jObject.Value<double>("bezel_airgap_rotation_v"));
		if (jObject["bezel_airgap_rotation_global"] != null)
			DA.SetData(7, jObject.Value<double>("bezel_airgap_rotation_global"));
		if (jObject["bezel_airgap_move_in_vertical"] != null)
			DA.SetData(8, jObject.Value<double>("bezel_airgap_move_in_vertical"));

		// The connector is set even for an empty input; it then carries only whatever the resolver
		// returns for a null name.
		DA.SetData(9, BuildConnector(jObject, this));

	}

    private static Asset ResolveAirgapProfile(string name, string inline = null)
        => AssetResolver.Resolve(TypeOfAssetBackend.CLOSED_PROFILE, name, inline, AssetRecord.ClosedAirgapProfiles);
    
	// Canonical dict -> Params airgaps connector (CLOSED_PROFILE asset).
	internal static Dictionary<string, object> BuildConnector(Newtonsoft.Json.Linq.JObject obj, GH_Component host)
	{
		var attributes = new Dictionary<string, object>();
		// "bezel_airgap_profile_asset" is passed as inline data alongside the name; "asset" is
		// only added when resolution returns a value.
		var _a = ResolveAirgapProfile(obj.Value<string>("bezel_airgap_profile"), obj.Value<string>("bezel_airgap_profile_asset")); if (_a != null) attributes["asset"] = _a;
		// Value<T> converts the stored token, so a key holding something that is not convertible
		// to the type will throw here.
		if (obj["bezel_airgap_enable"] != null) attributes["enable"] = obj.Value<bool>("bezel_airgap_enable");
		if (obj["bezel_airgap_number"] != null) attributes["number"] = obj.Value<int>("bezel_airgap_number");
		if (obj["bezel_airgap_width"] != null) attributes["width"] = obj.Value<double>("bezel_airgap_width");
		if (obj["bezel_airgap_height"] != null) attributes["height"] = obj.Value<double>("bezel_airgap_height");
		if (obj["bezel_airgap_rotation"] != null) attributes["rotation"] = obj.Value<double>("bezel_airgap_rotation");
		if (obj["bezel_airgap_rotation_v"] != null) attributes["rotationV"] = obj.Value<double>("bezel_airgap_rotation_v");
		if (obj["bezel_airgap_rotation_global"] != null) attributes["rotationGlobal"] = obj.Value<double>("bezel_airgap_rotation_global");
		if (obj["bezel_airgap_move_in_vertical"] != null) attributes["moveInVertical"] = obj.Value<double>("bezel_airgap_move_in_vertical");
		return attributes;
	}

	/// <summary>
	/// The Exposure property controls where in the panel a component icon 
	/// will appear. There are seven possible locations (primary to septenary), 
	/// each of which can be combined with the GH_Exposure.obscure flag, which 
	/// ensures the component will only be visible on panel dropdowns.
	/// </summary>
	public override GH_Exposure Exposure => GH_Exposure.hidden;
    protected override System.Drawing.Bitmap Icon => Properties.Resources.BEZEL_AIRGAP;
    /// <summary>
    /// Gets the unique ID for this component. Do not change this ID after release.
    /// </summary>
    public override Guid ComponentGuid
	{
		get { return new Guid("4B973886-CA2B-4674-B557-0F5EB0B8136C"); }
	}
}
