/*
 * Reads the cutter fields of a bezel record dictionary and exposes each one as its own output,
 * plus a Connector dictionary. BuildConnector maps the record's snake_case bezel_cutter_ keys to
 * the camelCase keys that BezelCutterParametersComponent produces and ArtisanBezelComponent
 * applies. ArtisanBezelComponent also calls BuildConnector directly on its JSON input. A missing
 * key leaves its output empty and its connector entry absent, so the matching bezel value stays
 * untouched downstream.
 */
using System;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json.Linq;

namespace ArtisanGrasshopper.Components.Gemsets.Bezel
{
    public class BezelCutterReaderComponent : GH_Component
    {
        public BezelCutterReaderComponent()
          : base("Bezel Cutter Reader", "BezelCutterReader",
              "Reads a Bezel cutter dictionary and outputs its standard values.",
              "Readers", "Gemsets")
        { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Bezel Dictionary", "BezelDict", "Dictionary with bezel parameters.", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBooleanParameter("Enable", "Enable", "Enable cutters.", GH_ParamAccess.item);
            pManager.AddTextParameter("Profile", "Profile", "Cutter profile.", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Number", "Number", "Number of cutters.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Width", "Width", "Cutter width.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Height", "Height", "Cutter height.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Rotation", "Rotation", "Rotation.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Rotation V", "Rotation V", "Vertical rotation.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Rotation Global", "Rotation Global", "Global rotation.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Move In Vertical", "Move In Vertical", "Move in vertical.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Connector", "Connector", "All values as dictionary for direct connection to the Params component.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;

            // The object starts empty, so a missing or non-dictionary input still runs through the
            // reads below. Every typed output then stays unset, but the connector is still built.
            JObject obj = new JObject();

            GH_ObjectWrapper wrapper = null;
            if (DA.GetData(0, ref wrapper) && (wrapper?.Value) != null)
            {
                // JObject.FromObject turns the dictionary into JSON tokens, so the same Value<T>
                // lookups serve both this method and BuildConnector.
                if (wrapper.Value is System.Collections.Generic.Dictionary<string, object> dict)
                    obj = JObject.FromObject(dict);
                else
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Input is not a dictionary.");
            }
            else
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No bezel dictionary provided.");
            }

            // The null check on the indexer skips absent keys. Outputs that are never set stay
            // empty instead of carrying a default.
            if (obj["bezel_cutter_enable"] != null) DA.SetData(0, obj.Value<bool>("bezel_cutter_enable"));
            // The Profile output is the raw name from the record, while the connector holds the
            // resolved Asset.
            if (obj["bezel_cutter_profile"] != null) DA.SetData(1, obj.Value<string>("bezel_cutter_profile"));
            if (obj["bezel_cutter_number"] != null) DA.SetData(2, obj.Value<int>("bezel_cutter_number"));
            if (obj["bezel_cutter_width"] != null) DA.SetData(3, obj.Value<double>("bezel_cutter_width"));
            if (obj["bezel_cutter_height"] != null) DA.SetData(4, obj.Value<double>("bezel_cutter_height"));
            if (obj["bezel_cutter_rotation"] != null) DA.SetData(5, obj.Value<double>("bezel_cutter_rotation"));
            if (obj["bezel_cutter_rotation_v"] != null) DA.SetData(6, obj.Value<double>("bezel_cutter_rotation_v"));
            if (obj["bezel_cutter_rotation_global"] != null) DA.SetData(7, obj.Value<double>("bezel_cutter_rotation_global"));
            if (obj["bezel_cutter_move_in_vertical"] != null) DA.SetData(8, obj.Value<double>("bezel_cutter_move_in_vertical"));

            // The connector goes out as a plain Dictionary<string, object>, the type the bezel
            // component's Cutters input casts to.
            DA.SetData(9, BuildConnector(obj, this));
        }

        /// <summary>
        /// Same resolution as in BezelCutterParametersComponent, except that BuildConnector also
        /// supplies the record's inline asset text.
        /// </summary>
        private static ShapesKernel.Models.Asset ResolveCutterProfile(string name, string inline = null)
            => Assets.AssetResolver.Resolve(Assets.TypeOfAssetBackend.CLOSED_PROFILE, name, inline,
                ShapesKernel.Serializers.Backend.AssetRecord.ClosedCutterProfiles);

        /// <summary>
        /// The dictionary that BezelCutterParametersComponent takes as its input, built from a bezel record.
        /// </summary>
        internal static System.Collections.Generic.Dictionary<string, object> BuildConnector(JObject obj, GH_Component host)
        {
            var d = new System.Collections.Generic.Dictionary<string, object>();

            // The profile is resolved from both the name and the bezel_cutter_profile_asset text.
            // When the resolver returns null, the asset key is left out and the bezel keeps its
            // current profile.
            var cutterProfile = ResolveCutterProfile(
                obj.Value<string>("bezel_cutter_profile"), obj.Value<string>("bezel_cutter_profile_asset"));
            if (cutterProfile != null) d["asset"] = cutterProfile;
            // Example: a record with bezel_cutter_number 4 and bezel_cutter_rotation_v 15 gives
            // {number: 4, rotationV: 15.0}, plus an asset only if one resolved. Every other cutter
            // value of the bezel stays as it was.
            if (obj["bezel_cutter_enable"] != null) d["enable"] = obj.Value<bool>("bezel_cutter_enable");
            if (obj["bezel_cutter_number"] != null) d["number"] = obj.Value<int>("bezel_cutter_number");
            if (obj["bezel_cutter_width"] != null) d["width"] = obj.Value<double>("bezel_cutter_width");
            if (obj["bezel_cutter_height"] != null) d["height"] = obj.Value<double>("bezel_cutter_height");
            if (obj["bezel_cutter_rotation"] != null) d["rotation"] = obj.Value<double>("bezel_cutter_rotation");
            if (obj["bezel_cutter_rotation_v"] != null) d["rotationV"] = obj.Value<double>("bezel_cutter_rotation_v");
            if (obj["bezel_cutter_rotation_global"] != null) d["rotationGlobal"] = obj.Value<double>("bezel_cutter_rotation_global");
            if (obj["bezel_cutter_move_in_vertical"] != null) d["moveInVertical"] = obj.Value<double>("bezel_cutter_move_in_vertical");
            return d;
        }

        /// <summary>
        /// Hidden keeps this reader out of the component tabs.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;

        protected override Bitmap Icon => Properties.Resources.BEZEL_CUTTER;

        public override Guid ComponentGuid => new Guid("d9a3b403-8275-4294-85ba-c25d7bfa2308");
    }
}
