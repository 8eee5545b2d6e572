/*
 * Provides a reader component for pave-on-curve settings as a spec table, mostly defaulted from a
 * new PaveOnCurve model. The specs cover stone sizing, gap and fill modes, prongs and cutters,
 * where later switches decide which sizes apply.
 */
using System;
using System.Drawing;
using ArtisanGrasshopper.Components.Shanks;
using ArtisanGrasshopper.Properties;
using Grasshopper.Kernel;
using ShapesKernel.Models;

namespace ArtisanGrasshopper.Components.Readers.Gemsets;

public class PaveReaderComponent : ParamsDictionaryReaderComponent
{
    public PaveReaderComponent() : base("Pave Reader", "PaveReader", "Reads pave values from a dictionary or JSON.", "Readers", "Gemsets") { }
    internal override ParamSpec[] Specs => SpecList;
    protected override string SchemePrefix => "pave_";
    public override GH_Exposure Exposure => GH_Exposure.senary;
    protected override Bitmap Icon => Resources.GEMSET_PAVE;
    public override Guid ComponentGuid => new("F2C9A4E1-7D3B-4A85-B6E0-2C5F8D1A9B62");

    /// <summary>
    /// Static default model, including its nested Prong object, which supplies the over- and
    /// under-girdle heights.
    /// </summary>
    private static readonly PaveOnCurve D = new();
    /// <summary>
    /// gapMode and fillMode take literal defaults, PRONG_DRIVEN and FROM_BORDER, instead of model
    /// values. Per the descriptions, manualGap applies under MANUAL and gemDiameterMin when
    /// variableSize is on. Spec keys do not always match the model names: prongOverGirdle reads
    /// Prong.HeightOverGirdle.
    /// </summary>
    private static readonly ParamSpec[] SpecList = new[]
    {
        ParamSpec.Number("gemDiameter", "Gem Diameter", "GemD", "Stone diameter", D.GemDiameter),
        ParamSpec.Boolean("variableSize", "Variable Size", "Variable", "Fill the gaps with smaller stones", D.VariableSize),
        ParamSpec.Number("gemDiameterMin", "Gem Diameter Min", "GemDMin", "Smallest stone", D.GemDiameterMin),
        ParamSpec.Number("distanceToBorder", "Distance To Border", "Border", "Distance from the stones to the border", D.DistanceToBorder),
        ParamSpec.Number("gemInside", "Gem Inside", "GemIn", "How far the stones sink", D.GemInside),
        ParamSpec.Text("gapMode", "Gap Mode", "Gap", "PRONG_DRIVEN or MANUAL", "PRONG_DRIVEN"),
        ParamSpec.Number("manualGap", "Manual Gap", "ManualGap", "Gap between stones (Manual)", D.ManualGap),
        ParamSpec.Number("extraGap", "Extra Gap", "ExtraGap", "Extra gap between stones", D.ExtraGap),
        ParamSpec.Text("fillMode", "Fill Mode", "Fill", "FROM_BORDER or FROM_CENTER", "FROM_BORDER"),
        ParamSpec.Boolean("enableProngs", "Prongs", "Prongs", "Build the prongs", D.EnableProngs),
        ParamSpec.Number("prongDiameter", "Prong Diameter", "ProngD", "Prong diameter", D.ProngDiameter),
        ParamSpec.Number("prongDiameterMin", "Prong Diameter Min", "ProngDMin", "Smallest prong diameter", D.ProngDiameterMin),
        ParamSpec.Number("prongOverGirdle", "Prong Over Girdle", "ProngOG", "Prong height over the girdle", D.Prong.HeightOverGirdle),
        ParamSpec.Number("prongUnderGirdle", "Prong Under Girdle", "ProngUG", "Prong height under the girdle", D.Prong.HeightUnderGirdle),
        ParamSpec.Integer("minProngsPerGem", "Min Prongs Per Gem", "MinProngs", "Minimum prongs per stone", D.MinProngsPerGem),
        ParamSpec.Number("prongBorderDistance", "Prong Border Distance", "ProngBorder", "Distance from the prongs to the border", D.ProngBorderDistance),
        ParamSpec.Boolean("borderFromProng", "Border From Prong", "BorderProng", "Measure the border from the prongs", D.BorderFromProng),
        ParamSpec.Boolean("enableCutters", "Cutters", "Cutters", "Build a cutter under each stone", D.EnableCutters),
    };
}
