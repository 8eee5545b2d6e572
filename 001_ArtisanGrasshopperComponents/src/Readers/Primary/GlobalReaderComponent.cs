/*
 * Turns an optional global-settings JSON into eleven outputs: seven generate flags, the
 * manufacturer id, the smart-fix flag, the computation mode, and a dictionary repeating the same
 * values. The input is parsed once into a JObject. The settings record is taken either from a
 * "global" member or from the top level. Each key is read as a nullable value, and a fixed default
 * fills any gap. Because the defaults are applied after parsing, empty or unparseable input still
 * yields a full set of outputs; a parse failure also adds an error message.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Newtonsoft.Json.Linq;

namespace ArtisanGrasshopper.Components.Readers.Primary
{
    public class GlobalReaderComponent : GH_Component
    {
        public GlobalReaderComponent() : base("Global Reader", "GlobalReader", "Reads a global-settings JSON (generate flags, manufacturer, computation mode...) and outputs standard values.", "Readers", "Global") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("JSON", "JSON", "Global settings JSON: a flat record with generate_glb, manufacturer_id... (a legacy 'global' wrapper is also accepted).", GH_ParamAccess.item);
            // Optional so that an unconnected input still solves and outputs only the defaults.
            pManager[0].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBooleanParameter("Generate GLB", "Generate GLB", "Whether to generate GLB.", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Generate 3DM", "Generate 3DM", "Whether to generate 3DM.", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Generate STL", "Generate STL", "Whether to generate STL.", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Generate Sprues", "Generate Sprues", "Whether to generate Sprues.", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Generate Tech", "Generate Tech", "Whether to generate Tech.", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Generate Scheme", "Generate Scheme", "Whether to generate Scheme.", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Generate Pricing", "Generate Pricing", "Whether to generate Pricing.", GH_ParamAccess.item);
            pManager.AddTextParameter("Manufacturer ID", "Manufacturer ID", "Manufacturer ID string.", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Smart Fix", "Smart Fix", "Whether to apply smart fix.", GH_ParamAccess.item);
            pManager.AddTextParameter("Computation Mode", "Computation Mode", "Computation mode: Render or Manufacturing.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Scheme", "Scheme", "Global scheme dictionary.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // When the license check returns false, the solve ends with no outputs set.
            if (!ArtisanLicense.Require(this)) return;
            object inputObject = null;
            DA.GetData(0, ref inputObject);

            JObject parsedJson = null;

            // There are three paths to a JObject: non-blank text is parsed, an existing JObject is
            // used as is, and any other object is parsed from its ToString text. Blank input
            // leaves parsedJson null.
            if (inputObject is string jsonString && !string.IsNullOrWhiteSpace(jsonString))
            {
                try
                {
                    parsedJson = JObject.Parse(jsonString);
                }
                catch (Exception ex)
                {
                    // A parse failure is reported but not fatal: parsedJson stays null and the
                    // default values below are still emitted.
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to parse JSON: " + ex.Message);
                }
            }
            else if (inputObject is JObject jObj)
            {
                parsedJson = jObj;
            }
            else if (inputObject != null)
            {
                string str = inputObject.ToString();
                if (!string.IsNullOrWhiteSpace(str))
                {
                    try
                    {
                        parsedJson = JObject.Parse(str);
                    }
                    catch (Exception ex)
                    {
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to parse JSON from object: " + ex.Message);
                    }
                }
            }

            // Example: {"global":{"generate_glb":false}} reads the inner record, while
            // {"generate_glb":false} is read flat; either way GLB comes out false. A null
            // parsedJson leaves global null, so every read below gives null.
            var global = parsedJson?["global"] ?? parsedJson;

            // A missing key gives null through the nullable read, so the defaults applied later
            // can tell an absent key from an explicit false.
            bool? generateGlb = global?.Value<bool?>("generate_glb");
            bool? generate3dm = global?.Value<bool?>("generate_3dm");
            bool? generateStl = global?.Value<bool?>("generate_stl");
            bool? generateSprues = global?.Value<bool?>("generate_sprues");
            bool? generateTech = global?.Value<bool?>("generate_tech");
            bool? generateTaxonomy = global?.Value<bool?>("generate_taxonomy");
            bool? generatePricing = global?.Value<bool?>("generate_pricing");
            string manufacturerId = global?.Value<string>("manufacturer_id");
            bool? smartFix = global?.Value<bool?>("smart_fix");
            string computationMode = global?.Value<string>("computation_mode");

            // The defaults turn GLB, Tech and taxonomy on and the other flags off, leave the
            // manufacturer empty and set the mode to RENDER. Output 5, labelled Generate Scheme,
            // carries the generate_taxonomy key.
            DA.SetData(0, generateGlb ?? true);
            DA.SetData(1, generate3dm ?? false);
            DA.SetData(2, generateStl ?? false);
            DA.SetData(3, generateSprues ?? false);
            DA.SetData(4, generateTech ?? true);
            DA.SetData(5, generateTaxonomy ?? true);
            DA.SetData(6, generatePricing ?? false);
            DA.SetData(7, manufacturerId ?? string.Empty);
            DA.SetData(8, smartFix ?? false);
            DA.SetData(9, computationMode ?? "RENDER");

            // The Scheme output repeats the same values and defaults under their JSON key names as
            // a plain Dictionary, so changing a default means changing it both here and in the
            // SetData calls above.
            var schemeDict = new System.Collections.Generic.Dictionary<string, object>
            {
                { "computation_mode", computationMode ?? "RENDER" },
                { "generate_glb", generateGlb ?? true },
                { "generate_3dm", generate3dm ?? false },
                { "generate_stl", generateStl ?? false },
                { "generate_sprues", generateSprues ?? false },
                { "generate_tech", generateTech ?? true },
                { "generate_taxonomy", generateTaxonomy ?? true },
                { "generate_pricing", generatePricing ?? false },
                { "manufacturer_id", manufacturerId ?? string.Empty },
                { "smart_fix", smartFix ?? false }
            };

            DA.SetData(10, schemeDict);
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override System.Drawing.Bitmap Icon => Properties.Resources.GLOBAL_JSON;
        public override Guid ComponentGuid => new Guid("3f08bf51-3f9e-467f-8367-732a58a9b91b");
    }
}
