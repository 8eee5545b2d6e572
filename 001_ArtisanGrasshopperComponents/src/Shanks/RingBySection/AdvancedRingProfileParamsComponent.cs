/*
 * Collects the settings of one profile section and emits them as a dictionary wrapped in a
 * GH_ParamsDictionary, meant for the Profiles input of RingBySectionComponent. Each key is added
 * only when GetData succeeds and the matching input has at least one wire. A value typed into an
 * unwired input as persistent data is therefore left out. With nothing wired, the output is an
 * empty dictionary.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ArtisanGrasshopper.Objects;
using ArtisanGrasshopper.Properties;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

namespace ArtisanGrasshopper.Components.Shanks.RingBySection
{
    /// <summary>
    /// The parameters of ONE profile section of the Advanced ring (RingBySection).
    /// It returns a dictionary with the following structure:
    /// {
    ///   "t": normalized position along the curve in [0, 1],
    ///   "height": profile height,
    ///   "width": profile width,
    ///   "rotation": profile rotation,
    ///   "displacement": displacement from the curve,
    ///   "type": profile type: COMFORT, FLAT...,
    ///   "thickness": profile thickness,
    ///   "comfort": comfort rounding value,
    ///   "enable": enable this section,
    ///   "label": optional text label for the profile.
    /// }
    /// Only the keys of wired inputs are present.
    /// </summary>
    public class AdvancedRingProfileParamsComponent : GH_Component
    {
        public AdvancedRingProfileParamsComponent()
            : base("Advanced - Profile Parameters", "Advanced Profile", "Parameters for a profile section of RingBySection", "Shanks", "Shanks")
        {
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // The order of these registrations fixes the indices 0 to 9 that SolveInstance reads,
            // so reordering them would put values under the wrong keys.
            pManager.AddNumberParameter("T", "T", "Normalized position along curve (0-1)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Height", "H", "Profile height", GH_ParamAccess.item);
            pManager.AddNumberParameter("Width", "W", "Profile width", GH_ParamAccess.item);
            pManager.AddNumberParameter("Rotation", "Rot", "Rotation of the profile", GH_ParamAccess.item);
            pManager.AddNumberParameter("Displacement", "Disp", "Displacement from curve", GH_ParamAccess.item);
            pManager.AddTextParameter("Type", "Type", "Profile type (COMFORT, FLAT, etc.)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Thickness", "Thk", "Profile thickness", GH_ParamAccess.item);
            pManager.AddNumberParameter("Comfort", "Comf", "Comfort rounding value", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Enable", "En", "Enable this section profile", GH_ParamAccess.item);
            pManager.AddTextParameter("Label", "Lbl", "Optional text label for the profile", GH_ParamAccess.item);
            // Every input is optional, so the component still solves with no wires and does not
            // turn orange for missing data.
            for (var i = 0; i < pManager.ParamCount; i++) pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Profile Params", "Params", "Dictionary of profile params: only the wired inputs, for the Profiles input of the Advanced component", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // When the license check fails, the method returns before any output is set.
            if (!ArtisanLicense.Require(this)) return;

            // The keys are lowercase strings. RingBySectionComponent strips "label" from each
            // profile dictionary before applying it, so that key never reaches the model.
            var params_dict = new Dictionary<string, object>();

            // These locals only serve as ref targets for GetData. Because a key is written only
            // for a wired input, these defaults never appear in the output.
            var t = 0.0;
            var height = 0.0;
            var width = 0.0;
            var rotation = 0.0;
            var displacement = 0.0;
            var type = "COMFORT";
            var thickness = 0.0;
            var comfort = 0.0;
            var enable = true;
            var label = "1";

            // Fill the dictionary with ONLY the components that are wired
            if (DA.GetData(0, ref t) && Params.Input[0].SourceCount > 0)
            {
                params_dict["t"] = t;
            }

            if (DA.GetData(1, ref height) && Params.Input[1].SourceCount > 0)
            {
                params_dict["height"] = height;
            }

            if (DA.GetData(2, ref width) && Params.Input[2].SourceCount > 0)
            {
                params_dict["width"] = width;
            }

            if (DA.GetData(3, ref rotation) && Params.Input[3].SourceCount > 0)
            {
                params_dict["rotation"] = rotation;
            }

            if (DA.GetData(4, ref displacement) && Params.Input[4].SourceCount > 0)
            {
                params_dict["displacement"] = displacement;
            }

            // The text is stored as given, with no check against COMFORT, FLAT or any other type
            // name.
            if (DA.GetData(5, ref type) && Params.Input[5].SourceCount > 0)
            {
                params_dict["type"] = type;
            }

            if (DA.GetData(6, ref thickness) && Params.Input[6].SourceCount > 0)
            {
                params_dict["thickness"] = thickness;
            }

            if (DA.GetData(7, ref comfort) && Params.Input[7].SourceCount > 0)
            {
                params_dict["comfort"] = comfort;
            }

            if (DA.GetData(8, ref enable) && Params.Input[8].SourceCount > 0)
            {
                params_dict["enable"] = enable;
            }

            if (DA.GetData(9, ref label) && Params.Input[9].SourceCount > 0)
            {
                params_dict["label"] = label;
            }

            // The dictionary is emitted even when empty, so downstream code always receives one
            // item.
            DA.SetData(0, new GH_ParamsDictionary(params_dict));
        }

        protected override Bitmap Icon => Resources.ADVANCED_PROFILE;

        /// <summary>
        /// Obscure exposure keeps the component out of the main toolbar panel.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.obscure;

        /// <summary>
        /// Grasshopper matches saved components by this GUID, so changing it would detach existing
        /// documents from this class.
        /// </summary>
        public override Guid ComponentGuid => new("F0A63DF0-87C4-4F28-AF4B-4B3E833BD111");
    }
}
