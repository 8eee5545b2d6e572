/*
 * Looks up one value in a Dictionary<string, object> arriving through a generic wrapper, and lists
 * all its keys. The Keys output is set before the key is read, so with Key left unconnected the
 * component still shows which keys exist. Any input that is not that exact dictionary type,
 * including JSON text, stops the solve with an error.
 */
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using System;
using System.Collections.Generic;

namespace ArtisanGrasshopper.Components.Utils
{
    public class DictionaryQuery : GH_Component
    {
        public DictionaryQuery()
          : base("Dictionary Query", "Dict Query",
              "Retrieve a value from a Dictionary using a key",
              "Artisan", "Utils")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Dictionary", "Dict", "Dictionary to search", GH_ParamAccess.item);
            pManager.AddTextParameter("Key", "Key", "Key to look for", GH_ParamAccess.item);
            pManager[1].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Value", "Value", "Value associated with the key", GH_ParamAccess.item);
            pManager.AddTextParameter("Keys", "Keys", "All available keys in the Dictionary", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;
            GH_ObjectWrapper dictWrapper = null;
            string key = null;


            if (!DA.GetData(0, ref dictWrapper)) return;

            if (dictWrapper == null || dictWrapper.Value == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Dictionary input is null.");
                return;
            }

            // Unlike the reader component, this does not parse JSON text or unwrap other goo; the
            // wrapped value must already be the dictionary.
            var dictionary = dictWrapper.Value as Dictionary<string, object>;
            if (dictionary == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input is not a valid Dictionary<string, object>.");
                return;
            }

            DA.SetDataList(1, dictionary.Keys);

            // Key is optional, so returning here leaves only the Keys output filled and raises no
            // message.
            if (!DA.GetData(1, ref key)) return;

            if (string.IsNullOrEmpty(key))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Key is empty.");
                return;
            }

            // Case sensitivity follows the dictionary's own comparer. One built with the default
            // comparer needs the exact case: "Width" does not find "width".
            if (dictionary.TryGetValue(key, out object result))
            {
                DA.SetData(0, result);
            }
            else
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Key '{key}' not found in Dictionary.");
            }
        }

        public override Guid ComponentGuid => new Guid("2A48E308-96D8-41ED-9500-F6C965FC3A4A");
        protected override System.Drawing.Bitmap Icon => Properties.Resources.DICT_QUERY;
    }
}
