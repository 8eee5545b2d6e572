/*
 * Turns the gem setting choice and the channel and prong geometry into a sparse dictionary. Fill
 * first parses Setting Mode through SettingModes.TryParse, which maps the panel names and the
 * older tokens to one typeProng token and, for some modes, a Remove Channel value. It then derives
 * cuttersEnable from that token and copies the remaining inputs only when they are wired.
 * CathedralSettingModeList builds its drop-down from SettingModes.Names, so the list and the
 * parser share one source of names.
 */
using Grasshopper.Kernel;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace ArtisanGrasshopper.Components.Shanks.Cathedral
{
    /// <summary>
    /// The channel and the prongs of a cathedral's gems: the setting mode and the geometry of the
    /// seat.
    /// </summary>
    public class CathedralGemSettingComponent : CathedralGemSectionComponent
    {
        public CathedralGemSettingComponent()
            : base("Cathedral - Gem Setting", "Cathedral Gem Setting",
                  "How the stones of a Cathedral are set: the setting mode, the channel and the prongs.")
        { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Index 0 is read by hand in Fill instead of through Text, because one mode fans out
            // into up to three keys.
            pManager.AddTextParameter("Setting Mode", "Setting Mode", "The five settings of the TorteLor panel: Flush, Channel, Prongs, Prongs with Channel or Scalloped (wire a Cathedral - Setting Mode list). The bridge takes the first four (Scalloped becomes Prongs). The tokens of older definitions are also read: FLUSH, NONE (Channel), SHARED (prongs, the channel as Remove Channel says) and SCALLOPED.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Inner Width", "Inner Width", "Channel inner width (mm).", GH_ParamAccess.item);
            pManager.AddNumberParameter("Inner Height", "Inner Height", "Channel inner height (mm).", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bright Cut", "Bright Cut", "Bright cut of the channel edges (mm).", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Remove Channel", "Remove Channel", "Scalloped: drop the channel under the stones. Prongs and Prongs with Channel already decide it; wired, this input wins.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Prong Height", "Prong Height", "Prong height (mm).", GH_ParamAccess.item);
            pManager.AddNumberParameter("Prong Diameter", "Prong Diameter", "Prong diameter (mm), with Automatic Prong Diameter off.", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Automatic Prong Diameter", "Automatic Prong Diameter", "The prong diameter follows the gem size.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Gem Inside", "Gem Inside", "How far the gem goes into the prongs (mm).", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Automatic Prong Distance", "Automatic Prong Distance", "SHARED: the prongs sit on the channel edges (on) or at Prong Distance (off).", GH_ParamAccess.item);
            pManager.AddNumberParameter("Prong Distance", "Prong Distance", "SHARED, Automatic Prong Distance off: distance between the two prongs of a pair; 0 = one prong on the centre line.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Prong Move In Z", "Prong Move In Z", "Moves the prongs up or down (mm).", GH_ParamAccess.item);
            pManager.AddNumberParameter("Prong Extension For Mfg", "Prong Extension For Mfg", "Prong extension for manufacturing (mm).", GH_ParamAccess.item);
            Optional(pManager);
        }

        protected override void Fill(IGH_DataAccess DA, Dictionary<string, object> dict)
        {
            // One shank holds one setting, sent as one token. A Prongs mode also fills Remove
            // Channel; a wired Remove Channel input overrides it.
            string mode = null;
            // An unwired, empty or whitespace mode adds nothing, so typeProng, cuttersEnable and
            // the mode's Remove Channel value all stay absent from the dictionary.
            if (Wired(0) && DA.GetData(0, ref mode) && !string.IsNullOrWhiteSpace(mode))
            {
                // For example, "Prongs with Channel" normalises to PRONGSWITHCHANNEL, which gives
                // typeProng SHARED and removeChannel false, so enableScallopRemoveChannel is set
                // to false.
                if (SettingModes.TryParse(mode, out string token, out bool? removeChannel))
                {
                    dict["typeProng"] = token;
                    if (removeChannel.HasValue) dict["enableScallopRemoveChannel"] = removeChannel.Value;
                    // Any known mode writes cuttersEnable, and it is true only for SCALLOPED, so
                    // choosing Channel also sends the cutters off.
                    dict["cuttersEnable"] = token == "SCALLOPED";   // and the cutters follow
                }
                else
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                        $"Setting Mode '{mode.Trim()}' is not known. Use {SettingModes.Listed}.");
            }

            Num(1, "innerWidth"); Num(2, "innerHeight"); Num(3, "brightCut");
            // This runs after the mode block, so a wired Remove Channel overwrites the value that
            // a Prongs or Prongs with Channel mode put in the same key.
            Bool(4, "enableScallopRemoveChannel");
            Num(5, "prongHeight"); Num(6, "prongDiameter"); Bool(7, "automaticProngDiameter");
            Num(8, "gemInside");
            Bool(9, "automaticProngDistance"); Num(10, "prongDistance");
            Num(11, "prongMoveInZ"); Num(12, "extensionForManufacturing");
        }

        public override Guid ComponentGuid => new Guid("32D31E98-DD87-4822-83AB-B81EC7C7D281");
    }

    /// <summary>
    /// The five gem settings of the TorteLor panel, as a drop-down list for the Setting Mode
    /// input of Cathedral - Gem Setting.
    /// </summary>
    public class CathedralSettingModeList : Grasshopper.Kernel.Special.GH_ValueList
    {
        public CathedralSettingModeList()
        {
            Name = "Cathedral - Setting Mode";
            NickName = "Setting Mode";
            Description = "The five gem settings of the TorteLor panel: Flush, Channel, Prongs, Prongs with Channel and Scalloped. Wire it into the Setting Mode input of Cathedral - Gem Setting.";
            Category = "Shanks";
            SubCategory = "Shanks";
            ListMode = Grasshopper.Kernel.Special.GH_ValueListMode.DropDown;
            // The list is cleared first so that it holds only the five names.
            ListItems.Clear();
            foreach (string m in SettingModes.Names)
                ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem(m, "\"" + m + "\""));
            // Names[0] is Flush, so reordering Names changes the default selection.
            ListItems[0].Selected = true;   // Flush
        }

        public override Guid ComponentGuid => new Guid("7B1E4C2A-93D5-4F68-A0B7-5C2D8E1F6A34");
        protected override Bitmap Icon => Properties.Resources.CATHEDRAL_GEMS;
        public override GH_Exposure Exposure => GH_Exposure.secondary;
    }

    /// <summary>
    /// Names feeds the drop-down, Listed feeds the warning text, and TryParse turns any of those
    /// names into a typeProng token.
    /// </summary>
    internal static class SettingModes
    {
        public const string Flush = "Flush", Channel = "Channel", Prongs = "Prongs", ProngsWithChannel = "Prongs with Channel", Scalloped = "Scalloped";
        public const string Listed = Flush + ", " + Channel + ", " + Prongs + ", " + ProngsWithChannel + " or " + Scalloped;
        public static readonly string[] Names = { Flush, Channel, Prongs, ProngsWithChannel, Scalloped };

        /// <summary>
        /// Reads Setting Mode: the settings of the panel and the older tokens, ignoring case,
        /// spaces, underscores and dashes.
        /// </summary>
        public static bool TryParse(string text, out string typeProng, out bool? removeChannel)
        {
            typeProng = null;
            removeChannel = null;
            // Spaces, underscores and dashes are removed and the rest is upper-cased, so
            // "prongs_with-channel" and "Prongs with Channel" both become PRONGSWITHCHANNEL. Null
            // is treated as empty text and falls through to the default case.
            string k = (text ?? "").Replace(" ", "").Replace("_", "").Replace("-", "").ToUpperInvariant();
            switch (k)
            {
                case "FLUSH": typeProng = "FLUSH"; return true;
                // Channel maps to the older NONE token, so both names send the same value.
                case "CHANNEL": case "NONE": typeProng = "NONE"; return true;
                // Prongs and Prongs with Channel both give SHARED and differ only in
                // removeChannel. A plain SHARED leaves removeChannel null, so the channel then
                // follows the Remove Channel input or the existing value.
                case "PRONGS": case "PRONG": typeProng = "SHARED"; removeChannel = true; return true;
                case "PRONGSWITHCHANNEL": typeProng = "SHARED"; removeChannel = false; return true;
                case "SHARED": typeProng = "SHARED"; return true;
                case "SCALLOPED": typeProng = "SCALLOPED"; return true;
                // Returning false leaves both outputs null.
                default: return false;
            }
        }
    }
}
