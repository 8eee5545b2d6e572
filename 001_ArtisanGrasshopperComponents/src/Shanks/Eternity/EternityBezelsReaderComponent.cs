/*
 * Turns a flat Eternity JSON text into separate bezel outputs plus one nested dictionary.
 * SolveInstance checks the licence, reads the single text input, parses it with Newtonsoft's
 * JObject.Parse, and copies each bezels_* property that exists to its own output; outputs for
 * absent properties stay unset. BuildConnector then repeats the same lookups, renaming the
 * snake_case keys into the camelCase, rail-nested layout that EternityBezelsParametersComponent
 * emits, and the result goes to the last output. The key mappings in SolveInstance and
 * BuildConnector are written separately, so a renamed JSON key must be changed in both.
 */
using System;
using System.Collections.Generic;
using GH_IO.Serialization;
using Grasshopper.Kernel;
using Newtonsoft.Json.Linq;

namespace ArtisanGrasshopper.Components.Shanks.Eternity
{
    public class EternityBezelsReaderComponent : GH_Component
    {
        public EternityBezelsReaderComponent()
          : base("Eternity Bezels Reader", "Eternity Bezels Reader",
              "Reads eternity bezels parameters from an Eternity JSON dictionary.",
              "Readers", "Shanks")
        {
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // The input is text rather than a dictionary object, and it must hold a JSON object,
            // not an array or a bare value, for JObject.Parse to succeed.
            pManager.AddTextParameter("Eternity", "Eternity",
                "Eternity parameters JSON dictionary.", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            // Outputs 0–17 list the same values in the same order as the parameters component's
            // inputs, and the connector comes after them as output 18. SolveInstance depends on
            // this numbering through its running counter and through the literal 18.
            pManager.AddTextParameter("Rail Mode", "Rail Mode",
                "Bezel rail mode (SINGLE / DOUBLE).", GH_ParamAccess.item);
            pManager.AddTextParameter("Shape", "Shape",
                "Bezel rail shape.", GH_ParamAccess.item);
            pManager.AddTextParameter("Profile Shape", "Profile Shape",
                "Profile shape.", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Remove Finger", "Remove Finger",
                "Remove inside finger geometry.", GH_ParamAccess.item);

            pManager.AddNumberParameter("Top Diameter", "Top Diameter",
                "Top rail diameter.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Top Width", "Top Width",
                "Top rail width.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Top Height", "Top Height",
                "Top rail height.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Top Move Z", "Top Move Z",
                "Top rail vertical shift.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Top Thread Dia.", "Top Thread Dia.",
                "Top thread diameter.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Top Thread X", "Top Thread X",
                "Top thread X offset.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Top Thread Y", "Top Thread Y",
                "Top thread Y offset.", GH_ParamAccess.item);

            pManager.AddNumberParameter("Bottom Diameter", "Bottom Diameter",
                "Bottom rail diameter.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bottom Width", "Bottom Width",
                "Bottom rail width.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bottom Height", "Bottom Height",
                "Bottom rail height.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bottom Move Z", "Bottom Move Z",
                "Bottom rail vertical shift.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bottom Thread Dia.", "Bottom Thread Dia.",
                "Bottom thread diameter.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bottom Thread X", "Bottom Thread X",
                "Bottom thread X offset.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bottom Thread Y", "Bottom Thread Y",
                "Bottom thread Y offset.", GH_ParamAccess.item);

            // A generic parameter, so it can carry the plain Dictionary<string, object> that
            // BuildConnector returns.
            pManager.AddGenericParameter("Connector", "Connector",
                "All values as dictionary for direct connection to Params component.",
                GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;

            string jsonString = null;
            // A missing or whitespace-only input ends the solve silently with every output empty,
            // whereas malformed JSON raises an error message.
            if (!DA.GetData(0, ref jsonString) || string.IsNullOrWhiteSpace(jsonString)) return;

            JObject obj;
            // A parse failure is caught and reported on the component instead of being thrown out
            // of SolveInstance.
            try { obj = JObject.Parse(jsonString); }
            catch (Exception ex)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Failed to parse JSON: {ex.Message}");
                return;
            }

            // The counter advances after every block whether or not the key was found, so a
            // missing key skips only its own output and later values still reach the right index.
            // Example: with bezels_shape absent, i still moves from 1 to 2 and bezels_profile goes
            // to output 2.
            int i = 0;

            // The JObject indexer returns null only when the property is absent; Value<T> then
            // converts the token to the type of the matching output.
            if (obj["bezels_bezel_rail_mode"] != null)
                DA.SetData(i, obj.Value<string>("bezels_bezel_rail_mode"));
            i++; // 0 Rail Mode

            if (obj["bezels_shape"] != null)
                DA.SetData(i, obj.Value<string>("bezels_shape"));
            i++; // 1 Shape

            if (obj["bezels_profile"] != null)
                DA.SetData(i, obj.Value<string>("bezels_profile"));
            i++; // 2 Profile Shape

            // Remove Finger is read as a bool, so the JSON must hold a value that Value<bool> can
            // convert.
            if (obj["bezels_remove_finger"] != null)
                DA.SetData(i, obj.Value<bool>("bezels_remove_finger"));
            i++; // 3 Remove Finger

            // The fourteen rail values are all read as doubles and fill outputs 4–10 for the top
            // rail and 11–17 for the bottom rail.
            if (obj["bezels_top_rail_diameter"] != null)
                DA.SetData(i, obj.Value<double>("bezels_top_rail_diameter"));
            i++; // 4 Top Diameter

            if (obj["bezels_top_rail_width"] != null)
                DA.SetData(i, obj.Value<double>("bezels_top_rail_width"));
            i++; // 5 Top Width

            if (obj["bezels_top_rail_height"] != null)
                DA.SetData(i, obj.Value<double>("bezels_top_rail_height"));
            i++; // 6 Top Height

            if (obj["bezels_top_rail_move_in_z"] != null)
                DA.SetData(i, obj.Value<double>("bezels_top_rail_move_in_z"));
            i++; // 7 Top Move Z

            if (obj["bezels_top_rail_thread_diameter"] != null)
                DA.SetData(i, obj.Value<double>("bezels_top_rail_thread_diameter"));
            i++; // 8 Top Thread Dia.

            if (obj["bezels_top_rail_thread_x"] != null)
                DA.SetData(i, obj.Value<double>("bezels_top_rail_thread_x"));
            i++; // 9 Top Thread X

            if (obj["bezels_top_rail_thread_y"] != null)
                DA.SetData(i, obj.Value<double>("bezels_top_rail_thread_y"));
            i++; // 10 Top Thread Y

            if (obj["bezels_bottom_rail_diameter"] != null)
                DA.SetData(i, obj.Value<double>("bezels_bottom_rail_diameter"));
            i++; // 11 Bottom Diameter

            if (obj["bezels_bottom_rail_width"] != null)
                DA.SetData(i, obj.Value<double>("bezels_bottom_rail_width"));
            i++; // 12 Bottom Width

            if (obj["bezels_bottom_rail_height"] != null)
                DA.SetData(i, obj.Value<double>("bezels_bottom_rail_height"));
            i++; // 13 Bottom Height

            if (obj["bezels_bottom_rail_move_in_z"] != null)
                DA.SetData(i, obj.Value<double>("bezels_bottom_rail_move_in_z"));
            i++; // 14 Bottom Move Z

            if (obj["bezels_bottom_rail_thread_diameter"] != null)
                DA.SetData(i, obj.Value<double>("bezels_bottom_rail_thread_diameter"));
            i++; // 15 Bottom Thread Dia.

            if (obj["bezels_bottom_rail_thread_x"] != null)
                DA.SetData(i, obj.Value<double>("bezels_bottom_rail_thread_x"));
            i++; // 16 Bottom Thread X

            // This last block has no increment because nothing after it uses the counter; the
            // connector index is written out as 18 instead.
            if (obj["bezels_bottom_rail_thread_y"] != null)
                DA.SetData(i, obj.Value<double>("bezels_bottom_rail_thread_y"));

            // The connector is rebuilt from the parsed object, not from the outputs just set, so
            // it holds exactly the keys present in the JSON. Example:
            // {"bezels_shape":"ROUND","bezels_top_rail_width":1.2} sets output 1 to ROUND, output
            // 5 to 1.2, and the connector to { shape: ROUND, topRail: { width: 1.2 } } with no
            // bottomRail key.
            DA.SetData(18, BuildConnector(obj, this));
        }

        /// <summary>
        /// Being internal and static, this can be called anywhere in the assembly on an already
        /// parsed object, with no component instance. Mapping: bezels_top_rail_X becomes topRail[X]
        /// and bezels_bottom_rail_X becomes bottomRail[X], with snake_case turned into camelCase
        /// (move_in_z becomes moveInZ). bezels_bezel_rail_mode maps to bezelRailMode, and the other
        /// top-level keys drop their bezels_ prefix.
        /// </summary>
        internal static Dictionary<string, object> BuildConnector(JObject obj, GH_Component host)
        {
            // Returned as a plain dictionary, not wrapped in GH_ParamsDictionary the way the
            // parameters component's output is.
            var dict = new Dictionary<string, object>();

            if (obj["bezels_bezel_rail_mode"] != null) dict["bezelRailMode"] = obj.Value<string>("bezels_bezel_rail_mode");
            if (obj["bezels_shape"] != null) dict["shape"] = obj.Value<string>("bezels_shape");
            if (obj["bezels_profile"] != null) dict["profile"] = obj.Value<string>("bezels_profile");
            if (obj["bezels_remove_finger"] != null) dict["removeFinger"] = obj.Value<bool>("bezels_remove_finger");

            // Each rail dictionary is attached only when at least one of its seven keys exists in
            // the JSON.
            var topRail = new Dictionary<string, object>();
            if (obj["bezels_top_rail_diameter"] != null) topRail["diameter"] = obj.Value<double>("bezels_top_rail_diameter");
            if (obj["bezels_top_rail_width"] != null) topRail["width"] = obj.Value<double>("bezels_top_rail_width");
            if (obj["bezels_top_rail_height"] != null) topRail["height"] = obj.Value<double>("bezels_top_rail_height");
            if (obj["bezels_top_rail_move_in_z"] != null) topRail["moveInZ"] = obj.Value<double>("bezels_top_rail_move_in_z");
            if (obj["bezels_top_rail_thread_diameter"] != null) topRail["threadDiameter"] = obj.Value<double>("bezels_top_rail_thread_diameter");
            if (obj["bezels_top_rail_thread_x"] != null) topRail["threadX"] = obj.Value<double>("bezels_top_rail_thread_x");
            if (obj["bezels_top_rail_thread_y"] != null) topRail["threadY"] = obj.Value<double>("bezels_top_rail_thread_y");
            if (topRail.Count > 0) dict["topRail"] = topRail;

            var botRail = new Dictionary<string, object>();
            if (obj["bezels_bottom_rail_diameter"] != null) botRail["diameter"] = obj.Value<double>("bezels_bottom_rail_diameter");
            if (obj["bezels_bottom_rail_width"] != null) botRail["width"] = obj.Value<double>("bezels_bottom_rail_width");
            if (obj["bezels_bottom_rail_height"] != null) botRail["height"] = obj.Value<double>("bezels_bottom_rail_height");
            if (obj["bezels_bottom_rail_move_in_z"] != null) botRail["moveInZ"] = obj.Value<double>("bezels_bottom_rail_move_in_z");
            if (obj["bezels_bottom_rail_thread_diameter"] != null) botRail["threadDiameter"] = obj.Value<double>("bezels_bottom_rail_thread_diameter");
            if (obj["bezels_bottom_rail_thread_x"] != null) botRail["threadX"] = obj.Value<double>("bezels_bottom_rail_thread_x");
            if (obj["bezels_bottom_rail_thread_y"] != null) botRail["threadY"] = obj.Value<double>("bezels_bottom_rail_thread_y");
            if (botRail.Count > 0) dict["bottomRail"] = botRail;

            return dict;
        }

        /// <summary>
        /// Hidden exposure keeps this reader off the toolbar panels.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;
        protected override System.Drawing.Bitmap Icon => Properties.Resources.SHANK_ETERNITY;
        /// <summary>
        /// Grasshopper identifies the component in saved definitions by this GUID, so it must stay
        /// fixed.
        /// </summary>
        public override Guid ComponentGuid => new Guid("D7A1E6B0-1F2C-4A1A-8B41-7C5D0E2A1103");
    }
}
