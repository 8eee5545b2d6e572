/*
 * Sends one chat request to OpenRouter's chat completions endpoint from a Grasshopper canvas and
 * returns the reply text along with the raw response body. A request goes out only while Send is
 * true; otherwise both outputs are cleared. SolveInstance gathers the key, model, system prompt
 * and message, builds a two-message JSON payload and posts it synchronously. On an HTTP failure it
 * reports the status and puts the body on the JSON output; on success it extracts the first
 * choice's content into Response. Any exception leaves both outputs empty and shows an error.
 */
using Grasshopper.Kernel;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace ArtisanGrasshopper.Components.Ai
{
    public class OpenRouter : GH_Component
    {
        public OpenRouter()
            : base("OpenRouter", "OpenRouter", "Send a prompt to OpenRouter API and get a response", "Artisan", "AI")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Send defaults to false, so a newly placed component makes no request until it is
            // switched on.
            pManager.AddBooleanParameter("Send", "Send", "Set to true to send the request", GH_ParamAccess.item, false);
            pManager.AddTextParameter("API Key", "Key", "OpenRouter API key", GH_ParamAccess.item);
            pManager.AddTextParameter("Model", "Model", "Model identifier (e.g. openai/gpt-4o)", GH_ParamAccess.item, "openai/gpt-4o");
            // Model and System Prompt are marked optional so they can stay unconnected and use
            // their defaults. API Key and Message have no default and are checked in SolveInstance
            // instead.
            pManager[2].Optional = true;
            pManager.AddTextParameter("System Prompt", "System", "System prompt", GH_ParamAccess.item, "You are a helpful assistant.");
            pManager[3].Optional = true;
            pManager.AddTextParameter("Message", "Message", "User message to send", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Response", "Response", "Model response text", GH_ParamAccess.item);
            pManager.AddTextParameter("Raw JSON", "JSON", "Full JSON response from OpenRouter", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;
            bool send = false;
            string apiKey = string.Empty;
            // These starting values match the parameter defaults and are used if the optional
            // inputs yield nothing.
            string model = "openai/gpt-4o";
            string system = "You are a helpful assistant.";
            string message = string.Empty;

            DA.GetData(0, ref send);

            // With Send off, both outputs are set to empty strings so downstream components don't
            // keep a previous reply, and a blank-level message explains why nothing happened.
            if (!send)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Blank, "Set Send to true to call OpenRouter.");
                DA.SetData(0, string.Empty);
                DA.SetData(1, string.Empty);
                return;
            }

            // A missing or whitespace-only key stops here with a warning before any network work,
            // and the outputs are left unset.
            if (!DA.GetData(1, ref apiKey) || string.IsNullOrWhiteSpace(apiKey))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "API Key is required.");
                return;
            }

            DA.GetData(2, ref model);
            DA.GetData(3, ref system);

            if (!DA.GetData(4, ref message) || string.IsNullOrWhiteSpace(message))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Message is required.");
                return;
            }

            // The base address can be redirected through the OPENROUTER_BASE_URL environment
            // variable, and the endpoint path is appended to whichever base is used.
            string url = (Environment.GetEnvironmentVariable("OPENROUTER_BASE_URL") ?? "https://openrouter.ai/api/v1") + "/chat/completions";

            try
            {
                // This serializes to {"model": ..., "messages": [{"role": "system", ...}, {"role":
                // "user", ...}]}. Each request therefore carries only the system prompt and one
                // user message, with no earlier turns.
                var payload = new
                {
                    model = model,
                    messages = new[]
                    {
                        new { role = "system", content = system },
                        new { role = "user", content = message }
                    }
                };
                string json = JsonConvert.SerializeObject(payload);
                using (var client = new HttpClient())
                using (var content = new StringContent(json, Encoding.UTF8, "application/json"))
                {
                    // The key is sent as a Bearer token, and the other two headers send a referrer
                    // and a title for the calling app.
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", apiKey);
                    client.DefaultRequestHeaders.Add("HTTP-Referer", "https://plugin.example");
                    client.DefaultRequestHeaders.Add("X-OpenRouter-Title", "Artisan Grasshopper");

                    // The post and the body read are both waited on, so the solve blocks until the
                    // full reply has arrived.
                    var response = client.PostAsync(url, content).GetAwaiter().GetResult();
                    string responseString = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();

                    // On a non-success status the body still goes to the JSON output so the
                    // service's error text can be inspected, while Response stays empty.
                    if (!response.IsSuccessStatusCode)
                    {
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Request failed: {(int)response.StatusCode} {response.ReasonPhrase}");
                        DA.SetData(0, string.Empty);
                        DA.SetData(1, responseString);
                        return;
                    }

                    var parsedResponse = JObject.Parse(responseString);
                    // Reads choices[0].message.content through null-conditional steps, so a reply
                    // missing any of those levels gives an empty Response instead of a null.
                    string resultText = parsedResponse["choices"]?[0]?["message"]?["content"]?.ToString() ?? string.Empty;

                    DA.SetData(0, resultText);
                    DA.SetData(1, responseString);
                    // Shows "OK" under the component only after a successful call.
                    Message = "OK";
                }
            }
            catch (Exception ex)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Request failed: " + ex.Message);
                DA.SetData(0, string.Empty);
                DA.SetData(1, string.Empty);
            }
        }

        /// <summary>
        /// Hidden exposure keeps the component off its tab's panels.
        /// </summary>
        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.hidden; }
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.OPEN_ROUTER_2;
            }
        }

        /// <summary>
        /// Grasshopper uses this fixed GUID to identify the component in saved definitions, so
        /// changing it breaks files that already use it.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("739C59BE-7EFA-44DD-9367-9DF5B059F189"); }
        }
    }
}
