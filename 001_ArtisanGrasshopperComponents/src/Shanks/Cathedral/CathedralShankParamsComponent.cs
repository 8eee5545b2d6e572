/*
 * Gathers up to fifteen optional cathedral-shank inputs and packs only the wired ones into a
 * string-keyed dictionary, which goes out on the single output wrapped in GH_ParamsDictionary. The
 * profile name is first turned into an asset object by ResolveRingProfile and stored under
 * "asset". Every other input is stored as its raw number or boolean under a camelCase key. The
 * helper fw lets a value in only when its input has at least one wire, so a consumer can tell an
 * unset value from an explicit zero or false. The order in which inputs are registered sets the
 * indices that SolveInstance and fw read, so the two must stay in step.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using ArtisanGrasshopper.Objects;
using ArtisanGrasshopper.Components.Assets;
using ShapesKernel.Models;
using ShapesKernel.Serializers.Backend;

namespace ArtisanGrasshopper.Components.Shanks.Cathedral
{
    public class CathedralShankParamsComponent : GH_Component
    {
        public CathedralShankParamsComponent()
                : base("Cathedral - Shank Params", "Cathedral - Shank Params",
              "Parameters for Cathedral Shank",
              "Shanks", "Shanks") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Each input is registered and then marked optional by its index, so index i here must
            // match the index read in SolveInstance, and inserting a parameter shifts every later
            // index.
            pManager.AddTextParameter("Profile", "Profile", "Ring profile: HALF_ROUND, OVAL, RECTANGLE or ROUNDED_TRAPEZOID", GH_ParamAccess.item);
            pManager[0].Optional = true;
            pManager.AddNumberParameter("Top Width", "Top Width", "Top width of the shank", GH_ParamAccess.item);
            pManager[1].Optional = true;
            pManager.AddNumberParameter("Top Height", "Top Height", "Top height of the shank", GH_ParamAccess.item);
            pManager[2].Optional = true;
            pManager.AddNumberParameter("Bottom Width", "Bottom Width", "Bottom width of the shank", GH_ParamAccess.item);
            pManager[3].Optional = true;
            pManager.AddNumberParameter("Bottom Height", "Bottom Height", "Bottom height of the shank", GH_ParamAccess.item);
            pManager[4].Optional = true;
            pManager.AddNumberParameter("Cap Distance", "Cap Distance", "Cap distance", GH_ParamAccess.item);
            pManager[5].Optional = true;
            pManager.AddNumberParameter("Arm Tangent", "Arm Tangent", "Tangent control", GH_ParamAccess.item);
            pManager[6].Optional = true;
            pManager.AddNumberParameter("Arm Angle", "Arm Angle", "Arm angle", GH_ParamAccess.item);
            pManager[7].Optional = true;
            pManager.AddNumberParameter("Arm Width", "Arm Width", "Arm width", GH_ParamAccess.item);
            pManager[8].Optional = true;
            pManager.AddNumberParameter("Arm Height", "Arm Height", "Arm height", GH_ParamAccess.item);
            pManager[9].Optional = true;
            pManager.AddBooleanParameter("Bridge Enable", "Bridge Enable", "Enable/disable bridge", GH_ParamAccess.item);
            pManager[10].Optional = true;
            pManager.AddNumberParameter("Bridge Width", "Bridge Width", "Bridge width", GH_ParamAccess.item);
            pManager[11].Optional = true;
            pManager.AddNumberParameter("Bridge Thickness", "Bridge Thickness", "Bridge thickness", GH_ParamAccess.item);
            pManager[12].Optional = true;
            pManager.AddNumberParameter("Bridge Fillet", "Bridge Fillet", "Bridge fillet", GH_ParamAccess.item);
            pManager[13].Optional = true;
            pManager.AddNumberParameter("Bridge Disk Diam", "Bridge Disk Diam", "Bridge disk diameter", GH_ParamAccess.item);
            pManager[14].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Shank Params", "Shank Params", "Dictionary of shank parameters", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // If the license check fails, the method returns before SetData, so the output stays
            // empty for this solve.
            if (!ArtisanLicense.Require(this)) return;
            var dict = new Dictionary<string, object>();
            string? profile = null;
            // Zero and false are only starting slots for GetData; they reach the dictionary only
            // when the matching input supplied a value.
            double topWidth = 0, topHeight = 0, bottomWidth = 0, bottomHeight = 0, armTangent = 0, armAngle = 0, armWidth = 0, armHeight = 0, capDistance = 0, bridgeWidth = 0, bridgeThickness = 0, bridgeFillet = 0, bridgeDiskDiameter = 0;
            bool bridgeEnable = false;

            // There are three gates: GetData must succeed, the input must be wired (fw), and the
            // text must not be blank; blank text adds no "asset" key and raises no warning.
            if (DA.GetData<string>(0, ref profile) && fw(0) && !string.IsNullOrWhiteSpace(profile))
            {
                // An unknown name gives null from the resolver, and that becomes a warning rather
                // than an error, so the other parameters are still output.
                var asset = ResolveRingProfile(profile);
                if (asset != null) dict["asset"] = asset;
                else AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                  $"Unknown ring profile '{profile}'. Use HALF_ROUND, OVAL, RECTANGLE or ROUNDED_TRAPEZOID.");
            }
            // These keys match the ones BuildConnector writes in CathedralShankReaderComponent.
            // For example, wiring only Top Width with 2.5 outputs {"topWidth": 2.5} and nothing
            // else.
            if (DA.GetData<double>(1, ref topWidth) && fw(1)) dict["topWidth"] = topWidth;
            if (DA.GetData<double>(2, ref topHeight) && fw(2)) dict["topHeight"] = topHeight;
            if (DA.GetData<double>(3, ref bottomWidth) && fw(3)) dict["bottomWidth"] = bottomWidth;
            if (DA.GetData<double>(4, ref bottomHeight) && fw(4)) dict["bottomHeight"] = bottomHeight;
            if (DA.GetData<double>(5, ref capDistance) && fw(5)) dict["capDistance"] = capDistance;
            if (DA.GetData<double>(6, ref armTangent) && fw(6)) dict["armTangent"] = armTangent;
            if (DA.GetData<double>(7, ref armAngle) && fw(7)) dict["armAngle"] = armAngle;
            if (DA.GetData<double>(8, ref armWidth) && fw(8)) dict["armWidth"] = armWidth;
            if (DA.GetData<double>(9, ref armHeight) && fw(9)) dict["armHeight"] = armHeight;
            if (DA.GetData<bool>(10, ref bridgeEnable) && fw(10)) dict["bridgeEnable"] = bridgeEnable;
            if (DA.GetData<double>(11, ref bridgeWidth) && fw(11)) dict["bridgeWidth"] = bridgeWidth;
            if (DA.GetData<double>(12, ref bridgeThickness) && fw(12)) dict["bridgeThickness"] = bridgeThickness;
            if (DA.GetData<double>(13, ref bridgeFillet) && fw(13)) dict["bridgeFillet"] = bridgeFillet;
            if (DA.GetData<double>(14, ref bridgeDiskDiameter) && fw(14)) dict["bridgeDiskDiameter"] = bridgeDiskDiameter;

            // A dictionary is set even when it is empty because nothing was wired or resolved.
            DA.SetData(0, new GH_ParamsDictionary(dict));
        }

        protected override Bitmap Icon => Properties.Resources.CATHEDRAL_SHANK;
        public override GH_Exposure Exposure => GH_Exposure.obscure;
        /// <summary>
        /// Grasshopper identifies saved component instances by this GUID, so changing it breaks the
        /// link to existing definitions.
        /// </summary>
        public override Guid ComponentGuid
            => new Guid("C10B7D17-00C7-44D9-918D-2DA7E44C14C3");

        /// <summary>
        /// This counts wires only; a value stored in the parameter itself with no wire leaves
        /// SourceCount at zero, and that value is ignored.
        /// </summary>
        private bool fw(int i) => Params.Input[i].SourceCount > 0;

        /// <summary>
        /// Only a profile name is available here, so the inline argument stays null.
        /// </summary>
        private static ShapesKernel.Models.Asset? ResolveRingProfile(string name, string? inline = null) =>
            AssetResolver.Resolve(TypeOfAssetBackend.RING_PROFILE, name, inline, AssetRecord.RingProfiles);
    }
}
