using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

namespace ArtisanGrasshopper.Components.Exporters
{
    /// <summary>
    /// The stones of a gem input, as the technical chart reads them. The GemInfo output is a
    /// dictionary with "total" (every item given) and, when any item is a gem, "gems": one entry
    /// per gem with shape, compound, carat and sizeX, sizeY, sizeZ (mm), for the GemInfo inputs of
    /// Technical Chart and Technical Chart 64.
    /// </summary>
    public class GemInfoComponent : GH_Component
    {
        public GemInfoComponent()
            : base("Gem Info", "Gem Info",
                   "Shape, compound, carat and size of every gem, for Technical Chart. Items that are not gems only add to the total.",
                   "Artisan", "Exporters")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Gems", "Gems", "Gem objects (from the gem and gemset components).", GH_ParamAccess.list);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("GemInfo", "GemInfo",
                "GemInfo object for the GemInfo inputs of Technical Chart.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;

            var items = new List<IGH_Goo>();
            DA.GetDataList(0, items);

            var gems = new List<Dictionary<string, object>>();
            int total = 0;
            double carats = 0;
            foreach (var item in items)
            {
                if (item == null) continue;
                total++;
                var gemObject = (item as GH_GemObject)?.Value ?? item.ScriptVariable() as ShapesKernel.Gems.GemObject;
                var gem = gemObject?.Gem;
                if (gem == null) continue;

                // The compound token as the parts give it (DIAMOND, CITRINE_YELLOW...).
                var probe = new Part("gem");
                probe.Gems.Add(gemObject);
                carats += gem.Carat;
                gems.Add(new Dictionary<string, object>
                {
                    ["shape"] = gem.Shape.ToString(),
                    ["compound"] = probe.GemCompoundToken,
                    ["carat"] = gem.Carat,
                    ["sizeX"] = gem.SizeX,
                    ["sizeY"] = gem.SizeY,
                    ["sizeZ"] = gem.SizeZ,
                });
            }

            var info = new Dictionary<string, object> { ["total"] = total };
            if (gems.Count > 0) info["gems"] = gems;

            Message = $"{total} gems · {carats:F3} ct";
            DA.SetData(0, new GH_ObjectWrapper(info));
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override Bitmap Icon => Properties.Resources.Export_Tech;
        public override Guid ComponentGuid => new Guid("B47E1C93-5A26-4D8F-9E03-C2F6A8D4B715");
    }
}
