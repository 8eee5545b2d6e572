/*
 * Collects twelve optional inputs into a dictionary whose keys match those read by the Tapered
 * Baguettes on Curves component. A value is written only when its input has a wired source, so the
 * consuming component changes just those fields. The local starting values are never output on
 * their own.
 */
using System;
using System.Collections.Generic;
using ArtisanGrasshopper.Objects;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ShapesKernel.Gems;

namespace ArtisanGrasshopper.Components.Gemsets.TaperedBaguettes
{
    /// <summary>
    /// Grasshopper component that exposes a TaperedBaguette's parameters as a Dictionary
    /// output from individual inputs. Only wired inputs are written, so the consuming
    /// component changes just those values.
    /// </summary>
    public class ArtisanTaperedBaguettesParamsComponent : GH_Component
    {
        public ArtisanTaperedBaguettesParamsComponent()
          : base(
              "Tapered Baguettes - Params",
              "TaperedBag Params",
              "Define parameters for the Tapered Baguettes on Curves component",
              "Diamonds",
              "Gems on Curves")
        {
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.DIAMONDS_BAGUETTE_BY_2CURVES;

        public override Guid ComponentGuid => new Guid("2B8F6C4D-A19E-4E73-B5A0-6D3C8F12E97B");

        /// <summary>
        /// Obscure exposure places the component in the hidden section of its tab.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.obscure;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // SolveInstance reads inputs by hard-coded indices 0 to 11, so the order of these Add
            // calls and the pManager indices marked Optional must stay in step.
            pManager.AddNumberParameter("Top Width", "TopW", "Width of the edge on the top rail", GH_ParamAccess.item);
            pManager[0].Optional = true;
            pManager.AddNumberParameter("Bottom Width", "BotW", "Width of the edge on the bottom rail", GH_ParamAccess.item);
            pManager[1].Optional = true;
            pManager.AddNumberParameter("Length", "Len", "Reference length. Each gem is stretched to its rail span; table height and culet length scale by span/length.", GH_ParamAccess.item);
            pManager[2].Optional = true;
            // Depth Percentage is an integer input, and its value is stored as an int.
            pManager.AddIntegerParameter("Depth Percentage", "Depth%", "Total depth as a percentage of the top width (recomputes crown, girdle and pavilion depths)", GH_ParamAccess.item);
            pManager[3].Optional = true;
            pManager.AddNumberParameter("Girdle Depth", "Girdle", "Explicit girdle depth (overrides the percentage split)", GH_ParamAccess.item);
            pManager[4].Optional = true;
            pManager.AddNumberParameter("Crown Depth", "Crown", "Explicit crown depth (overrides the percentage split)", GH_ParamAccess.item);
            pManager[5].Optional = true;
            pManager.AddNumberParameter("Pavilion Depth", "Pavilion", "Explicit pavilion depth (overrides the percentage split)", GH_ParamAccess.item);
            pManager[6].Optional = true;
            pManager.AddNumberParameter("Table Width", "TableW", "Width of the table facet", GH_ParamAccess.item);
            pManager[7].Optional = true;
            pManager.AddNumberParameter("Table Height", "TableH", "Height (length direction) of the table facet, scaled with the span", GH_ParamAccess.item);
            pManager[8].Optional = true;
            pManager.AddNumberParameter("Pavilion Scale", "PavScale", "Scale of the pavilion mid outline relative to the girdle", GH_ParamAccess.item);
            pManager[9].Optional = true;
            pManager.AddNumberParameter("Culet Length", "Culet", "Length of the culet line, scaled with the span", GH_ParamAccess.item);
            pManager[10].Optional = true;
            // The compound text is stored raw; the consumer ignores text it cannot parse as a
            // GemCompound.
            pManager.AddTextParameter("Compound", "Compound", "Gem compound (e.g. Diamond)", GH_ParamAccess.item);
            pManager[11].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter(
                "Params",
                "Params",
                "Parameters for the Tapered Baguettes on Curves component",
                GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;

            // A new dictionary is built on each solve; when nothing is wired it stays empty and
            // the consumer changes nothing.
            var paramsDict = new Dictionary<string, object>();

            var topWidth = 1.75;
            // Both conditions are needed. A value that exists in the parameter without a wired
            // source (SourceCount 0) is not written, and the 1.75 starting value is only a local
            // fallback.
            if (DA.GetData(0, ref topWidth) && Params.Input[0].SourceCount > 0)
                paramsDict["topWidth"] = topWidth;

            var bottomWidth = 1.25;
            if (DA.GetData(1, ref bottomWidth) && Params.Input[1].SourceCount > 0)
                paramsDict["bottomWidth"] = bottomWidth;

            var length = 2.25;
            if (DA.GetData(2, ref length) && Params.Input[2].SourceCount > 0)
                paramsDict["length"] = length;

            var depthPercentage = 64;
            // depthPercentage is stored as an int, which the consumer passes through
            // Convert.ToInt32.
            if (DA.GetData(3, ref depthPercentage) && Params.Input[3].SourceCount > 0)
                paramsDict["depthPercentage"] = depthPercentage;

            var girdleDepth = 0.05775;
            if (DA.GetData(4, ref girdleDepth) && Params.Input[4].SourceCount > 0)
                paramsDict["girdleDepth"] = girdleDepth;

            var crownDepth = 0.45;
            if (DA.GetData(5, ref crownDepth) && Params.Input[5].SourceCount > 0)
                paramsDict["crownDepth"] = crownDepth;

            var pavilionDepth = 0.71;
            if (DA.GetData(6, ref pavilionDepth) && Params.Input[6].SourceCount > 0)
                paramsDict["pavilionDepth"] = pavilionDepth;

            var tableWidth = 1.0;
            if (DA.GetData(7, ref tableWidth) && Params.Input[7].SourceCount > 0)
                paramsDict["tableWidth"] = tableWidth;

            var tableHeight = 1.75;
            if (DA.GetData(8, ref tableHeight) && Params.Input[8].SourceCount > 0)
                paramsDict["tableHeight"] = tableHeight;

            var pavilionScale = 0.75;
            if (DA.GetData(9, ref pavilionScale) && Params.Input[9].SourceCount > 0)
                paramsDict["pavilionScale"] = pavilionScale;

            var culetLength = 0.7;
            if (DA.GetData(10, ref culetLength) && Params.Input[10].SourceCount > 0)
                paramsDict["culetLength"] = culetLength;

            var compound = "Diamond";
            // compound keeps its input text unchanged, including spacing; the consumer trims it
            // before parsing.
            if (DA.GetData(11, ref compound) && Params.Input[11].SourceCount > 0)
                paramsDict["compound"] = compound;

            // The dictionary is output wrapped in a GH_ParamsDictionary as a single item.
            DA.SetData(0, new GH_ParamsDictionary(paramsDict));
        }
    }
}
