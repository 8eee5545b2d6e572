/*
 * Gathers the wired Bypass shank body inputs into a dictionary of connector keys and outputs it
 * wrapped in a GH_ParamsDictionary. SolveInstance first passes the license check, then visits each
 * input by its index constant. A key is written only when GetData succeeds and that input has at
 * least one source. The Profile text becomes a ring-profile Asset through ResolveRingProfile,
 * double inputs go through the Number helper, and integer and boolean inputs are read inline. The
 * index constants must stay in step with the order of registration in RegisterInputParams.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using ShapesKernel.Models;
using ArtisanGrasshopper.Components.Assets;
using ArtisanGrasshopper.Components.Readers.Primary;
using System;
using System.Collections.Generic;
using System.Drawing;
using ArtisanGrasshopper.Objects;
using ShapesKernel.Serializers.Backend;

namespace ArtisanGrasshopper.Components.Shanks.Bypass
{
    /// <summary>
    /// Builds the body connector of the Artisan "Bypass" shank.
    /// </summary>
    /// <remarks>
    /// Only the wired inputs are emitted. Every field left empty is omitted so that the values of the
    /// Bypass JSON input underneath stay as they are.
    /// </remarks>
    public class BypassShankParametersComponent : GH_Component
    {
        /// <summary>
        /// Input indices. Each must equal the position at which RegisterInputParams adds its
        /// parameter, because SolveInstance and Number fetch data and check SourceCount by these
        /// numbers. Inserting an input shifts every later index.
        /// </summary>
        private const int InProfile = 0;
        private const int InTopWidth = 1;
        private const int InTopHeight = 2;
        private const int InBottomWidth = 3;
        private const int InBottomHeight = 4;
        private const int InCapDistance = 5;
        private const int InArmTangent = 6;
        private const int InArmAngle = 7;
        private const int InArmWidth = 8;
        private const int InArmHeight = 9;
        private const int InTipRotation = 10;
        private const int InDisplacement = 11;
        private const int InDisplacementStart = 12;
        private const int InBridgeEnable = 13;
        private const int InBridgeAngle = 14;
        private const int InBridgeWidth = 15;
        private const int InBridgeThickness = 16;
        private const int InBridgeDiskDiameter = 17;
        private const int InUseStations = 18;
        /// <summary>
        /// Last input index. The loop that marks inputs optional runs up to it, so an input added
        /// after Station Count needs this bound moved too.
        /// </summary>
        private const int InStationCount = 19;

        /// <summary>
        /// Initializes a new instance of the <see cref="BypassShankParametersComponent"/> class.
        /// </summary>
        public BypassShankParametersComponent() : base("Bypass - Shank Params", "Bypass - Shank Params", "Parameters for Bypass Shank", "Shanks", "Shanks")
        {
        }

        /// <summary>
        /// Defines the input parameters.
        /// </summary>
        /// <param name="pManager">Input parameter manager.</param>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Profile", "Profile", "Ring profile: HALF_ROUND, OVAL, RECTANGLE, ROUNDED_TRAPEZOID or a profile asset name (e.g. 006)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Top Width", "Top Width", "Top width of the shank", GH_ParamAccess.item);
            pManager.AddNumberParameter("Top Height", "Top Height", "Top height of the shank", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bottom Width", "Bottom Width", "Bottom width of the shank", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bottom Height", "Bottom Height", "Bottom height of the shank", GH_ParamAccess.item);
            pManager.AddNumberParameter("Cap Distance", "Cap Distance", "Cap distance", GH_ParamAccess.item);
            pManager.AddNumberParameter("Arm Tangent", "Arm Tangent", "Tangent control", GH_ParamAccess.item);
            pManager.AddNumberParameter("Arm Angle", "Arm Angle", "Arm angle", GH_ParamAccess.item);
            pManager.AddNumberParameter("Arm Width", "Arm Width", "Arm width", GH_ParamAccess.item);
            pManager.AddNumberParameter("Arm Height", "Arm Height", "Arm height", GH_ParamAccess.item);
            pManager.AddNumberParameter("Tip Rotation", "Tip Rotation", "Tip profile rotation in degrees about the rail tangent", GH_ParamAccess.item);
            pManager.AddNumberParameter("Displacement", "Displacement", "Maximum Y displacement of the arm tip (mm), controls the crossover", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Displacement Start", "Displacement Start", "Rail point (1-8, 1 = bottom) where the progressive displacement starts", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Bridge Enable", "Bridge Enable", "Enable/disable bridge", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bridge Angle", "Bridge Angle", "Angle in degrees from the top of the ring where the bridge ends", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bridge Width", "Bridge Width", "Bridge width", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bridge Thickness", "Bridge Thickness", "Bridge thickness", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bridge Disk Diam", "Bridge Disk Diam", "Diameter of the central cylinder joining the two bridge halves", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Use Stations", "Use Stations", "The sweep follows the profile stations instead of the top/bottom gradient", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Station Count", "Station Count", "Number of profile stations along the band (Use Stations)", GH_ParamAccess.item);

            // Marking all twenty inputs optional lets the component solve with any subset wired,
            // including none. In that case the output is an empty dictionary.
            for (int i = 0; i <= InStationCount; i++)
                pManager[i].Optional = true;
        }

        /// <summary>
        /// Defines the output parameters.
        /// </summary>
        /// <param name="pManager">Output parameter manager.</param>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Shank Params", "Shank Params", "The wired inputs only, for the Shank input of the Bypass (a Panel shows it as JSON). They go on top of its JSON input.", GH_ParamAccess.item);
        }

        /// <summary>Solve instance.</summary>
        /// <param name="DA">Data access.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Without a valid license the method returns before SetData, so no Shank Params value
            // is produced for that solution.
            if (!ArtisanLicense.Require(this)) return;

            // Maps connector keys to values. Only keys for wired inputs are ever added, so its
            // size ranges from zero to one entry per input.
            var p = new Dictionary<string, object>();

            string profile = null;
            // Three conditions must hold: GetData must succeed, the input must have a source, and
            // the text must not be blank. A value stored in the parameter without a wire is
            // therefore not emitted, and a wired empty or whitespace string adds nothing.
            if (DA.GetData(InProfile, ref profile) && Params.Input[InProfile].SourceCount > 0 && !string.IsNullOrWhiteSpace(profile))
            {
                // A null result is treated as an unknown name. No asset key is written and only a
                // Remark is raised, so the other wired values are still output.
                var asset = ResolveRingProfile(profile);
                if (asset != null) p["asset"] = asset;
                else AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, $"Unknown ring profile '{profile}'. Use HALF_ROUND, OVAL, RECTANGLE, ROUNDED_TRAPEZOID or a profile asset name.");
            }

            // Each call writes its key only for a wired input. For example, Top Width wired to 2.5
            // yields topWidth = 2.5, while an unwired Top Height yields no topHeight key at all.
            Number(DA, InTopWidth, "topWidth", p);
            Number(DA, InTopHeight, "topHeight", p);
            Number(DA, InBottomWidth, "bottomWidth", p);
            Number(DA, InBottomHeight, "bottomHeight", p);
            Number(DA, InCapDistance, "capDistance", p);
            Number(DA, InArmTangent, "armTangent", p);
            Number(DA, InArmAngle, "armAngle", p);
            Number(DA, InArmWidth, "armWidth", p);
            Number(DA, InArmHeight, "armHeight", p);
            Number(DA, InTipRotation, "tipRotation", p);
            Number(DA, InDisplacement, "displacement", p);

            // Integer inputs are read inline because Number reads doubles. The wired value is
            // copied into displacementStart as given.
            int displacementStart = 0;
            if (DA.GetData(InDisplacementStart, ref displacementStart) && Params.Input[InDisplacementStart].SourceCount > 0)
                p["displacementStart"] = displacementStart;

            // The initial false never reaches the output on its own. A wired false writes
            // bridgeEnable = false, while an unwired input writes nothing, leaving the underlying
            // value in place.
            bool bridgeEnable = false;
            if (DA.GetData(InBridgeEnable, ref bridgeEnable) && Params.Input[InBridgeEnable].SourceCount > 0)
                p["bridgeEnable"] = bridgeEnable;

            Number(DA, InBridgeAngle, "bridgeAngle", p);
            Number(DA, InBridgeWidth, "bridgeWidth", p);
            Number(DA, InBridgeThickness, "bridgeThickness", p);
            Number(DA, InBridgeDiskDiameter, "bridgeDiskDiameter", p);

            // Same wired-only pattern as Bridge Enable, written under useStations.
            bool useStations = false;
            if (DA.GetData(InUseStations, ref useStations) && Params.Input[InUseStations].SourceCount > 0)
                p["useStations"] = useStations;

            // Same wired-only integer pattern as Displacement Start, written under stationCount.
            int stationCount = 0;
            if (DA.GetData(InStationCount, ref stationCount) && Params.Input[InStationCount].SourceCount > 0)
                p["stationCount"] = stationCount;

            // Output 0 is the only registered output. The dictionary is sent even when it is
            // empty.
            DA.SetData(0, new GH_ParamsDictionary(p));
        }

        /// <summary>
        /// Shared reader for the double inputs. It reads into a local starting at 0 and assigns
        /// dict[key] only when GetData succeeds and the input has a source, so that 0 never appears
        /// in the output. Assigning through the indexer overwrites any earlier value under the same
        /// key instead of throwing.
        /// </summary>
        private void Number(IGH_DataAccess DA, int index, string key, Dictionary<string, object> dict)
        {
            double value = 0;
            if (DA.GetData(index, ref value) && Params.Input[index].SourceCount > 0) dict[key] = value;
        }

        /// <summary>
        /// Performs the backwards-compatible component state read.
        /// </summary>
        /// <param name="reader">The Grasshopper archive reader.</param>
        /// <returns><c>true</c> if reading succeeds; otherwise <c>false</c>.</returns>
        public override bool Read(GH_IO.Serialization.GH_IReader reader)
            => ReaderIO.Read(this, reader, base.Read);

        /// <summary>
        /// Looks the name up as a RING_PROFILE among AssetRecord.RingProfiles through
        /// AssetResolver. SolveInstance passes only the name, so inline stays null for that call.
        /// </summary>
        private static Asset ResolveRingProfile(string name, string inline = null)
            => AssetResolver.Resolve(TypeOfAssetBackend.RING_PROFILE, name, inline, AssetRecord.RingProfiles);

        /// <summary>Exposure.</summary>
        public override GH_Exposure Exposure => GH_Exposure.obscure;

        /// <summary>Icon.</summary>
        protected override Bitmap Icon => Properties.Resources.SHANK_BYPASS;

        /// <summary>
        /// Gets the unique identifier of the Grasshopper component.
        /// </summary>
        public override Guid ComponentGuid => new Guid("D8A24F5B-3E71-49C2-8F6D-B19E7C4A0356");
    }
}
