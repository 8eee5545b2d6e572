/*
 * Builds one SelectorData from four scalar inputs and a list of panel lines, and outputs it
 * wrapped in GH_ObjectWrapper. SelectorHub reads it back through a type test on that wrapper. Each
 * panel line is split on commas and kept only when it has exactly three fields, which map in order
 * to value, sku and name.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ArtisanGrasshopper.Components.Selectors;

namespace TorteLorGH
{
    public class SelectorComponent : GH_Component
    {
        public SelectorComponent()
         : base("Selector", "Selector",
               "Create a Selector object from parameters and a panel of items (value,sku,name).",
               "Artisan", "Utils")
        { }

        public override Guid ComponentGuid => new Guid("c92b4b3d-2c27-4eb7-aaf7-0fd6f8d29221");

        protected override System.Drawing.Bitmap Icon => ArtisanGrasshopper.Properties.Resources.SELECTOR;

        public override GH_Exposure Exposure => GH_Exposure.obscure;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("type", "Type", "Selector type", GH_ParamAccess.item);
            pManager.AddTextParameter("name", "Name", "This is the name group on the configurator", GH_ParamAccess.item);
            // The default of -1 marks "no position given". SelectorHub replaces -1 with the
            // selector's position among the selectors it collected.
            pManager.AddIntegerParameter("ui_index", "UI Position", "Position in the UI", GH_ParamAccess.item, -1);
            pManager.AddIntegerParameter("page_index", "Page Index", "Page index", GH_ParamAccess.item, 0);
            pManager.AddTextParameter("Panel", "Panel", "Panel with lines: value,sku,name", GH_ParamAccess.list);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Selector", "Sel", "Selector object", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanGrasshopper.ArtisanLicense.Require(this)) return;

            string type = "";
            string name = "";
            int ui_index = 0;
            int page_index = 0;
            var panelLines = new List<string>();

            // Any input that gives no data ends the solve here, before the output is set. This
            // covers a missing type or name.
            if (!DA.GetData(0, ref type)) return;
            if (!DA.GetData(1, ref name)) return;
            if (!DA.GetData(2, ref ui_index)) return;
            if (!DA.GetData(3, ref page_index)) return;
            if (!DA.GetDataList(4, panelLines)) return;

            var items = new List<SelectorItem>();

            foreach (var line in panelLines)
            {
                // Splitting is on every comma with no quoting. "18k, AU, Yellow Gold" gives three
                // trimmed parts and is kept. "a,b" or a name that itself contains a comma gives a
                // different count, and the line is dropped without any message.
                var parts = line.Split(',');
                if (parts.Length == 3)
                {
                    items.Add(new SelectorItem
                    {
                        value = parts[0].Trim(),
                        sku = parts[1].Trim(),
                        name = parts[2].Trim()
                    });
                }
            }

            // An empty items list is still valid, for example when no panel line had three fields,
            // and produces a selector with no items.
            var selector = new SelectorData
            {
                type = type,
                name = name,
                ui_index = ui_index,
                page_index = page_index,
                items = items
            };

            // The wrapper lets the generic output carry the object. SelectorHub ignores any
            // wrapper whose Value is not a SelectorData.
            DA.SetData(0, new GH_ObjectWrapper(selector));
        }
    }
}
