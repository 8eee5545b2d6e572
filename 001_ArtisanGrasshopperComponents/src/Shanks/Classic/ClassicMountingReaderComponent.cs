/*
 * Reads the mounting-hole fields of a Classic ring out of a JSON text and sends them out two ways.
 * The first way is eight typed outputs. The second is a connector dictionary whose keys match the
 * inputs of ClassicMountingParamsComponent. SolveInstance parses the text once and passes the same
 * JObject to each output step and to BuildConnector. A field missing from the JSON leaves its
 * typed output unset and leaves its key out of the connector. The JSON name
 * classic_mounting_seat_length, for example, becomes the connector key seatLength.
 */
using System;
using System.Collections.Generic;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Properties;
using Grasshopper.Kernel;
using GH_IO.Serialization;
using Newtonsoft.Json.Linq;
using ShapesKernel.Models;

namespace ArtisanGrasshopper.Components.Shanks.Classic
{
    // Classic Mounting Reader.
    //
    // Inverse of ClassicMountingParamsComponent (Mode/Diameter/Depth/Distance/Offset/Through/FlatSeat/SeatLength).
    // Reads the gemset mounting holes (the peg holes and the flat seat) of a Classic ring.
    public class ClassicMountingReaderComponent : GH_Component
    {
        public ClassicMountingReaderComponent()
            : base(
                "Classic Mounting Reader",
                "ClassicMounting",
                "Reads the gemset mounting holes (peg holes and flat seat at the top of the band) from a Classic dictionary.",
                "Readers",
                "Shanks"
            ) { }

        public override GH_Exposure Exposure => GH_Exposure.hidden;
        /// <summary>
        /// Loading a saved component goes through ReaderIO.Read, which receives base.Read as the
        /// standard reader to call.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader) => ReaderIO.Read(this, reader, base.Read);

        // Params.
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // The single input is the whole Classic dictionary as JSON text, not a dictionary
            // object.
            pManager.AddTextParameter("Classic", "Classic", "Classic parameters JSON dictionary.", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Mode", "Mode", "Mounting holes: NONE, SINGLE (one peg) or DOUBLE (two pegs).", GH_ParamAccess.item);
            pManager.AddNumberParameter("Diameter", "Diameter", "Peg hole diameter (mm).", GH_ParamAccess.item);
            pManager.AddNumberParameter("Depth", "Depth", "Hole depth from the top surface (mm).", GH_ParamAccess.item);
            pManager.AddNumberParameter("Distance", "Distance", "DOUBLE: centre-to-centre distance between the two holes (mm).", GH_ParamAccess.item);
            pManager.AddNumberParameter("Offset", "Offset", "Shift of the holes along the band from the top centre (mm).", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Through", "Through", "Holes go through the band.", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Flat Seat", "Flat Seat", "A flat seat at the top where the gemset base rests.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Seat Length", "Seat Length", "Flat seat length along the band (mm).", GH_ParamAccess.item);
            // Output index 8 carries the connector built from the same parsed JSON as outputs 0–7.
            pManager.AddGenericParameter("Connector", "Connector", "All values as dictionary for direct connection to the Mounting Params component.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;

            string classicString = null;
            // The return value is ignored; a missing input leaves classicString null, and the
            // blank check below handles that.
            DA.GetData(0, ref classicString);

            // An empty JObject stands in for missing or blank text, so every key lookup below
            // returns null. The result is no typed outputs and an empty connector, with no error.
            JObject obj = new JObject();
            if (!string.IsNullOrWhiteSpace(classicString))
            {
                try
                {
                    obj = JObject.Parse(classicString);
                }
                catch (Exception e)
                {
                    // On invalid JSON the method reports the parser message and returns before any
                    // output, the connector included, is set.
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Failed to parse JSON: {e.Message}");
                    return;
                }
            }

            // Each output is set only when its key exists in the JSON, so absent fields stay empty
            // instead of showing a default. Value<T> converts the stored token to the output type.
            if (obj["classic_mounting_mode"] != null) DA.SetData(0, obj.Value<string>("classic_mounting_mode"));
            if (obj["classic_mounting_diameter"] != null) DA.SetData(1, obj.Value<double>("classic_mounting_diameter"));
            if (obj["classic_mounting_depth"] != null) DA.SetData(2, obj.Value<double>("classic_mounting_depth"));
            if (obj["classic_mounting_distance"] != null) DA.SetData(3, obj.Value<double>("classic_mounting_distance"));
            if (obj["classic_mounting_offset"] != null) DA.SetData(4, obj.Value<double>("classic_mounting_offset"));
            if (obj["classic_mounting_through"] != null) DA.SetData(5, obj.Value<bool>("classic_mounting_through"));
            if (obj["classic_mounting_flat_seat"] != null) DA.SetData(6, obj.Value<bool>("classic_mounting_flat_seat"));
            if (obj["classic_mounting_seat_length"] != null) DA.SetData(7, obj.Value<double>("classic_mounting_seat_length"));

            // The connector is a plain Dictionary, not a GH_ParamsDictionary like the one the
            // params component emits.
            DA.SetData(8, BuildConnector(obj, this));
        }

        // The ClassicMounting connector, shaped for the Mounting Params component's own input names.
        internal static Dictionary<string, object> BuildConnector(JObject obj, GH_Component host)
        {
            // The key mapping turns the snake_case JSON names into the params component's
            // camelCase keys, for example classic_mounting_flat_seat becomes flatSeat. Mode is
            // copied as stored, without the trimming and upper-casing the params component
            // applies.
            var ghDict = new Dictionary<string, object>();
            if (obj["classic_mounting_mode"] != null) ghDict["mode"] = obj.Value<string>("classic_mounting_mode");
            if (obj["classic_mounting_diameter"] != null) ghDict["diameter"] = obj.Value<double>("classic_mounting_diameter");
            if (obj["classic_mounting_depth"] != null) ghDict["depth"] = obj.Value<double>("classic_mounting_depth");
            if (obj["classic_mounting_distance"] != null) ghDict["distance"] = obj.Value<double>("classic_mounting_distance");
            if (obj["classic_mounting_offset"] != null) ghDict["offset"] = obj.Value<double>("classic_mounting_offset");
            if (obj["classic_mounting_through"] != null) ghDict["through"] = obj.Value<bool>("classic_mounting_through");
            if (obj["classic_mounting_flat_seat"] != null) ghDict["flatSeat"] = obj.Value<bool>("classic_mounting_flat_seat");
            if (obj["classic_mounting_seat_length"] != null) ghDict["seatLength"] = obj.Value<double>("classic_mounting_seat_length");
            return ghDict;
        }

        protected override System.Drawing.Bitmap Icon => Resources.CLASSIC_ADVANCED;
        /// <summary>
        /// This Guid ties saved definitions to the component and must stay fixed.
        /// </summary>
        public override Guid ComponentGuid => new Guid("7C3A9E12-5D48-4B6F-9A21-E0F4C8D27B35");
    }
}
