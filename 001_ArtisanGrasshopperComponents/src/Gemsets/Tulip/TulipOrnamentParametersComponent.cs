/*
 * Collects the tulip ornament settings from 29 optional Grasshopper inputs into one string-keyed
 * dictionary and emits it as a single generic output. SolveInstance first passes the license gate.
 * It then reads each input by index and records the value under a camelCase key only when that
 * input is actually wired. An unwired input leaves no key at all, so downstream code can tell an
 * omitted setting from an explicit zero or false. The key names and value types match those that
 * the tulip ornament reader's BuildConnector produces from its tulip_ornament_ keys.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using ArtisanGrasshopper.Objects;
using ArtisanGrasshopper.Properties;

namespace ArtisanGrasshopper.Components.Gemsets.Tulip
{
    /// <summary>
    /// Holds no state of its own between solutions: every value lives in locals of SolveInstance,
    /// so each run rebuilds the dictionary from scratch.
    /// </summary>
    public class TulipOrnamentParametersComponent : GH_Component
    {
        /// <summary>
        /// The base arguments are display name, nickname, description, tab "Diamonds" and panel
        /// "Gemsets".
        /// </summary>
        public TulipOrnamentParametersComponent()
          : base("Tulip - Ornament Parameters", "Tulip Ornament",
              "Define the ornament (union / leaf) parameters for a tulip",
                "Diamonds", "Gemsets")
        {
        }

        /// <summary>
        /// Registration order fixes the indices 0..28 that SolveInstance reads by number. Inserting
        /// or reordering a parameter shifts every later index, and that change must be mirrored
        /// there and in the Optional loop below.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // Core
            pManager.AddTextParameter("Type", "Type", "Ornament type: NONE, UNION or LEAF", GH_ParamAccess.item);
            pManager.AddTextParameter("Placement", "Placement", "Which gaps receive the ornament: AXISY, AXISX or BOTH", GH_ParamAccess.item);
            pManager.AddNumberParameter("Diameter", "Diameter", "Ornament tube diameter (mm)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Attach Param", "Attach Param", "0 base..1 tip: where the curvature sits", GH_ParamAccess.item);
            // Union
            pManager.AddNumberParameter("Arch Height", "Arch Height", "Union: how high the arch bows over the centre", GH_ParamAccess.item);
            pManager.AddNumberParameter("Tip Inside", "Tip Inside", "Union: apex radial vs girdle (0 touches, + inward)", GH_ParamAccess.item);
            // Leaf base
            pManager.AddNumberParameter("Length", "Length", "Leaf: reach / vertical extent of the loop (mm)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Top Bottom Width", "Top Bottom Width", "Leaf: lateral width of the flat top & bottom (mm)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Opening", "Opening", "Leaf: lateral width at the middle (mm)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Top Gem Inside", "Top Gem Inside", "Leaf: top depth inward from the girdle", GH_ParamAccess.item);
            pManager.AddNumberParameter("Middle Inside", "Middle Inside", "Leaf: middle depth inward from the girdle (bow)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bottom Gem Inside", "Bottom Gem Inside", "Leaf: bottom distance outward from the gem centre", GH_ParamAccess.item);
            pManager.AddNumberParameter("Curvature Position", "Curvature Position", "Leaf: 0 bottom..1 top where the bow sits", GH_ParamAccess.item);
            pManager.AddNumberParameter("Smooth", "Smooth", "Leaf: corner roundness (0 sharp..1 round)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Move In Z", "Move In Z", "Vertical shift of the whole ornament (mm)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Top Z", "Top Z", "Extra vertical offset of the top tip (mm)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bottom Z", "Bottom Z", "Extra vertical offset of the bottom tip (mm)", GH_ParamAccess.item);
            // Leaf Y (per axis)
            pManager.AddBooleanParameter("Leaf Per Axis", "Leaf Per Axis", "Use the separate Y leaf shape for the Y-axis gaps", GH_ParamAccess.item);
            // Indices 18..28 repeat the leaf shape for the Y-axis gaps. They are recorded whatever
            // Leaf Per Axis holds, so deciding whether to use them is left to whatever consumes
            // the dictionary.
            pManager.AddNumberParameter("Leaf Y Length", "Leaf Y Length", "Y leaf: vertical extent (mm)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Leaf Y Top Bottom Width", "Leaf Y Top Bottom Width", "Y leaf: flat top & bottom width (mm)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Leaf Y Opening", "Leaf Y Opening", "Y leaf: middle width (mm)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Leaf Y Top Gem Inside", "Leaf Y Top Gem Inside", "Y leaf: top depth", GH_ParamAccess.item);
            pManager.AddNumberParameter("Leaf Y Middle Inside", "Leaf Y Middle Inside", "Y leaf: middle depth", GH_ParamAccess.item);
            pManager.AddNumberParameter("Leaf Y Bottom Gem Inside", "Leaf Y Bottom Gem Inside", "Y leaf: bottom depth", GH_ParamAccess.item);
            pManager.AddNumberParameter("Leaf Y Curvature Position", "Leaf Y Curvature Position", "Y leaf: 0 bottom..1 top where the bow sits", GH_ParamAccess.item);
            pManager.AddNumberParameter("Leaf Y Smooth", "Leaf Y Smooth", "Y leaf: corner roundness", GH_ParamAccess.item);
            pManager.AddNumberParameter("Leaf Y Move In Z", "Leaf Y Move In Z", "Y leaf: vertical shift (mm)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Leaf Y Top Z", "Leaf Y Top Z", "Y leaf: top tip vertical offset (mm)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Leaf Y Bottom Z", "Leaf Y Bottom Z", "Y leaf: bottom tip vertical offset (mm)", GH_ParamAccess.item);

            // Marks all 29 inputs optional, so the component still solves with any subset wired.
            // The bound 28 is the last index and must grow with any added input, or the new input
            // stays required.
            for (int i = 0; i <= 28; i++)
                pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            // A single generic item carries the whole dictionary, so consumers receive every
            // setting through one wire.
            pManager.AddGenericParameter("Ornament Parameters", "Ornament", "Ornament parameters for a tulip", GH_ParamAccess.item);
        }

        /// <summary>
        /// Builds a new dictionary on every solution, adding one entry per wired input, then
        /// publishes it on output 0.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // When the license check fails, the method returns before SetData, so the output stays
            // empty for that solution.
            if (!ArtisanLicense.Require(this)) return;
            var dict = new Dictionary<string, object>();

            // These defaults exist only to satisfy definite assignment for the ref arguments. None
            // of them reaches the dictionary, because a key is written only after a successful
            // read from a wired input.
            string type = null, placement = null;
            double diameter = 0, attachParam = 0, archHeight = 0, tipInside = 0;
            double length = 0, topBottomWidth = 0, opening = 0, topGemInside = 0;
            double middleInside = 0, bottomGemInside = 0, curvaturePosition = 0, smooth = 0;
            double moveInZ = 0, topZ = 0, bottomZ = 0;
            bool leafPerAxis = false;
            double leafYLength = 0, leafYTopBottomWidth = 0, leafYOpening = 0, leafYTopGemInside = 0;
            double leafYMiddleInside = 0, leafYBottomGemInside = 0, leafYCurvaturePosition = 0, leafYSmooth = 0;
            double leafYMoveInZ = 0, leafYTopZ = 0, leafYBottomZ = 0;

            // GetData runs first and returns true when the input yields a value. The SourceCount
            // check then discards values that come from persistent data typed into the input
            // itself. Example: a Diameter set on the input with no wire gives GetData true and
            // SourceCount 0, so no "diameter" key is written.
            if (DA.GetData(0, ref type) && Params.Input[0].SourceCount > 0) dict["type"] = type;
            if (DA.GetData(1, ref placement) && Params.Input[1].SourceCount > 0) dict["placement"] = placement;
            if (DA.GetData(2, ref diameter) && Params.Input[2].SourceCount > 0) dict["diameter"] = diameter;
            if (DA.GetData(3, ref attachParam) && Params.Input[3].SourceCount > 0) dict["attachParam"] = attachParam;
            if (DA.GetData(4, ref archHeight) && Params.Input[4].SourceCount > 0) dict["archHeight"] = archHeight;
            if (DA.GetData(5, ref tipInside) && Params.Input[5].SourceCount > 0) dict["tipInside"] = tipInside;
            if (DA.GetData(6, ref length) && Params.Input[6].SourceCount > 0) dict["length"] = length;
            if (DA.GetData(7, ref topBottomWidth) && Params.Input[7].SourceCount > 0) dict["topBottomWidth"] = topBottomWidth;
            if (DA.GetData(8, ref opening) && Params.Input[8].SourceCount > 0) dict["opening"] = opening;
            if (DA.GetData(9, ref topGemInside) && Params.Input[9].SourceCount > 0) dict["topGemInside"] = topGemInside;
            if (DA.GetData(10, ref middleInside) && Params.Input[10].SourceCount > 0) dict["middleInside"] = middleInside;
            if (DA.GetData(11, ref bottomGemInside) && Params.Input[11].SourceCount > 0) dict["bottomGemInside"] = bottomGemInside;
            if (DA.GetData(12, ref curvaturePosition) && Params.Input[12].SourceCount > 0) dict["curvaturePosition"] = curvaturePosition;
            if (DA.GetData(13, ref smooth) && Params.Input[13].SourceCount > 0) dict["smooth"] = smooth;
            if (DA.GetData(14, ref moveInZ) && Params.Input[14].SourceCount > 0) dict["moveInZ"] = moveInZ;
            if (DA.GetData(15, ref topZ) && Params.Input[15].SourceCount > 0) dict["topZ"] = topZ;
            if (DA.GetData(16, ref bottomZ) && Params.Input[16].SourceCount > 0) dict["bottomZ"] = bottomZ;
            // An unwired Leaf Per Axis leaves no "leafPerAxis" key, which downstream code sees
            // differently from an explicit false.
            if (DA.GetData(17, ref leafPerAxis) && Params.Input[17].SourceCount > 0) dict["leafPerAxis"] = leafPerAxis;
            if (DA.GetData(18, ref leafYLength) && Params.Input[18].SourceCount > 0) dict["leafYLength"] = leafYLength;
            if (DA.GetData(19, ref leafYTopBottomWidth) && Params.Input[19].SourceCount > 0) dict["leafYTopBottomWidth"] = leafYTopBottomWidth;
            if (DA.GetData(20, ref leafYOpening) && Params.Input[20].SourceCount > 0) dict["leafYOpening"] = leafYOpening;
            if (DA.GetData(21, ref leafYTopGemInside) && Params.Input[21].SourceCount > 0) dict["leafYTopGemInside"] = leafYTopGemInside;
            if (DA.GetData(22, ref leafYMiddleInside) && Params.Input[22].SourceCount > 0) dict["leafYMiddleInside"] = leafYMiddleInside;
            if (DA.GetData(23, ref leafYBottomGemInside) && Params.Input[23].SourceCount > 0) dict["leafYBottomGemInside"] = leafYBottomGemInside;
            if (DA.GetData(24, ref leafYCurvaturePosition) && Params.Input[24].SourceCount > 0) dict["leafYCurvaturePosition"] = leafYCurvaturePosition;
            if (DA.GetData(25, ref leafYSmooth) && Params.Input[25].SourceCount > 0) dict["leafYSmooth"] = leafYSmooth;
            if (DA.GetData(26, ref leafYMoveInZ) && Params.Input[26].SourceCount > 0) dict["leafYMoveInZ"] = leafYMoveInZ;
            if (DA.GetData(27, ref leafYTopZ) && Params.Input[27].SourceCount > 0) dict["leafYTopZ"] = leafYTopZ;
            if (DA.GetData(28, ref leafYBottomZ) && Params.Input[28].SourceCount > 0) dict["leafYBottomZ"] = leafYBottomZ;

            // The dictionary is emitted even when empty, so an entirely unwired component still
            // outputs a GH_ParamsDictionary with no keys.
            DA.SetData(0, new GH_ParamsDictionary(dict));
        }

        /// <summary>
        /// Obscure exposure places the component in the panel's overflow section rather than among
        /// the primary icons.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.obscure;

        protected override System.Drawing.Bitmap Icon => Resources.GEMSETING_TULIP;

        /// <summary>
        /// Grasshopper stores this GUID in saved definitions to find the component, so changing it
        /// breaks every existing file that uses it.
        /// </summary>
        public override Guid ComponentGuid => new Guid("b1c2d3e4-0004-4b04-9e04-200000000004");
    }
}
