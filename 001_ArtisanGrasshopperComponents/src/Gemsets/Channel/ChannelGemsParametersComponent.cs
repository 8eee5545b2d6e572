/*
 * Builds a single dictionary of channel gem-row and setting parameters from up to 31 optional
 * inputs and outputs it wrapped in a GH_ParamsDictionary. SolveInstance reads each input by its
 * fixed index through GetDouble, GetBool or GetString, and each helper writes one camelCase key
 * only when that input is wired and yields data, so unwired inputs add nothing to the dictionary.
 * One scratch variable per value type is shared across all helper calls. String values are trimmed
 * and blank ones are dropped, but no value is range-checked or matched against the allowed words
 * here.
 */
using System;
using System.Collections.Generic;
using ArtisanGrasshopper.Objects;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

namespace ArtisanGrasshopper.Components.Gemsets.Channel;

public class ChannelGemsParametersComponent : GH_Component
{
    public ChannelGemsParametersComponent() : base(
        "Channel - Gems Parameters",
        "Channel Gems",
        "Define the gem row and setting parameters for a channel (shared prongs / scalloped)",
        "Diamonds",
        "Gemsets")
    {
    }

    /// <summary>
    /// Each input's position is its index in SolveInstance, so inserting an input shifts every
    /// later index and must be matched there and in the Optional loop below.
    /// </summary>
    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        pManager.AddTextParameter("Shape", "Shape", "Gem shape: ROUND or PRINCESS", GH_ParamAccess.item);
        pManager.AddNumberParameter("Gem Size", "Gem Size", "Gem size (mm)", GH_ParamAccess.item);
        pManager.AddNumberParameter("Min Distance", "Min Distance", "Minimum distance between gems", GH_ParamAccess.item);
        pManager.AddNumberParameter("Vertical", "Vertical", "Vertical offset of the gems (table seat)", GH_ParamAccess.item);
        pManager.AddBooleanParameter("Force Even Number", "Force Even", "Force an even number of gems", GH_ParamAccess.item);
        pManager.AddTextParameter("Type Prong", "Type Prong", "Setting type: NONE, SHARED or SCALLOPED", GH_ParamAccess.item);
        pManager.AddNumberParameter("Gem Inside", "Gem Inside", "How much the prong digs into the gem", GH_ParamAccess.item);
        pManager.AddNumberParameter("Prong Height", "Prong Height", "Prong height over the channel mouth", GH_ParamAccess.item);
        pManager.AddNumberParameter("Prong Distance", "Prong Distance", "Extra distance between the two prongs of a gap", GH_ParamAccess.item);
        pManager.AddBooleanParameter("Automatic Prong Size", "Auto Prong Size", "Size the prongs automatically from the gap", GH_ParamAccess.item);
        pManager.AddNumberParameter("Prong External Diameter", "Prong Ext. Dia.", "External wall prong diameter", GH_ParamAccess.item);
        pManager.AddNumberParameter("Prong Internal Diameter", "Prong Int. Dia.", "Internal wall prong diameter", GH_ParamAccess.item);
        pManager.AddTextParameter("Prong End Mode", "Prong End Mode", "End prongs on open curves: SINGLE or DOUBLE", GH_ParamAccess.item);
        pManager.AddNumberParameter("Extension For Manufacturing", "Manuf. Ext.", "Extra prong material added in Manufacturing mode", GH_ParamAccess.item);

        // Scalloped (cutter)
        pManager.AddNumberParameter("Cutters Start Height", "Cut. Start Height", "Scalloped cutter start height", GH_ParamAccess.item);
        pManager.AddNumberParameter("Cutters Start Width", "Cut. Start Width", "Scalloped cutter start width", GH_ParamAccess.item);
        pManager.AddNumberParameter("Cutters End Height", "Cut. End Height", "Scalloped cutter end height", GH_ParamAccess.item);
        pManager.AddNumberParameter("Cutters End Width", "Cut. End Width", "Scalloped cutter end width", GH_ParamAccess.item);
        pManager.AddNumberParameter("Cutters Length", "Cut. Length", "Scalloped cutter length", GH_ParamAccess.item);
        pManager.AddNumberParameter("Cutters Over Girdle", "Cut. Over Girdle", "Scalloped cutter vertical move (over girdle)", GH_ParamAccess.item);
        pManager.AddNumberParameter("Cutters Over Girdle Middle", "Cut. Over Girdle Mid.", "Scalloped cutter middle vertical move", GH_ParamAccess.item);
        pManager.AddTextParameter("Cutters Shape", "Cut. Shape", "Scalloped cutter shape: U_SHAPE or V_SHAPE", GH_ParamAccess.item);
        pManager.AddNumberParameter("Cutters Shape Factor", "Cut. Shape Factor", "Scalloped cutter shape factor", GH_ParamAccess.item);
        pManager.AddBooleanParameter("Boolean Cutters", "Boolean Cutters", "Subtract the scalloped cutters from the metal", GH_ParamAccess.item);

        // Scalloped (v-cutters)
        pManager.AddBooleanParameter("V-Cutters Enable", "V-Cut. Enable", "Enable the scalloped v-cutters", GH_ParamAccess.item);
        pManager.AddNumberParameter("V-Cutters Start Height", "V-Cut. Start Height", "V-cutter start height", GH_ParamAccess.item);
        pManager.AddNumberParameter("V-Cutters Start Width", "V-Cut. Start Width", "V-cutter start width", GH_ParamAccess.item);
        pManager.AddNumberParameter("V-Cutters End Height", "V-Cut. End Height", "V-cutter end height", GH_ParamAccess.item);
        pManager.AddNumberParameter("V-Cutters End Width", "V-Cut. End Width", "V-cutter end width", GH_ParamAccess.item);
        pManager.AddNumberParameter("V-Cutters Length", "V-Cut. Length", "V-cutter length", GH_ParamAccess.item);
        pManager.AddNumberParameter("V-Cutters Over Girdle", "V-Cut. Over Girdle", "V-cutter vertical move (over girdle)", GH_ParamAccess.item);

        // The bound 30 is the last index of the 31 inputs registered above (0 to 30); an input
        // added after index 30 would stay required, and Grasshopper would not solve the component
        // while it is unwired.
        for (int i = 0; i <= 30; i++)
        {
            pManager[i].Optional = true;
        }
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddGenericParameter("Gems Parameters", "Gems", "Channel gems parameters", GH_ParamAccess.item);
    }

    /// <summary>
    /// If the license check fails the method returns before SetData, so the output stays empty
    /// rather than carrying a partial dictionary.
    /// </summary>
    protected override void SolveInstance(IGH_DataAccess DA)
    {
        if (!ArtisanLicense.Require(this)) return;

        var attributes = new Dictionary<string, object>();
        // These scratch values are reused by every helper call; a value left over from an earlier
        // input never reaches the dictionary, because each helper stores it only when GetData
        // succeeded for the current index.
        double numberValue = 0;
        bool boolValue = false;
        string stringValue = null;

        // Gem row
        GetString(DA, 0, "shape", ref attributes, ref stringValue);
        GetDouble(DA, 1, "gemSize", ref attributes, ref numberValue);
        GetDouble(DA, 2, "minDistance", ref attributes, ref numberValue);
        GetDouble(DA, 3, "vertical", ref attributes, ref numberValue);
        GetBool(DA, 4, "forceEvenNumber", ref attributes, ref boolValue);
        // Setting type
        GetString(DA, 5, "typeProng", ref attributes, ref stringValue);
        GetDouble(DA, 6, "gemInside", ref attributes, ref numberValue);
        GetDouble(DA, 7, "prongHeight", ref attributes, ref numberValue);
        GetDouble(DA, 8, "prongDistance", ref attributes, ref numberValue);
        GetBool(DA, 9, "automaticProngSize", ref attributes, ref boolValue);
        GetDouble(DA, 10, "prongExternalDiameter", ref attributes, ref numberValue);
        GetDouble(DA, 11, "prongInternalDiameter", ref attributes, ref numberValue);
        GetString(DA, 12, "prongEndMode", ref attributes, ref stringValue);
        GetDouble(DA, 13, "extensionForManufacturing", ref attributes, ref numberValue);
        // Scalloped (cutter)
        GetDouble(DA, 14, "cuttersStartHeight", ref attributes, ref numberValue);
        GetDouble(DA, 15, "cuttersStartWidth", ref attributes, ref numberValue);
        GetDouble(DA, 16, "cuttersEndHeight", ref attributes, ref numberValue);
        GetDouble(DA, 17, "cuttersEndWidth", ref attributes, ref numberValue);
        GetDouble(DA, 18, "cuttersLength", ref attributes, ref numberValue);
        GetDouble(DA, 19, "cuttersOverGirdle", ref attributes, ref numberValue);
        GetDouble(DA, 20, "cuttersOverGirdleMiddle", ref attributes, ref numberValue);
        GetString(DA, 21, "cuttersShape", ref attributes, ref stringValue);
        GetDouble(DA, 22, "cuttersShapeFactor", ref attributes, ref numberValue);
        GetBool(DA, 23, "booleanCutters", ref attributes, ref boolValue);
        // Scalloped (v-cutters)
        GetBool(DA, 24, "vCuttersEnable", ref attributes, ref boolValue);
        GetDouble(DA, 25, "vCuttersStartHeight", ref attributes, ref numberValue);
        GetDouble(DA, 26, "vCuttersStartWidth", ref attributes, ref numberValue);
        GetDouble(DA, 27, "vCuttersEndHeight", ref attributes, ref numberValue);
        GetDouble(DA, 28, "vCuttersEndWidth", ref attributes, ref numberValue);
        GetDouble(DA, 29, "vCuttersLength", ref attributes, ref numberValue);
        GetDouble(DA, 30, "vCuttersOverGirdle", ref attributes, ref numberValue);

        // With nothing wired, the dictionary is empty and is still sent out as one item.
        DA.SetData(0, new GH_ParamsDictionary(attributes));
    }

    /// <summary>
    /// Both checks are needed: GetData can succeed on a value stored inside the component with no
    /// wire, and SourceCount &gt; 0 rejects it. For example, an internalised 2.0 on Gem Size with
    /// no wire leaves "gemSize" out of the dictionary.
    /// </summary>
    private void GetDouble(IGH_DataAccess DA, int index, string key, ref Dictionary<string, object> attributes, ref double number)
    {
        if (DA.GetData(index, ref number) && Params.Input[index].SourceCount > 0)
            attributes[key] = number;
    }

    /// <summary>
    /// Same rule as GetDouble: a false from an unwired but internally set toggle is not written, so
    /// a downstream reader never sees that key.
    /// </summary>
    private void GetBool(IGH_DataAccess DA, int index, string key, ref Dictionary<string, object> attributes, ref bool flag)
    {
        if (DA.GetData(index, ref flag) && Params.Input[index].SourceCount > 0)
            attributes[key] = flag;
    }

    /// <summary>
    /// Null, empty or whitespace-only text is skipped even when wired, so a wired empty panel
    /// behaves like an unwired input.
    /// </summary>
    private void GetString(IGH_DataAccess DA, int index, string key, ref Dictionary<string, object> attributes, ref string text)
    {
        if (DA.GetData(index, ref text) && Params.Input[index].SourceCount > 0 && !string.IsNullOrWhiteSpace(text))
            attributes[key] = text.Trim();
    }

    public override GH_Exposure Exposure => GH_Exposure.obscure;
    protected override System.Drawing.Bitmap Icon => Properties.Resources.GEMSETTING_CHANNEL;
    /// <summary>
    /// Grasshopper identifies the component by this Guid in saved definitions, so changing it stops
    /// existing files from finding this component.
    /// </summary>
    public override Guid ComponentGuid => new Guid("E58C2D09-6A1F-4B83-97D4-1F6B3A80C256");
}
