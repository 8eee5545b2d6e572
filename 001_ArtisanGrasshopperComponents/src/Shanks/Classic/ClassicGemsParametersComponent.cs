/*
 * Collects the optional inputs for a Classic ring's gem row, setting mode, cutters, V-cutters,
 * drill, distribution and drill-cutter dials into one keyed dictionary, emitted as a single
 * generic output. Each input is read by its registration index and written under a fixed key only
 * when it has a wire, so absent keys leave the consumer's own values in place. Two keys are
 * derived rather than copied: drillType combines Drill Enable with Drill Shape, and cuttersEnable
 * falls back to the setting mode when its own input is unwired. That fallback runs last because it
 * tests which keys the earlier reads have already set.
 */
using System;
using System.Collections.Generic;
using ArtisanGrasshopper.Components.Assets;
using ArtisanGrasshopper.Objects;
using ArtisanGrasshopper.Components.Readers.Primary;
using Grasshopper.Kernel;
using ShapesKernel.Models;
using ShapesKernel.Serializers.Backend;

namespace ArtisanGrasshopper.Components.Shanks.Classic;

/// <summary>
/// Builds the gem parameters of a Classic ring (enable, gemShape,
/// gemSize, angle, minDistance, vertical, brightCut, innerHeight,
/// innerWidth, margin) plus the setting-mode block (typeProng, prong*,
/// extensionForManufacturing, gemInside, automaticProngDiameter,
/// prongDiameter), the cutters, the drill and the distribution.
/// </summary>
public class ClassicGemsParametersComponent : GH_Component
{
  public ClassicGemsParametersComponent()
    : base(
      "Classic - Gems Parameters",
      "Classic - Gems",
      "Define gem-related parameters for a Classic ring",
      "Shanks",
      "Shanks")
  {
  }

  /// <summary>
  /// Registration order fixes the index of every input, and SolveInstance reads them by those
  /// numbers, 0 to 55. Inserting or reordering an input shifts every later index, and each of those
  /// reads must be renumbered to match.
  /// </summary>
  protected override void RegisterInputParams(GH_InputParamManager pManager)
  {
    pManager.AddBooleanParameter("Enabled", "Enabled", "Enable gems", GH_ParamAccess.item);
    pManager.AddTextParameter("Gem Shape", "Gem Shape", "Gem shape", GH_ParamAccess.item);
    pManager.AddNumberParameter("Gem Size", "Gem Size", "Size of the gem", GH_ParamAccess.item);
    pManager.AddNumberParameter("Angle", "Angle", "Angle in degrees", GH_ParamAccess.item);
    pManager.AddNumberParameter("Min Distance", "Min Distance", "Minimum distance between gems", GH_ParamAccess.item);
    pManager.AddNumberParameter("Vertical", "Vertical", "Vertical offset", GH_ParamAccess.item);
    pManager.AddNumberParameter("Bright Cut", "Bright Cut", "Bright cut value", GH_ParamAccess.item);
    pManager.AddNumberParameter("Inner Height", "Inner Height", "Inner height", GH_ParamAccess.item);
    pManager.AddNumberParameter("Inner Width", "Inner Width", "Inner width", GH_ParamAccess.item);
    pManager.AddNumberParameter("Margin", "Margin", "Margin", GH_ParamAccess.item);
    // The Setting Mode text is passed through as typeProng. The only value this component
    // interprets itself is SCALLOPED, in the cuttersEnable fallback.
    pManager.AddTextParameter("Setting Mode", "Setting Mode", "Setting mode: FLUSH (no channel), NONE (channel), SHARED (prongs) or SCALLOPED", GH_ParamAccess.item);
    pManager.AddNumberParameter("Prong Height", "Prong Height", "Height of prongs", GH_ParamAccess.item);
    pManager.AddNumberParameter("Prong Move Z", "Prong Move Z", "Move prong in Z", GH_ParamAccess.item);
    pManager.AddNumberParameter("Extension Mfg", "Extension Mfg", "Extension for manufacturing", GH_ParamAccess.item);
    pManager.AddNumberParameter("Gem Inside", "Gem Inside", "Gem inside offset", GH_ParamAccess.item);
    pManager.AddBooleanParameter("Auto Prong Diameter", "Auto Prong Diameter", "Automatic prong diameter", GH_ParamAccess.item);
    pManager.AddNumberParameter("Prong Diameter", "Prong Diameter", "Prong diameter", GH_ParamAccess.item);
    pManager.AddNumberParameter("Cutters Start Height", "Cutters Start Height", "Cutters start height", GH_ParamAccess.item);
    pManager.AddNumberParameter("Cutters Start Width", "Cutters Start Width", "Cutters start width", GH_ParamAccess.item);
    pManager.AddNumberParameter("Cutters End Height", "Cutters End Height", "Cutters end height", GH_ParamAccess.item);
    pManager.AddNumberParameter("Cutters End Width", "Cutters End Width", "Cutters end width", GH_ParamAccess.item);
    pManager.AddTextParameter("Cutters Shape", "Cutters Shape", "Cutters shape: U_SHAPE, V_SHAPE, SQUARE_SHAPE, TRAPEZOIDAL_SHAPE, FRENCH_SETTING_SHAPE", GH_ParamAccess.item);
    pManager.AddNumberParameter("Cutters Length", "Cutters Length", "Cutters length", GH_ParamAccess.item);
    pManager.AddNumberParameter("Cutters Move In Z", "Cutters Move In Z", "Cutters move in Z", GH_ParamAccess.item);
    pManager.AddNumberParameter("Cutters Move Middle In Z", "Cutters Move Middle In Z", "Cutters move middle in Z", GH_ParamAccess.item);
    pManager.AddNumberParameter("Cutters Shape Scale", "Cutters Shape Scale", "Cutters shape scale", GH_ParamAccess.item);
    pManager.AddBooleanParameter("VCutters Enable", "VCutters Enable", "Enable vcutters", GH_ParamAccess.item);
    pManager.AddNumberParameter("VCutters Start Height", "VCutters Start Height", "VCutters start height", GH_ParamAccess.item);
    pManager.AddNumberParameter("VCutters Start Width", "VCutters Start Width", "VCutters start width", GH_ParamAccess.item);
    pManager.AddNumberParameter("VCutters End Height", "VCutters End Height", "VCutters end height", GH_ParamAccess.item);
    pManager.AddNumberParameter("VCutters End Width", "VCutters End Width", "VCutters end width", GH_ParamAccess.item);
    pManager.AddNumberParameter("VCutters Length", "VCutters Length", "VCutters length", GH_ParamAccess.item);
    pManager.AddNumberParameter("VCutters Move In Z", "VCutters Move In Z", "VCutters move in Z", GH_ParamAccess.item);
    // Drill Enable and Drill Shape are combined into the single drillType key, not written as two
    // keys.
    pManager.AddBooleanParameter("Drill Enable", "Drill Enable", "Enable drill. With Drill Enable or Drill Shape wired, the drill is the shape when on and NONE when off.", GH_ParamAccess.item);
    pManager.AddTextParameter("Drill Shape", "Drill Shape", "Drill shape: ROUND, SQUARE or HEXAGON - the hole of the cutter shaped on each stone", GH_ParamAccess.item);
    pManager.AddNumberParameter("Drill Width", "Drill Width", "Width of drill", GH_ParamAccess.item);
    pManager.AddNumberParameter("Drill Height", "Drill Height", "Height of drill", GH_ParamAccess.item);
    pManager.AddBooleanParameter("Drill Allow Intersection", "Drill Allow Intersection", "Allow drill intersection", GH_ParamAccess.item);
    pManager.AddTextParameter("Distribution", "Distribution", "ANGLE (the gems cover Angle, the count follows) or COUNT (exactly Number of gems, the angle follows).", GH_ParamAccess.item);
    pManager.AddIntegerParameter("Number of gems", "Number of gems", "Exact number of gems when Distribution is COUNT: per side when the band has an opening (Cut / Strangle), the whole row otherwise.", GH_ParamAccess.item);
    pManager.AddBooleanParameter("Remove Channel", "Remove Channel", "SHARED and SCALLOPED: drop the channel under the stones (FLUSH never has it).", GH_ParamAccess.item);
    pManager.AddBooleanParameter("Auto Prong Distance", "Auto Prong Distance", "SHARED: the prongs sit on the channel edges (on) or at Prong Distance (off).", GH_ParamAccess.item);
    pManager.AddNumberParameter("Prong Distance", "Prong Distance", "SHARED, Auto Prong Distance off: distance between the two prongs of a shared pair; 0 = one prong on the centre line.", GH_ParamAccess.item);
    pManager.AddBooleanParameter("Cutters Enable", "Cutters Enable", "Cutters on or off. Unwired with Setting Mode wired, it follows the setting mode (on for SCALLOPED).", GH_ParamAccess.item);
    pManager.AddBooleanParameter("Show Drill Cutters", "Show Drill Cutters", "Output the drill cutters (the per-stone seat cutters).", GH_ParamAccess.item);
    pManager.AddNumberParameter("Drill Cutter Height Top", "Drill Cutter Height Top", "Drill cutter height above the table.", GH_ParamAccess.item);
    pManager.AddNumberParameter("Drill Cutter Height Crown", "Drill Cutter Height Crown", "Drill cutter crown height.", GH_ParamAccess.item);
    pManager.AddNumberParameter("Drill Cutter Height Girdle", "Drill Cutter Height Girdle", "Drill cutter girdle height.", GH_ParamAccess.item);
    pManager.AddNumberParameter("Drill Cutter Height Pavilion", "Drill Cutter Height Pavilion", "Drill cutter pavilion height.", GH_ParamAccess.item);
    pManager.AddNumberParameter("Drill Cutter Height Drill", "Drill Cutter Height Drill", "Drill cutter drill height.", GH_ParamAccess.item);
    pManager.AddNumberParameter("Drill Cutter Size Top", "Drill Cutter Size Top", "Drill cutter top size.", GH_ParamAccess.item);
    pManager.AddNumberParameter("Drill Cutter Size Drill", "Drill Cutter Size Drill", "Drill cutter drill size.", GH_ParamAccess.item);
    pManager.AddNumberParameter("Drill Cutter Size Bottom", "Drill Cutter Size Bottom", "Drill cutter bottom size.", GH_ParamAccess.item);
    pManager.AddNumberParameter("Drill Cutter Gem Inside", "Drill Cutter Gem Inside", "Drill cutter gem inside.", GH_ParamAccess.item);
    pManager.AddIntegerParameter("Drill Cutter Type", "Drill Cutter Type", "Drill cutter drill type.", GH_ParamAccess.item);
    pManager.AddBooleanParameter("Split Run At Top", "Split Run At Top", "Closed band: the gem run opens at the top, so Margin is measured from the top centre down each side.", GH_ParamAccess.item);

    // Marking all 56 inputs optional lets the component solve with any subset wired. An unwired
    // input adds no key.
    for (int i = 0; i < pManager.ParamCount; i++)
      pManager[i].Optional = true;
  }

  protected override void RegisterOutputParams(GH_OutputParamManager pManager)
  {
    pManager.AddGenericParameter("Classic Gems Params", "Gems", "Gem parameters for Classic ring", GH_ParamAccess.item);
  }

  protected override void SolveInstance(IGH_DataAccess DA)
  {
    // A failed license check ends the solve before any output is set.
    if (!ArtisanLicense.Require(this)) return;

    var param = new Dictionary<string, object>();

    bool enable = false;
    bool automaticProngDiameter = false;
    bool vcutters_enable = false;
    bool drillShapeOn = false;
    // Each of these locals is stored only after GetData has filled it from a wired input, so these
    // starting values never reach the output themselves.
    double angle = 150, gemSize = 1.2, minDistance = 0.1, vertical = -0.1, brightCut = 0, innerHeight = 0.6, innerWidth = 1.2, margin = 0.5, prongHeight = 0.6, prongMoveInZ = 0, extensionForManufacturing = 1, gemInside = 0.1, prongDiameter = .5,
      cuttersStartHeight = 2, cuttersStartWidth = 1, cuttersEndHeight = 2, cuttersEndWidth = 1, cuttersLength = 5, cuttersMoveInZ = 0, cuttersMoveMiddleInZ = 0, cuttersShapeScale = 1,
      vcuttersStartHeight = 2, vcuttersStartWidth = 1, vcuttersEndHeight = 2, vcuttersEndWidth = 1, vcuttersLength = 5, vcuttersMoveInZ = 0,
      drillWidth = 1, drillHeight = 1;
    // gemShape, typeProng and cuttersShape are likewise overwritten before use. drillType is
    // different: it keeps ROUND when only Drill Enable is wired, and that value then becomes the
    // drillType key.
    string gemShape = "ROUND", typeProng = "NONE", cuttersShape = "U_SHAPE", drillType = "ROUND";
    bool drillAllowIntersection = false;

    // The same pattern repeats for every input. GetData fetches the value and SourceCount > 0
    // requires a wire, so an input holding only a typed-in value is skipped and its key omitted.
    if (DA.GetData(0, ref enable) && Params.Input[0].SourceCount > 0)
      param["enable"] = enable;
    if (DA.GetData(1, ref gemShape) && Params.Input[1].SourceCount > 0)
      param["gemShape"] = gemShape;
    if (DA.GetData(2, ref gemSize) && Params.Input[2].SourceCount > 0)
      param["gemSize"] = gemSize;
    if (DA.GetData(3, ref angle) && Params.Input[3].SourceCount > 0)
      param["angle"] = angle;
    if (DA.GetData(4, ref minDistance) && Params.Input[4].SourceCount > 0)
      param["minDistance"] = minDistance;
    if (DA.GetData(5, ref vertical) && Params.Input[5].SourceCount > 0)
      param["vertical"] = vertical;
    if (DA.GetData(6, ref brightCut) && Params.Input[6].SourceCount > 0)
      param["brightCut"] = brightCut;
    if (DA.GetData(7, ref innerHeight) && Params.Input[7].SourceCount > 0)
      param["innerHeight"] = innerHeight;
    if (DA.GetData(8, ref innerWidth) && Params.Input[8].SourceCount > 0)
      param["innerWidth"] = innerWidth;
    if (DA.GetData(9, ref margin) && Params.Input[9].SourceCount > 0)
      param["margin"] = margin;
    // The setting mode is stored as received, with no trimming or case change. The fallback at the
    // end compares a trimmed form without regard to case.
    if (DA.GetData(10, ref typeProng) && Params.Input[10].SourceCount > 0)
      param["typeProng"] = typeProng;
    if (DA.GetData(11, ref prongHeight) && Params.Input[11].SourceCount > 0)
      param["prongHeight"] = prongHeight;
    if (DA.GetData(12, ref prongMoveInZ) && Params.Input[12].SourceCount > 0)
      param["prongMoveInZ"] = prongMoveInZ;
    if (DA.GetData(13, ref extensionForManufacturing) && Params.Input[13].SourceCount > 0)
      param["extensionForManufacturing"] = extensionForManufacturing;
    if (DA.GetData(14, ref gemInside) && Params.Input[14].SourceCount > 0)
      param["gemInside"] = gemInside;
    if (DA.GetData(15, ref automaticProngDiameter) && Params.Input[15].SourceCount > 0)
      param["automaticProngDiameter"] = automaticProngDiameter;
    if (DA.GetData(16, ref prongDiameter) && Params.Input[16].SourceCount > 0)
      param["prongDiameter"] = prongDiameter;
    if (DA.GetData(17, ref cuttersStartHeight) && Params.Input[17].SourceCount > 0)
      param["cuttersStartHeight"] = cuttersStartHeight;
    if (DA.GetData(18, ref cuttersStartWidth) && Params.Input[18].SourceCount > 0)
      param["cuttersStartWidth"] = cuttersStartWidth;
    if (DA.GetData(19, ref cuttersEndHeight) && Params.Input[19].SourceCount > 0)
      param["cuttersEndHeight"] = cuttersEndHeight;
    if (DA.GetData(20, ref cuttersEndWidth) && Params.Input[20].SourceCount > 0)
      param["cuttersEndWidth"] = cuttersEndWidth;
    if (DA.GetData(21, ref cuttersShape) && Params.Input[21].SourceCount > 0)
      param["cuttersShape"] = cuttersShape;
    if (DA.GetData(22, ref cuttersLength) && Params.Input[22].SourceCount > 0)
      param["cuttersLength"] = cuttersLength;
    if (DA.GetData(23, ref cuttersMoveInZ) && Params.Input[23].SourceCount > 0)
      param["cuttersMoveInZ"] = cuttersMoveInZ;
    if (DA.GetData(24, ref cuttersMoveMiddleInZ) && Params.Input[24].SourceCount > 0)
      param["cuttersMoveMiddleInZ"] = cuttersMoveMiddleInZ;
    if (DA.GetData(25, ref cuttersShapeScale) && Params.Input[25].SourceCount > 0)
      param["cuttersShapeScale"] = cuttersShapeScale;
    // The V-cutters switch is stored under the key vcuttersEnable.
    if (DA.GetData(26, ref vcutters_enable) && Params.Input[26].SourceCount > 0)
      param["vcuttersEnable"] = vcutters_enable;
    if (DA.GetData(27, ref vcuttersStartHeight) && Params.Input[27].SourceCount > 0)
      param["vcuttersStartHeight"] = vcuttersStartHeight;
    if (DA.GetData(28, ref vcuttersStartWidth) && Params.Input[28].SourceCount > 0)
      param["vcuttersStartWidth"] = vcuttersStartWidth;
    if (DA.GetData(29, ref vcuttersEndHeight) && Params.Input[29].SourceCount > 0)
      param["vcuttersEndHeight"] = vcuttersEndHeight;
    if (DA.GetData(30, ref vcuttersEndWidth) && Params.Input[30].SourceCount > 0)
      param["vcuttersEndWidth"] = vcuttersEndWidth;
    if (DA.GetData(31, ref vcuttersLength) && Params.Input[31].SourceCount > 0)
      param["vcuttersLength"] = vcuttersLength;
    if (DA.GetData(32, ref vcuttersMoveInZ) && Params.Input[32].SourceCount > 0)
      param["vcuttersMoveInZ"] = vcuttersMoveInZ;
    // Drill: the shape when on, NONE when off, set as soon as either the
    // enable switch or the shape is wired.
    bool drillEnableSet = DA.GetData(33, ref drillShapeOn) && Params.Input[33].SourceCount > 0;
    // Both reads are assigned to separate variables before the test, so Drill Shape is still read
    // when Drill Enable is wired. If only Drill Shape is wired, drillShapeOn stays false and the
    // key becomes NONE. If only Drill Enable is wired as true, the default ROUND is used. With
    // Drill Enable true and Drill Shape SQUARE, the key is SQUARE.
    bool drillTypeSet = DA.GetData(34, ref drillType) && Params.Input[34].SourceCount > 0;
    if (drillEnableSet || drillTypeSet)
      param["drillType"] = drillShapeOn ? drillType : "NONE";
    if (DA.GetData(35, ref drillWidth) && Params.Input[35].SourceCount > 0)
      param["drillWidth"] = drillWidth;
    if (DA.GetData(36, ref drillHeight) && Params.Input[36].SourceCount > 0)
      param["drillHeight"] = drillHeight;
    if (DA.GetData(37, ref drillAllowIntersection) && Params.Input[37].SourceCount > 0)
      param["drillAllowIntersection"] = drillAllowIntersection;

    // Distribution: ANGLE or COUNT, and the exact number of gems for COUNT.
    string mode = null;
    int count = 0;
    // Empty or whitespace-only text is ignored. Other text is trimmed and upper-cased, so " count
    // " is stored as COUNT.
    if (DA.GetData(38, ref mode) && Params.Input[38].SourceCount > 0 && !string.IsNullOrWhiteSpace(mode))
      param["mode"] = mode.Trim().ToUpperInvariant();
    // Only a positive count is stored. A wired 0 or -3 adds no key.
    if (DA.GetData(39, ref count) && Params.Input[39].SourceCount > 0 && count > 0)
      param["count"] = count;

    bool removeChannel = false;
    // Remove Channel is stored under enableScallopRemoveChannel.
    if (DA.GetData(40, ref removeChannel) && Params.Input[40].SourceCount > 0)
      param["enableScallopRemoveChannel"] = removeChannel;

    // These locals also reach the dictionary only from wired inputs. Their starting values of true
    // and 1.0 are never written themselves.
    bool prongDistanceAuto = true, cuttersEnableSet = true, showDrillCutters = true;
    double prongDistanceMm = 1.0;
    if (DA.GetData(41, ref prongDistanceAuto) && Params.Input[41].SourceCount > 0)
      param["automaticProngDistance"] = prongDistanceAuto;
    if (DA.GetData(42, ref prongDistanceMm) && Params.Input[42].SourceCount > 0)
      param["prongDistance"] = prongDistanceMm;
    // Once cuttersEnable is set here, the setting-mode fallback further down does not run, because
    // that fallback needs this key to be absent.
    if (DA.GetData(43, ref cuttersEnableSet) && Params.Input[43].SourceCount > 0)
      param["cuttersEnable"] = cuttersEnableSet;
    if (DA.GetData(44, ref showDrillCutters) && Params.Input[44].SourceCount > 0)
      param["showDrillCutters"] = showDrillCutters;

    // Drill-cutter dials
    string[] drillCutterKeys = { "drillCutterHeightTop", "drillCutterHeightCrown",
      "drillCutterHeightGirdle", "drillCutterHeightPavilion", "drillCutterHeightDrill",
      "drillCutterSizeTop", "drillCutterSizeDrill", "drillCutterSizeBottom", "drillCutterGemInside" };
    // Inputs 45 to 53 map in order onto the nine keys through index 45 + j. For example, j = 8
    // reads input 53 into drillCutterGemInside. The array order must match the registration order
    // of those inputs.
    for (int j = 0; j < drillCutterKeys.Length; j++)
    {
      double v = 0;
      if (DA.GetData(45 + j, ref v) && Params.Input[45 + j].SourceCount > 0)
        param[drillCutterKeys[j]] = v;
    }
    int drillType2 = 0;
    // Input 54 is an integer stored as drillCutterType. It is separate from the text drillType key
    // built from Drill Shape.
    if (DA.GetData(54, ref drillType2) && Params.Input[54].SourceCount > 0)
      param["drillCutterType"] = drillType2;
    bool splitRunAtTop = false;
    // Input 55, the last one registered, sets splitRunAtTop.
    if (DA.GetData(55, ref splitRunAtTop) && Params.Input[55].SourceCount > 0)
      param["splitRunAtTop"] = splitRunAtTop;

    // Cutters on or off: an unwired Cutters Enable with a wired Setting Mode
    // follows the setting mode (on for SCALLOPED).
    if (!param.ContainsKey("cuttersEnable") && param.ContainsKey("typeProng"))
    {
      // The fallback sits after all reads because it depends on whether cuttersEnable and
      // typeProng were set above. Convert.ToString and the trim let " scalloped" match, giving
      // cuttersEnable true, while SHARED, FLUSH or NONE give false. With Setting Mode unwired,
      // nothing is added.
      var mode2 = param.ContainsKey("typeProng") ? Convert.ToString(param["typeProng"]) : null;
      param["cuttersEnable"] = string.Equals(mode2?.Trim(), "SCALLOPED", StringComparison.OrdinalIgnoreCase);
    }

    // The dictionary is wrapped for output even when no input is wired, in which case it is empty.
    DA.SetData(0, new GH_ParamsDictionary(param));
  }

  protected override System.Drawing.Bitmap Icon => ArtisanGrasshopper.Properties.Resources.CLASSIC_GEMS;
  /// <summary>
  /// Grasshopper identifies the component in saved definitions by this GUID, so it must stay fixed
  /// once files reference it.
  /// </summary>
  public override Guid ComponentGuid => new Guid("6A7A5947-BD4E-4A88-9AE0-4A12483791FB");

  /// <summary>
  /// Loading a saved component goes through ReaderIO.Read, which receives this instance, the reader
  /// and base.Read.
  /// </summary>
  public override bool Read(GH_IO.Serialization.GH_IReader reader) => ReaderIO.Read(this, reader, base.Read);
  public override GH_Exposure Exposure => GH_Exposure.obscure;
}
