/*
 * Collects the wired settings for the gems on one basket rail into a sparse dictionary, and offers
 * a drop-down of the rail setting names to feed it. SolveInstance reads each input through local
 * helpers that write a key only when the input has a source and its value is read, so an unwired
 * input leaves no key at all. Setting Mode is the one input that is translated rather than copied:
 * it goes through SettingModes.TryParse and can write up to three keys (typeProng,
 * enableScallopRemoveChannel, cuttersEnable). BasketRailSettingModeList builds its items from
 * RailModes, the array declared on the component.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using ArtisanGrasshopper.Components.Shanks.Cathedral;
using ArtisanGrasshopper.Objects;

namespace ArtisanGrasshopper.Components.Gemsets.Basket
{
    /// <summary>
    /// Sixteen optional inputs, one per setting of the gems on a basket rail, in the panel's order. Only the wired inputs go into the output dictionary: the others keep the value of the
    /// JSON input or the default. The same keys serve the Upper Rail Gems and the Base Rail Gems inputs of Basket, one instance per rail.
    /// </summary>
    public class BasketRailGemsParamsComponent : GH_Component
    {
        /// <summary>
        /// Input indexes in registration order; SolveInstance passes the same numbers as literals,
        /// so a reordered or inserted input has to be changed in the registration, these constants
        /// and the literal calls together.
        /// </summary>
        private const int InEnable = 0;
        private const int InGemSize = 1;
        private const int InMinDistance = 2;
        private const int InGemShape = 3;
        private const int InMargin = 4;
        private const int InVertical = 5;
        private const int InSettingMode = 6;
        private const int InInnerWidth = 7;
        private const int InInnerHeight = 8;
        private const int InBrightCut = 9;
        private const int InProngHeight = 10;
        private const int InProngDiameter = 11;
        private const int InAutoProngDiameter = 12;
        private const int InGemInside = 13;
        private const int InAutoProngDistance = 14;
        private const int InProngDistance = 15;

        /// <summary>The four settings the panel lists for a rail, in its order.</summary>
        internal const string RailListed = "Flush, Prongs, Prongs with Channel or Scalloped";

        /// <summary>The four settings a rail takes, as listed by the Rail Setting Mode value list.</summary>
        internal static readonly string[] RailModes = { "Flush", "Prongs", "Prongs with Channel", "Scalloped" };

        public BasketRailGemsParamsComponent()
            : base(
                name: "Basket - Rail Gems",
                nickname: "Basket Rail Gems",
                description: "The gems on the outer face of a basket rail, between the prongs. Wire it into the Upper Rail Gems or the Base Rail Gems input of a Basket (one component per rail), or into the Gems input of an Advanced Basket - Rail Params. Only the wired inputs are sent: the others keep the value of the JSON input or the default. A Cathedral - Gem Drill can be wired into the same input for the drills.",
                category: "Diamonds",
                subCategory: "Gemsets"
            ) { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddBooleanParameter("Enable", "Enable", "Rail gems on or off.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Gem Size", "Gem Size", "Gem size (mm). The rail grows to what the stones need when it is smaller.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Min Distance", "Min Distance", "Minimum distance between gems (mm). Every free stretch between prongs takes the stones that fit.", GH_ParamAccess.item);
            pManager.AddTextParameter("Gem Shape", "Gem Shape", "Gem shape: ROUND or SQUARE.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Margin", "Margin", "Margin between the stones and the prongs of the basket (mm).", GH_ParamAccess.item);
            pManager.AddNumberParameter("Vertical", "Vertical", "How deep the gems sit (mm).", GH_ParamAccess.item);
            pManager.AddTextParameter("Setting Mode", "Setting Mode", "The four settings a rail takes in the TorteLor panel: Flush, Prongs, Prongs with Channel or Scalloped (wire a Basket - Rail Setting Mode list). Channel is not available on a rail: Prongs is used. The tokens of older definitions are also read: FLUSH, SHARED and SCALLOPED.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Inner Width", "Inner Width", "Channel inner width (mm).", GH_ParamAccess.item);
            pManager.AddNumberParameter("Inner Height", "Inner Height", "Channel inner height (mm).", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bright Cut", "Bright Cut", "Bright cut of the channel edges (mm).", GH_ParamAccess.item);
            pManager.AddNumberParameter("Prong Height", "Prong Height", "Prongs: height (mm).", GH_ParamAccess.item);
            pManager.AddNumberParameter("Prong Diameter", "Prong Diameter", "Prongs: diameter (mm), with Automatic Prong Diameter off.", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Automatic Prong Diameter", "Automatic Prong Diameter", "Prongs: the diameter follows the gem size.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Gem Inside", "Gem Inside", "Prongs: how far the gem goes into them (mm).", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Automatic Prong Distance", "Automatic Prong Distance", "Prongs: they sit on the channel edges (on) or at Prong Distance (off).", GH_ParamAccess.item);
            pManager.AddNumberParameter("Prong Distance", "Prong Distance", "Prongs, Automatic Prong Distance off: distance between the two prongs of a pair; 0 = one prong on the centre line.", GH_ParamAccess.item);
            // Looping to ParamCount marks all sixteen inputs optional, so an unwired input never
            // stops the solve; absence is what lets the Basket keep its JSON or default value.
            for (int i = 0; i < pManager.ParamCount; i++)
                pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Params", "Params", "Sparse dictionary of rail gems parameters (only the wired inputs).", GH_ParamAccess.item);
        }

        /// <summary>Setting Mode translates through Cathedral.SettingModes. A translation to NONE comes out as SHARED with the channel flag on, since a rail has no channel, with a remark. SCALLOPED clears the channel flag; cuttersEnable goes with the mode (on for SCALLOPED, off for the rest).</summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // When the licence check fails the solve returns before anything is written, leaving
            // the output empty.
            if (!ArtisanLicense.Require(this)) return;
            // Keys are the rail record's camelCase names; a key exists only for an input that was
            // wired and read, which is what makes the output sparse.
            var dict = new Dictionary<string, object>();

            // Inputs 0 to 5 are plain copies: booleans and numbers as read, Gem Shape trimmed and
            // dropped when blank. The shape text is not checked against ROUND or SQUARE here.
            TakeBool(0, "enable");
            TakeDouble(1, "gemSize");
            TakeDouble(2, "minDistance");
            TakeString(3, "gemShape");
            TakeDouble(4, "margin");
            TakeDouble(5, "vertical");

            string settingMode = null;
            // Blank text is skipped with no message and no keys. The untrimmed text goes to
            // TryParse; it is trimmed only for the error message.
            if (Fed(6) && DA.GetData(6, ref settingMode) && !string.IsNullOrWhiteSpace(settingMode))
            {
                if (SettingModes.TryParse(settingMode, out var mode, out var channel))
                {
                    // Worked case: a text that TryParse maps to NONE gives typeProng SHARED,
                    // enableScallopRemoveChannel true and cuttersEnable false, plus the remark.
                    if (mode == "NONE")
                    {
                        mode = "SHARED";
                        channel = true;
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Channel is not available on a rail, Prongs is used.");
                    }
                    dict["typeProng"] = mode;
                    // This runs after the NONE rewrite, so for SCALLOPED
                    // enableScallopRemoveChannel is always written as false whatever TryParse
                    // returned; for the other modes that key is written only when TryParse gave a
                    // channel value.
                    if (mode == "SCALLOPED") channel = false;
                    if (channel.HasValue) dict["enableScallopRemoveChannel"] = channel.Value;
                    // Written for every parsed mode, so a wired, known Setting Mode always sets
                    // cuttersEnable, true only for SCALLOPED.
                    dict["cuttersEnable"] = mode == "SCALLOPED";
                }
                else
                {
                    // An unknown text leaves all three mode keys out, but the solve goes on, so
                    // the other wired inputs are still sent.
                    AddRuntimeMessage(
                        GH_RuntimeMessageLevel.Error,
                        $"Setting Mode '{settingMode.Trim()}' is not known. Use {RailListed}.");
                }
            }

            // Inputs 7 to 15 follow the same wired-and-read rule; the channel and prong values are
            // sent whatever mode was chosen.
            TakeDouble(7, "innerWidth");
            TakeDouble(8, "innerHeight");
            TakeDouble(9, "brightCut");
            TakeDouble(10, "prongHeight");
            TakeDouble(11, "prongDiameter");
            TakeBool(12, "automaticProngDiameter");
            TakeDouble(13, "gemInside");
            TakeBool(14, "automaticProngDistance");
            TakeDouble(15, "prongDistance");

            // Even with nothing wired the output is set, as an empty dictionary.
            DA.SetData(0, new GH_ParamsDictionary(dict));

            // --- local helpers ---

            bool Fed(int i) => Params.Input[i].SourceCount > 0;

            // Local functions capture dict and DA and may be declared after the calls above. The
            // false starting value is never stored, since the key is written only when GetData
            // succeeds.
            void TakeBool(int i, string key)
            {
                if (Fed(i))
                {
                    bool value = false;
                    if (DA.GetData(i, ref value)) dict[key] = value;
                }
            }

            void TakeDouble(int i, string key)
            {
                if (Fed(i))
                {
                    double value = 0;
                    if (DA.GetData(i, ref value)) dict[key] = value;
                }
            }

            // Text is trimmed before storing, and a blank value writes no key, matching how
            // Setting Mode treats blank text.
            void TakeString(int i, string key)
            {
                if (Fed(i))
                {
                    string value = null;
                    if (DA.GetData(i, ref value) && !string.IsNullOrWhiteSpace(value)) dict[key] = value.Trim();
                }
            }
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;

        protected override System.Drawing.Bitmap Icon => ArtisanGrasshopper.Properties.Resources.BASKET_UP_RAIL;

        public override Guid ComponentGuid => new("5D689B8A-5D31-4E2B-AAB3-9D7FB98830BD");

        /// <summary>
        /// Deserialisation is handed to ReaderIO.Read, which receives base.Read as a delegate.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader) => ArtisanGrasshopper.Components.Readers.Primary.ReaderIO.Read(this, reader, base.Read);
    }

    /// <summary>
    /// The four settings a basket rail takes, panel names. Wire the item into the Setting Mode input of Basket - Rail Gems.
    /// </summary>
    public class BasketRailSettingModeList : Grasshopper.Kernel.Special.GH_ValueList
    {
        public BasketRailSettingModeList()
        {
            Name = "Basket - Rail Setting Mode";
            NickName = "Rail Setting Mode";
            Description = "The four gem settings a basket rail takes in the TorteLor panel: Flush, Prongs, Prongs with Channel and Scalloped. Wire it into the Setting Mode input of Basket - Rail Gems.";
            Category = "Diamonds";
            SubCategory = "Gemsets";

            ListMode = Grasshopper.Kernel.Special.GH_ValueListMode.DropDown;
            // The items are rebuilt from RailModes, so the drop-down names and order follow that
            // array.
            ListItems.Clear();
            foreach (var mode in BasketRailGemsParamsComponent.RailModes)
                ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem(mode, "\"" + mode + "\""));
            // Index 1 preselects Prongs, the second entry of RailModes; this needs the array to
            // keep at least two entries.
            ListItems[1].Selected = true;
        }

        public override Guid ComponentGuid => new("232DDAEC-E7EB-44DD-AE63-8FB9C6EE2C97");

        protected override System.Drawing.Bitmap Icon => ArtisanGrasshopper.Properties.Resources.BASKET_UP_RAIL;

        public override GH_Exposure Exposure => GH_Exposure.secondary;
    }
}
