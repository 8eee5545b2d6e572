/*
 * Builds a channel setting, a metal band swept along a rail curve with a groove for gems, as a
 * Grasshopper component. SolveInstance starts from a ChannelSetting parsed from the JSON input, or
 * a new one, and fills in a missing profile with GetDefaultChannelProfile. It then layers the
 * wired T0/T1, margin, invert and flip inputs and the Section and Gems dictionaries on top, so
 * only values that are actually supplied override. The merged setting goes with the curve and the
 * optional orientation mesh to ChannelObject.Compute in the chosen computation mode. Its breps,
 * gems and cutters, plus a backend dictionary of the final setting, fill the four outputs.
 */
using System;
using System.Collections.Generic;
using ArtisanGrasshopper.Objects;
using ArtisanGrasshopper.Utilities;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rhino.Geometry;
using ShapesKernel.Enums;
using ShapesKernel.Gems;
using ShapesKernel.Models;
using ShapesKernel.Objects;

namespace ArtisanGrasshopper.Components.Gemsets.Channel
{
    /// <summary>
    /// Creates a channel setting: a metal band swept along a curve,
    /// with a groove carved so gems sit inside it.
    /// </summary>
    public class ArtisanChannelComponent : GH_Component
    {
        /// <summary>
        /// Input indices used by GetData and Params.Input. They must match the order of the Add
        /// calls in RegisterInputParams, and the loop that marks inputs optional relies on them
        /// being consecutive.
        /// </summary>
        private const int InCurve = 0;
        private const int InOrientation = 1;
        private const int InSection = 2;
        private const int InGems = 3;
        private const int InT0 = 4;
        private const int InT1 = 5;
        private const int InMargin = 6;
        private const int InInvertSegment = 7;
        private const int InFlipCurve = 8;
        private const int InComputationMode = 9;
        private const int InJson = 10;

        /// <summary>
        /// Output indices, matching the order of the Add calls in RegisterOutputParams.
        /// </summary>
        private const int OutBreps = 0;
        private const int OutGems = 1;
        private const int OutCutters = 2;
        private const int OutJson = 3;

        public ArtisanChannelComponent()
            : base("Channel", "Channel",
                "Creates a channel setting (metal band with a gem groove) swept along a curve",
                "Diamonds", "Gemsets")
        { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curve", "Curve", "Rail curve the channel is swept along", GH_ParamAccess.item);
            pManager.AddMeshParameter("Orientation Mesh", "Orientation",
                "Optional mesh that orients the section and the gems (its normal is up). If omitted, the curve plane normal is used.",
                GH_ParamAccess.item);
            pManager.AddGenericParameter("Section", "Section",
                "Metal section parameters (a Channel - Section Parameters). They go on top of the JSON input: only the values they carry change.",
                GH_ParamAccess.item);
            pManager.AddGenericParameter("Gems", "Gems",
                "Gem row and setting parameters (a Channel - Gems Parameters). They go on top of the JSON input: only the values they carry change.",
                GH_ParamAccess.item);
            pManager.AddNumberParameter("T0", "T0", "Segment start (curve parameter). Wire T0 and T1 to switch to Segment mode.",
                GH_ParamAccess.item);
            pManager.AddNumberParameter("T1", "T1", "Segment end (curve parameter). Wire T0 and T1 to switch to Segment mode.",
                GH_ParamAccess.item);
            pManager.AddNumberParameter("Margin", "Margin",
                "Gap (mm) between the end gem edge and the channel wall at each end (Segment only)",
                GH_ParamAccess.item, 0.0);
            pManager.AddBooleanParameter("Invert Segment", "Invert Segment",
                "Closed-curve Segment: pick the complementary (smaller) arc between T0 and T1",
                GH_ParamAccess.item, false);
            pManager.AddBooleanParameter("Flip Curve", "Flip Curve",
                "Reverse the curve direction: flips gem order and start point",
                GH_ParamAccess.item, false);
            // The default is read from SettingsService when the parameter is registered.
            // SolveInstance reads it again as the starting value before GetData.
            pManager.AddTextParameter("Computation Mode", "Computation Mode",
                "Computation mode: RENDER or MANUFACTURING. Defaults to RENDER.",
                GH_ParamAccess.item, SettingsService.GetComputationMode());
            pManager.AddTextParameter("JSON", "JSON", "JSON representation of a ChannelSetting", GH_ParamAccess.item);

            // Every input from InOrientation through InJson is optional, so only the curve is
            // required for the component to solve.
            for (int i = InOrientation; i <= InJson; i++)
                pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Breps", "Breps", "Brep parts of the channel (metal band + prongs)", GH_ParamAccess.list);
            pManager.AddParameter(new Param_GemObject(), "Gems", "Gems", "Gem objects placed in the channel", GH_ParamAccess.list);
            pManager.AddBrepParameter("Cutters", "Cutters", "Scalloped cutter breps (when Boolean Cutters is off)", GH_ParamAccess.list);
            pManager.AddGenericParameter("JSON", "JSON", "The channel values as built (backend keys). A Panel shows it as JSON.", GH_ParamAccess.item);
        }

        /// <summary>
        /// Reading is handed to ReaderIO.Read, with base.Read passed in as a callback.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader) => ArtisanGrasshopper.Components.Readers.Primary.ReaderIO.Read(this, reader, (r) => base.Read(r));

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // If the license check fails, the solve stops with all outputs unset.
            if (!ArtisanLicense.Require(this)) return;
            Curve inputCurve = null;
            // A missing, null or invalid curve is an error and ends the solve before any other
            // input is read.
            if (!DA.GetData(InCurve, ref inputCurve) || inputCurve == null || !inputCurve.IsValid)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid curve");
                return;
            }

            Mesh orientationMesh = null;
            // Left null when unwired; ChannelObject receives it as is.
            DA.GetData(InOrientation, ref orientationMesh);

            Dictionary<string, object> sectionDict = null;
            Dictionary<string, object> gemsDict = null;
            string jsonString = null;
            // ghGoo is shared by both generic inputs. Each one is kept only when it wraps a
            // Dictionary<string, object>; otherwise that dictionary stays null and its overrides
            // are skipped.
            GH_ObjectWrapper ghGoo = null;
            if (DA.GetData(InSection, ref ghGoo))
                sectionDict = ghGoo?.Value as Dictionary<string, object>;
            if (DA.GetData(InGems, ref ghGoo))
                gemsDict = ghGoo?.Value as Dictionary<string, object>;
            DA.GetData(InJson, ref jsonString);

            ChannelSetting setting = null;
            // JSON is the base layer. A blank string, or JSON that deserializes to null, falls
            // through to a new ChannelSetting. JSON that fails to parse is an error and ends the
            // solve.
            if (!string.IsNullOrWhiteSpace(jsonString))
            {
                try { setting = JsonConvert.DeserializeObject<ChannelSetting>(jsonString); }
                catch (Exception ex)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to parse JSON: " + ex.Message);
                    return;
                }
            }

            if (setting == null) setting = new ChannelSetting();
            // Only a missing profile is replaced, so a profile from JSON is kept. The Section
            // dictionary's asset can still override it below. GetDefaultChannelProfile may return
            // null.
            if (setting.Channel.Profile == null)
                setting.Channel.Profile = GetDefaultChannelProfile();

            double t0Val = 0.0, t1Val = 0.0;
            // A T value counts only when the input has a wired source. Data that GetData returns
            // without a wire is ignored.
            bool t0Wired = DA.GetData(InT0, ref t0Val) && Params.Input[InT0].SourceCount > 0;
            bool t1Wired = DA.GetData(InT1, ref t1Val) && Params.Input[InT1].SourceCount > 0;
            if (t0Wired) setting.T0 = t0Val;
            if (t1Wired) setting.T1 = t1Val;
            // Segment mode needs both ends. With T0 = 0.5 and T1 = 2.0 wired, RunMode becomes
            // SEGMENT. With only T0 wired, T0 is still stored, RunMode keeps its JSON or default
            // value, and a warning is shown.
            if (t0Wired && t1Wired) setting.RunMode = "SEGMENT";
            else if (t0Wired || t1Wired) AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                "Wire both T0 and T1 to enable Segment mode");

            double marginVal = 0.0;
            // Margin, Invert Segment and Flip Curve have registered defaults, so GetData succeeds
            // even when unwired. The SourceCount check stops those defaults from overwriting
            // values that came from JSON.
            if (DA.GetData(InMargin, ref marginVal) && Params.Input[InMargin].SourceCount > 0)
                setting.Margin = marginVal;
            bool invertSegment = false;
            if (DA.GetData(InInvertSegment, ref invertSegment) && Params.Input[InInvertSegment].SourceCount > 0)
                setting.InvertSegment = invertSegment;
            bool flipCurve = false;
            if (DA.GetData(InFlipCurve, ref flipCurve) && Params.Input[InFlipCurve].SourceCount > 0)
                setting.FlipCurve = flipCurve;

            if (sectionDict != null && setting.Channel != null)
            {
                var ch = setting.Channel;
                // The asset replaces the profile only when the value is an Asset instance; any
                // other type is ignored.
                if (sectionDict.ContainsKey("asset") && sectionDict["asset"] is Asset ch_a)
                    ch.Profile = ch_a;
                if (sectionDict.ContainsKey("width")) ch.Width = Convert.ToDouble(sectionDict["width"]);
                if (sectionDict.ContainsKey("height")) ch.Height = Convert.ToDouble(sectionDict["height"]);
                if (sectionDict.ContainsKey("positionZ")) ch.PositionZ = Convert.ToDouble(sectionDict["positionZ"]);
                if (sectionDict.ContainsKey("rotation")) ch.Rotation = Convert.ToDouble(sectionDict["rotation"]);
                if (sectionDict.ContainsKey("filletFactor")) ch.FilletFactor = Convert.ToDouble(sectionDict["filletFactor"]);
                if (sectionDict.ContainsKey("brightCut")) ch.BrightCut = Convert.ToDouble(sectionDict["brightCut"]);
                if (sectionDict.ContainsKey("innerWidth")) ch.InnerWidth = Convert.ToDouble(sectionDict["innerWidth"]);
                if (sectionDict.ContainsKey("innerHeight")) ch.InnerHeight = Convert.ToDouble(sectionDict["innerHeight"]);
            }

            if (gemsDict != null && setting.Gems != null)
            {
                ChannelGemsParameters gems = setting.Gems;
                // Enum keys are trimmed and parsed case-insensitively. An unrecognised name leaves
                // the current value unchanged.
                if (gemsDict.ContainsKey("shape") && Enum.TryParse<GemShape>(Convert.ToString(gemsDict["shape"])?.Trim(), true, out GemShape s1)) gems.Shape = s1;
                if (gemsDict.ContainsKey("gemSize")) gems.GemSize = Convert.ToDouble(gemsDict["gemSize"]);
                if (gemsDict.ContainsKey("minDistance")) gems.MinDistance = Convert.ToDouble(gemsDict["minDistance"]);
                if (gemsDict.ContainsKey("vertical")) gems.Vertical = Convert.ToDouble(gemsDict["vertical"]);
                if (gemsDict.ContainsKey("forceEvenNumber")) gems.ForceEvenNumber = Convert.ToBoolean(gemsDict["forceEvenNumber"]);

                // The prong type is stored trimmed and upper-cased, so " v " becomes "V".
                if (gemsDict.ContainsKey("typeProng")) gems.TypeProng = Convert.ToString(gemsDict["typeProng"])?.Trim().ToUpperInvariant();
                if (gemsDict.ContainsKey("gemInside")) gems.GemInside = Convert.ToDouble(gemsDict["gemInside"]);
                if (gemsDict.ContainsKey("prongHeight")) gems.ProngHeight = Convert.ToDouble(gemsDict["prongHeight"]);
                if (gemsDict.ContainsKey("prongDistance")) gems.ProngDistance = Convert.ToDouble(gemsDict["prongDistance"]);
                if (gemsDict.ContainsKey("automaticProngSize")) gems.AutomaticProngSize = Convert.ToBoolean(gemsDict["automaticProngSize"]);
                if (gemsDict.ContainsKey("prongExternalDiameter")) gems.ProngExternalDiameter = Convert.ToDouble(gemsDict["prongExternalDiameter"]);
                if (gemsDict.ContainsKey("prongInternalDiameter")) gems.ProngInternalDiameter = Convert.ToDouble(gemsDict["prongInternalDiameter"]);
                if (gemsDict.ContainsKey("prongEndMode") && Enum.TryParse<ChannelProngEndMode>(Convert.ToString(gemsDict["prongEndMode"])?.Trim(), true, out ChannelProngEndMode pe)) gems.ProngEndMode = pe;
                if (gemsDict.ContainsKey("extensionForManufacturing")) gems.ExtensionForManufacturing = Convert.ToDouble(gemsDict["extensionForManufacturing"]);

                // Flat "cutters…" and "vCutters…" keys write into the nested Cutters and VCutters
                // objects on the gems parameters.
                if (gemsDict.ContainsKey("cuttersStartHeight")) gems.Cutters.StartHeight = Convert.ToDouble(gemsDict["cuttersStartHeight"]);
                if (gemsDict.ContainsKey("cuttersStartWidth")) gems.Cutters.StartWidth = Convert.ToDouble(gemsDict["cuttersStartWidth"]);
                if (gemsDict.ContainsKey("cuttersEndHeight")) gems.Cutters.EndHeight = Convert.ToDouble(gemsDict["cuttersEndHeight"]);
                if (gemsDict.ContainsKey("cuttersEndWidth")) gems.Cutters.EndWidth = Convert.ToDouble(gemsDict["cuttersEndWidth"]);
                if (gemsDict.ContainsKey("cuttersLength")) gems.Cutters.Length = Convert.ToDouble(gemsDict["cuttersLength"]);
                if (gemsDict.ContainsKey("cuttersOverGirdle")) gems.Cutters.OverGirdle = Convert.ToDouble(gemsDict["cuttersOverGirdle"]);
                if (gemsDict.ContainsKey("cuttersOverGirdleMiddle")) gems.Cutters.OverGirdleMiddle = Convert.ToDouble(gemsDict["cuttersOverGirdleMiddle"]);
                if (gemsDict.ContainsKey("cuttersShape") && Enum.TryParse<MicroSettingCutterShape>(Convert.ToString(gemsDict["cuttersShape"])?.Trim(), true, out MicroSettingCutterShape cs)) gems.Cutters.Shape = cs;
                if (gemsDict.ContainsKey("cuttersShapeFactor")) gems.Cutters.ShapeFactor = Convert.ToDouble(gemsDict["cuttersShapeFactor"]);
                if (gemsDict.ContainsKey("booleanCutters")) gems.BooleanCutters = Convert.ToBoolean(gemsDict["booleanCutters"]);
                if (gemsDict.ContainsKey("enableScallopRemoveChannel")) gems.EnableScallopRemoveChannel = Convert.ToBoolean(gemsDict["enableScallopRemoveChannel"]);
                if (gemsDict.ContainsKey("vCuttersEnable")) gems.VCutters.Enable = Convert.ToBoolean(gemsDict["vCuttersEnable"]);
                if (gemsDict.ContainsKey("vCuttersStartHeight")) gems.VCutters.StartHeight = Convert.ToDouble(gemsDict["vCuttersStartHeight"]);
                if (gemsDict.ContainsKey("vCuttersStartWidth")) gems.VCutters.StartWidth = Convert.ToDouble(gemsDict["vCuttersStartWidth"]);
                if (gemsDict.ContainsKey("vCuttersEndHeight")) gems.VCutters.EndHeight = Convert.ToDouble(gemsDict["vCuttersEndHeight"]);
                if (gemsDict.ContainsKey("vCuttersEndWidth")) gems.VCutters.EndWidth = Convert.ToDouble(gemsDict["vCuttersEndWidth"]);
                if (gemsDict.ContainsKey("vCuttersLength")) gems.VCutters.Length = Convert.ToDouble(gemsDict["vCuttersLength"]);
                if (gemsDict.ContainsKey("vCuttersOverGirdle")) gems.VCutters.OverGirdle = Convert.ToDouble(gemsDict["vCuttersOverGirdle"]);
            }

            // Starts from the settings default. If the resulting text does not name a
            // ComputationMode (trimmed, case-insensitive), RENDER is used.
            string computationModeInput = SettingsService.GetComputationMode();
            DA.GetData(InComputationMode, ref computationModeInput);

            if (!Enum.TryParse(computationModeInput?.Trim(), true, out ComputationMode mode))
                mode = ComputationMode.RENDER;

            Brep[] breps = null;
            GemObject[] gemObjects = null;
            Brep[] cutters = null;

            try
            {
                // ChannelObject does all of the geometry work. A false return means nothing was
                // produced, so a warning is raised and the outputs stay unset.
                var co = new ChannelObject(inputCurve, orientationMesh, setting);
                if (!co.Compute(mode, out breps, out gemObjects, out cutters))
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Channel generation produced no geometry");
                    return;
                }
            }
            catch (ArgumentException ex)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Channel generation failed: " + ex.Message);
                return;
            }
            catch (Exception ex)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Channel generation failed: " + ex.Message);
                return;
            }

            // Outputs are written only after a successful Compute. Breps and cutters are passed
            // through as returned.
            DA.SetDataList(OutBreps, breps);

            var gemList = new List<GH_GemObject>();
            // Null entries are skipped, so the Gems output holds only wrapped GemObjects. A null
            // array gives an empty list.
            if (gemObjects != null)
                foreach (var go in gemObjects)
                    if (go != null)
                        gemList.Add(new GH_GemObject(go));
            DA.SetDataList(OutGems, gemList);

            DA.SetDataList(OutCutters, cutters);

            // Outputs the merged setting after all overrides, converted to backend keys by
            // ChannelBackendSerializer, not the JSON text that was given as input.
            DA.SetData(OutJson, new GH_ParamsDictionary(ChannelBackendSerializer.ToDictionary(setting)));
        }

        /// <summary>
        /// Returns the first channel-profile asset, in service order, whose Name is "014" or whose
        /// Semantic equals "domed rectangle" ignoring case. If none matches, or the list is null,
        /// it returns the service's default channel profile. Any exception from the asset service
        /// returns null instead, which leaves the setting without a profile.
        /// </summary>
        private static Asset GetDefaultChannelProfile()
        {
            try
            {
                var channelProfiles = Assets.AssetsLocalService.GetAssetByType(
                    Assets.TypeOfAssetBackend.CHANNEL_PROFILE);

                if (channelProfiles != null)
                {
                    foreach (var p in channelProfiles)
                        if (p.Name == "014"
                            || string.Equals(p.Semantic, "domed rectangle", StringComparison.OrdinalIgnoreCase))
                            return p;
                }

                return Assets.AssetsLocalService.GetDefaultAssetFor(
                    Assets.TypeOfAssetBackend.CHANNEL_PROFILE);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Shown in the secondary section of its toolbar panel.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.secondary;
        protected override System.Drawing.Bitmap Icon => Properties.Resources.GEMSETTING_CHANNEL;
        /// <summary>
        /// The GUID must stay constant, because saved definitions locate this component by it.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("b9427a1e-5f60-4c92-8d3b-6e14f7a0c589"); }
        }
    }
}
