/*
 * Collects the settings for a halo of gems from 53 optional inputs and outputs them as one generic
 * value, a GH_ParamsDictionary wrapping a string-keyed dictionary. SolveInstance first passes a
 * license check, then reads each input by its index through a typed helper. A helper stores a key
 * only when the input is wired and yields a value, so an unwired input adds no key at all rather
 * than a default. Input indices in SolveInstance depend on the order in which RegisterInputParams
 * adds the inputs, so the two methods must be changed together.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Objects;
using ArtisanGrasshopper.Properties;

namespace ArtisanGrasshopper.Components.Gemsets.Halo
{
    /// <summary>
    /// Grasshopper component that only gathers input values into a dictionary and does no geometry
    /// work of its own.
    /// </summary>
    public class HaloGemsParamsComponent : GH_Component
    {
        /// <summary>
        /// Arguments are display name, nickname, description, ribbon category "Diamonds" and
        /// subcategory "Gemsets".
        /// </summary>
        public HaloGemsParamsComponent() : base("Halo - Gems Parameters", "Halo Gems", "Define the gem parameters for a halo", "Diamonds", "Gemsets") { }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // Inputs get indices in the order they are added, starting at 0 here, and
            // SolveInstance reads them by those numbers, so inserting or moving a line here shifts
            // every later index.
            pManager.AddNumberParameter("Gem Size",                "Gem Size",                "Size of gems");
            pManager.AddNumberParameter("Min Distance",            "Min Distance",            "Minimum distance between gems");
            pManager.AddNumberParameter("Vertical",                "Vertical",                "Vertical offset of gems");
            pManager.AddNumberParameter("Gem Inside",              "Gem Inside",              "Push gems inside channel");
            pManager.AddNumberParameter("Extension For Manufacturing", "Extension For Manufacturing", "Extra extension for manufacturing");
            pManager.AddNumberParameter("Prong Height",            "Prong Height",            "Height of prongs for gems");

            // The text is stored verbatim with no check against the listed modes, so a misspelt
            // mode still reaches the dictionary.
            pManager.AddTextParameter("Type Prong",                "Type Prong",              "How the stones are held: NONE (channel), FLUSH (no channel), SHARED (prongs) or SCALLOPED");
            pManager.AddBooleanParameter("Boolean Cutters",        "Boolean Cutters",         "Apply cutters/vcutters as a boolean subtraction.");
            // Index 8; the two toggles that follow take indices 9 and 10.
            pManager.AddNumberParameter("Fillet Factor",           "Fillet Factor",           "Fillet factor");

            pManager.AddBooleanParameter("Enable Double Prong Setting", "Enable Double Prong Setting", "Enable double prong setting");
            pManager.AddBooleanParameter("Enable Scallop Remove Channel", "Enable Scallop Remove Channel", "SHARED and SCALLOPED: drop the channel notch under the stones");

            // Six scalloped dimensions, indices 11 through 16.
            pManager.AddNumberParameter("Width Gem",               "Width Gem",               "Scalloped width gem");
            pManager.AddNumberParameter("Height Gem",              "Height Gem",              "Scalloped height gem");
            pManager.AddNumberParameter("Rail Width",              "Rail Width",              "Scalloped rail width");
            pManager.AddNumberParameter("Rail Height",             "Rail Height",             "Scalloped rail height");
            pManager.AddNumberParameter("Width Prong",             "Width Prong",             "Scalloped width prong");
            pManager.AddNumberParameter("Height Prong",            "Height Prong",            "Scalloped height prong");

            pManager.AddBooleanParameter("Automatic Prong Size",   "Automatic Prong Size",    "Automatic prong size");
            pManager.AddNumberParameter("Prong External Diameter", "Prong External Diameter", "Prong external diameter");
            pManager.AddNumberParameter("Prong Internal Diameter", "Prong Internal Diameter", "Prong internal diameter");

            // Cutters
            pManager.AddBooleanParameter("Cutters Enable",         "Cutters Enable",          "Enable cutters");
            // The unnumbered Cutters Enable line above is index 20, so the cutters group runs from
            // 20 to 30.
            pManager.AddBooleanParameter("Cutters Keep",           "Cutters Keep",            "Keep cutters");
            pManager.AddNumberParameter("Cutters Length",          "Cutters Length",          "Cutters length");
            pManager.AddNumberParameter("Cutters Over Girdle",     "Cutters Over Girdle",     "Cutters over girdle");
            pManager.AddNumberParameter("Cutters Over Girdle Middle", "Cutters Over Girdle Middle", "Cutters over girdle middle");
            pManager.AddTextParameter("Cutters Shape",             "Cutters Shape",           "Cutters shape: U_SHAPE, V_SHAPE, SQUARE_SHAPE, TRAPEZOIDAL_SHAPE, FRENCH_SETTING_SHAPE");
            pManager.AddNumberParameter("Cutters Start Height",    "Cutters Start Height",    "Cutters start height");
            pManager.AddNumberParameter("Cutters Start Width",     "Cutters Start Width",     "Cutters start width");
            pManager.AddNumberParameter("Cutters End Height",      "Cutters End Height",      "Cutters end height");
            pManager.AddNumberParameter("Cutters End Width",       "Cutters End Width",       "Cutters end width");
            pManager.AddNumberParameter("Cutters Shape Factor",    "Cutters Shape Factor",    "Cutters shape factor");

            // VCutters
            pManager.AddBooleanParameter("VCutters Enable",        "VCutters Enable",         "Enable vcutters");
            // VCutters Enable above is index 31, and this group runs from 31 to 38.
            pManager.AddBooleanParameter("VCutters Keep",          "VCutters Keep",           "Keep vcutters");
            pManager.AddNumberParameter("VCutters Start Height",   "VCutters Start Height",   "VCutters start height");
            pManager.AddNumberParameter("VCutters Start Width",    "VCutters Start Width",    "VCutters start width");
            pManager.AddNumberParameter("VCutters End Height",     "VCutters End Height",     "VCutters end height");
            pManager.AddNumberParameter("VCutters End Width",      "VCutters End Width",      "VCutters end width");
            pManager.AddNumberParameter("VCutters Length",         "VCutters Length",         "VCutters length");
            pManager.AddNumberParameter("VCutters Over Girdle",    "VCutters Over Girdle",    "VCutters over girdle");

            // Drill
            pManager.AddBooleanParameter("Drill Enable",          "Drill Enable",           "Enable drill");
            // Drill Enable above is index 39, so the drill group covers 39 to 42.
            pManager.AddTextParameter("Drill Type",               "Drill Type",             "Drill type");
            pManager.AddNumberParameter("Drill Width",            "Drill Width",            "Drill width");
            pManager.AddNumberParameter("Drill Height",           "Drill Height",           "Drill height");

            // ROUND drill relief
            pManager.AddNumberParameter("Drill Cutter Height Top",       "Drill Cutter Height Top",       "ROUND drill cutter: top height, % of the stone");
            // Drill Cutter Height Top above is index 43, and the ROUND relief group ends at index
            // 52 with the integer drill type.
            pManager.AddNumberParameter("Drill Cutter Height Crown",     "Drill Cutter Height Crown",     "ROUND drill cutter: crown height, % of the stone");
            pManager.AddNumberParameter("Drill Cutter Height Girdle",    "Drill Cutter Height Girdle",    "ROUND drill cutter: girdle height, % of the stone");
            pManager.AddNumberParameter("Drill Cutter Height Pavilion",  "Drill Cutter Height Pavilion",  "ROUND drill cutter: pavilion height, % of the stone");
            pManager.AddNumberParameter("Drill Cutter Height Drill",     "Drill Cutter Height Drill",     "ROUND drill cutter: drill height, % of the stone (0 = no drill body)");
            pManager.AddNumberParameter("Drill Cutter Size Top",         "Drill Cutter Size Top",         "ROUND drill cutter: top size, % of the stone");
            pManager.AddNumberParameter("Drill Cutter Size Drill",       "Drill Cutter Size Drill",       "ROUND drill cutter: drill size, % of the stone");
            pManager.AddNumberParameter("Drill Cutter Size Bottom",      "Drill Cutter Size Bottom",      "ROUND drill cutter: bottom size, % of the stone");
            pManager.AddNumberParameter("Drill Cutter Gem Inside",       "Drill Cutter Gem Inside",       "ROUND drill cutter: mm added to the stone outline");
            // Read as an integer and passed on without checking that it lies in 0 to 3.
            pManager.AddIntegerParameter("Drill Cutter Drill Type",      "Drill Cutter Drill Type",       "ROUND drill cutter: 0 gem shape, 1 round, 2 square, 3 hexagon");

            // Marks all 53 inputs optional so the component still solves when only some are wired,
            // and unwired ones simply leave their key out of the result.
            for (int i = 0; i < pManager.ParamCount; i++) pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            // A single generic output that carries the whole dictionary, so downstream components
            // receive every setting through one wire.
            pManager.AddGenericParameter("Gems Parameters", "Gems", "Halo gems parameters");
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Runs before any input is read, so when the check fails the output is left unset for
            // this solve.
            if (!ArtisanLicense.Require(this)) return;

            // Keys are camelCase names chosen in the calls below, and only inputs that pass the
            // helper checks add an entry, so the dictionary can hold anywhere from 0 to 53
            // entries.
            var dict = new Dictionary<string, object>();

            GetDouble(0, "gemSize", dict, DA);
            GetDouble(1, "minDistance", dict, DA);
            GetDouble(2, "vertical", dict, DA);
            GetDouble(3, "gemInside", dict, DA);
            GetDouble(4, "extensionForManufacturing", dict, DA);
            GetDouble(5, "prongHeight", dict, DA);
            GetString(6, "typeProng", dict, DA);
            // The Boolean Cutters input is stored under the key "boolean1", not under a name
            // matching the input label.
            GetBool(7, "boolean1", dict, DA);
            GetDouble(8, "filletFactor", dict, DA);
            GetBool(9, "enableDoubleProngSetting", dict, DA);
            GetBool(10, "enableScallopRemoveChannel", dict, DA);
            GetDouble(11, "widthGem", dict, DA);
            GetDouble(12, "heightGem", dict, DA);
            GetDouble(13, "railWidth", dict, DA);
            GetDouble(14, "railHeight", dict, DA);
            GetDouble(15, "widthProng", dict, DA);
            GetDouble(16, "heightProng", dict, DA);
            GetBool(17, "automaticProngSize", dict, DA);
            GetDouble(18, "prongExternalDiameter", dict, DA);
            GetDouble(19, "prongInternalDiameter", dict, DA);
            GetBool(20, "cuttersEnable", dict, DA);
            GetBool(21, "cuttersKeep", dict, DA);
            GetDouble(22, "cuttersLength", dict, DA);
            GetDouble(23, "cuttersOverGirdle", dict, DA);
            GetDouble(24, "cuttersOverGirdleMiddle", dict, DA);
            GetString(25, "cuttersShape", dict, DA);
            GetDouble(26, "cuttersStartHeight", dict, DA);
            GetDouble(27, "cuttersStartWidth", dict, DA);
            GetDouble(28, "cuttersEndHeight", dict, DA);
            GetDouble(29, "cuttersEndWidth", dict, DA);
            GetDouble(30, "cuttersShapeFactor", dict, DA);
            GetBool(31, "vcuttersEnable", dict, DA);
            GetBool(32, "vcuttersKeep", dict, DA);
            GetDouble(33, "vcuttersStartHeight", dict, DA);
            GetDouble(34, "vcuttersStartWidth", dict, DA);
            GetDouble(35, "vcuttersEndHeight", dict, DA);
            GetDouble(36, "vcuttersEndWidth", dict, DA);
            GetDouble(37, "vcuttersLength", dict, DA);
            GetDouble(38, "vcuttersOverGirdle", dict, DA);
            GetBool(39, "drillEnable", dict, DA);
            GetString(40, "drillType", dict, DA);
            GetDouble(41, "drillWidth", dict, DA);
            GetDouble(42, "drillHeight", dict, DA);
            GetDouble(43, "drillCutterHeightTop", dict, DA);
            GetDouble(44, "drillCutterHeightCrown", dict, DA);
            GetDouble(45, "drillCutterHeightGirdle", dict, DA);
            GetDouble(46, "drillCutterHeightPavilion", dict, DA);
            GetDouble(47, "drillCutterHeightDrill", dict, DA);
            GetDouble(48, "drillCutterSizeTop", dict, DA);
            GetDouble(49, "drillCutterSizeDrill", dict, DA);
            GetDouble(50, "drillCutterSizeBottom", dict, DA);
            GetDouble(51, "drillCutterGemInside", dict, DA);
            // The only integer input, so it is the only one read through GetInt and stored as an
            // int rather than a double.
            GetInt(52, "drillCutterDrillType", dict, DA);

            // An empty dictionary is still output when nothing is wired, so downstream code sees
            // an empty set rather than no data.
            DA.SetData(0, new GH_ParamsDictionary(dict));
        }

        /// <summary>
        /// Shared pattern for all four helpers: read input i and store it under key only when
        /// GetData succeeds and the input has at least one wired source. GetData runs first in the
        /// condition, so it is called even for unwired inputs. A value typed into the input itself
        /// with no wire gives SourceCount 0 and is ignored, for example a Gem Size set to 1.5 on
        /// the component but not connected adds no "gemSize" key.
        /// </summary>
        void GetDouble(int i, string key, Dictionary<string, object> dict, IGH_DataAccess DA)
        {
            // The starting 0 never reaches the dictionary, because the key is written only after a
            // successful read.
            double num = 0;
            if (DA.GetData(i, ref num) && Params.Input[i].SourceCount > 0)
                dict[key] = num;
        }

        /// <summary>
        /// Same rule as GetDouble, for the integer input at index 52.
        /// </summary>
        void GetInt(int i, string key, Dictionary<string, object> dict, IGH_DataAccess DA)
        {
            int num = 0;
            if (DA.GetData(i, ref num) && Params.Input[i].SourceCount > 0)
                dict[key] = num;
        }

        /// <summary>
        /// A false from an unwired toggle is not stored, so a missing key and a stored false can
        /// mean different things to whatever reads the dictionary.
        /// </summary>
        void GetBool(int i, string key, Dictionary<string, object> dict, IGH_DataAccess DA)
        {
            bool b = false;
            if (DA.GetData(i, ref b) && Params.Input[i].SourceCount > 0)
                dict[key] = b;
        }

        /// <summary>
        /// Same rule for the three text inputs; s starts as null and a null is never stored for an
        /// unwired input.
        /// </summary>
        void GetString(int i, string key, Dictionary<string, object> dict, IGH_DataAccess DA)
        {
            string s = null;
            if (DA.GetData(i, ref s) && Params.Input[i].SourceCount > 0)
                dict[key] = s;
        }

        /// <summary>
        /// Loading from a saved file goes through ReaderIO.Read, which is given this component, the
        /// reader and base.Read as a delegate.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader) => ReaderIO.Read(this, reader, base.Read);
        /// <summary>
        /// Obscure exposure keeps the component off the ribbon unless obscure components are shown,
        /// though it stays reachable by search.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.obscure;
        protected override Bitmap Icon => Resources.HALO_GEMS;
        /// <summary>
        /// Grasshopper identifies this component in saved definitions by this GUID, so changing it
        /// stops existing files from finding the component.
        /// </summary>
        public override Guid ComponentGuid => new Guid("C3F56242-791E-4631-B5C3-7C870A9B6F21");
    }
}
