namespace ArtisanGrasshopper.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ArtisanGrasshopper.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        private static global::System.Drawing.Bitmap GetBitmap(string name) {
            object obj = ResourceManager.GetObject(name, resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }

        internal static global::System.Drawing.Bitmap _3DPRINTING_INNER_SPRUE { get { return GetBitmap("3DPRINTING_INNER_SPRUE"); } }
        internal static global::System.Drawing.Bitmap ADVANCED_GEMS { get { return GetBitmap("ADVANCED_GEMS"); } }
        internal static global::System.Drawing.Bitmap ADVANCED_GLOBAL { get { return GetBitmap("ADVANCED_GLOBAL"); } }
        internal static global::System.Drawing.Bitmap ADVANCED_PROFILE { get { return GetBitmap("ADVANCED_PROFILE"); } }
        internal static global::System.Drawing.Bitmap ASSETS { get { return GetBitmap("ASSETS"); } }
        internal static global::System.Drawing.Bitmap ASSETS_CLOSED_CURVE { get { return GetBitmap("ASSETS_CLOSED_CURVE"); } }
        internal static global::System.Drawing.Bitmap BAIL { get { return GetBitmap("BAIL"); } }
        internal static global::System.Drawing.Bitmap BAIL_PARAMETERS { get { return GetBitmap("BAIL_PARAMETERS"); } }
        internal static global::System.Drawing.Bitmap BASKET { get { return GetBitmap("BASKET"); } }
        internal static global::System.Drawing.Bitmap BASKET_BOTTOM_RAIL { get { return GetBitmap("BASKET_BOTTOM_RAIL"); } }
        internal static global::System.Drawing.Bitmap BASKET_PRONGS { get { return GetBitmap("BASKET_PRONGS"); } }
        internal static global::System.Drawing.Bitmap BASKET_UP_RAIL { get { return GetBitmap("BASKET_UP_RAIL"); } }
        internal static global::System.Drawing.Bitmap BEAD { get { return GetBitmap("BEAD"); } }
        internal static global::System.Drawing.Bitmap BEAD__PARAMETERS { get { return GetBitmap("BEAD__PARAMETERS"); } }
        internal static global::System.Drawing.Bitmap BEZEL { get { return GetBitmap("BEZEL"); } }
        internal static global::System.Drawing.Bitmap BEZEL_AIRGAP { get { return GetBitmap("BEZEL_AIRGAP"); } }
        internal static global::System.Drawing.Bitmap BEZEL_CUTTER { get { return GetBitmap("BEZEL_CUTTER"); } }
        internal static global::System.Drawing.Bitmap BEZEL_PARAMETERS { get { return GetBitmap("BEZEL_PARAMETERS"); } }
        internal static global::System.Drawing.Bitmap BEZEL_POST { get { return GetBitmap("BEZEL_POST"); } }
        internal static global::System.Drawing.Bitmap BEZEL_PROFILE { get { return GetBitmap("BEZEL_PROFILE"); } }
        internal static global::System.Drawing.Bitmap CABOCHON { get { return GetBitmap("CABOCHON"); } }
        internal static global::System.Drawing.Bitmap CATHEDRAL_GEMS { get { return GetBitmap("CATHEDRAL_GEMS"); } }
        internal static global::System.Drawing.Bitmap CATHEDRAL_SHANK { get { return GetBitmap("CATHEDRAL_SHANK"); } }
        internal static global::System.Drawing.Bitmap CHARM { get { return GetBitmap("CHARM"); } }
        internal static global::System.Drawing.Bitmap CHARM_PARAMETERS { get { return GetBitmap("CHARM_PARAMETERS"); } }
        internal static global::System.Drawing.Bitmap CLASSIC_ADVANCED { get { return GetBitmap("CLASSIC_ADVANCED"); } }
        internal static global::System.Drawing.Bitmap CLASSIC_EXTERNAL { get { return GetBitmap("CLASSIC_EXTERNAL"); } }
        internal static global::System.Drawing.Bitmap CLASSIC_GEMS { get { return GetBitmap("CLASSIC_GEMS"); } }
        internal static global::System.Drawing.Bitmap CLASSIC_PROFILE { get { return GetBitmap("CLASSIC_PROFILE"); } }
        internal static global::System.Drawing.Bitmap CLUSTER { get { return GetBitmap("CLUSTER"); } }
        internal static global::System.Drawing.Bitmap CLUSTER_GEM_BASE { get { return GetBitmap("CLUSTER_GEM_BASE"); } }
        internal static global::System.Drawing.Bitmap CLUSTER_GEMS_RAILS { get { return GetBitmap("CLUSTER_GEMS_RAILS"); } }
        internal static global::System.Drawing.Bitmap CLUSTER_PRONGS { get { return GetBitmap("CLUSTER_PRONGS"); } }
        internal static global::System.Drawing.Bitmap COMPOUND { get { return GetBitmap("COMPOUND"); } }
        internal static global::System.Drawing.Bitmap CUTTER_PARAMETERS { get { return GetBitmap("CUTTER_PARAMETERS"); } }
        internal static global::System.Drawing.Bitmap CUTTER2 { get { return GetBitmap("CUTTER2"); } }
        internal static global::System.Drawing.Bitmap DEFAULT_VALUES { get { return GetBitmap("DEFAULT_VALUES"); } }
        internal static global::System.Drawing.Bitmap design_type { get { return GetBitmap("design_type"); } }
        internal static global::System.Drawing.Bitmap DIAMOND { get { return GetBitmap("DIAMOND"); } }
        internal static global::System.Drawing.Bitmap DIAMOND_CT { get { return GetBitmap("DIAMOND_CT"); } }
        internal static global::System.Drawing.Bitmap DIAMOND_TOIMOI { get { return GetBitmap("DIAMOND_TOIMOI"); } }
        internal static global::System.Drawing.Bitmap DIAMONDS_BAGUETTE_BY_2CURVES { get { return GetBitmap("DIAMONDS_BAGUETTE_BY_2CURVES"); } }
        internal static global::System.Drawing.Bitmap SHANK_ENGRAVING { get { return GetBitmap("SHANK_ENGRAVING"); } }
        internal static global::System.Drawing.Bitmap SHANK_BYPASS { get { return GetBitmap("SHANK_BYPASS"); } }
        internal static global::System.Drawing.Bitmap SHANK_CLASSRING { get { return GetBitmap("SHANK_CLASSRING"); } }
        internal static global::System.Drawing.Bitmap RING_MATCHING { get { return GetBitmap("RING_MATCHING"); } }
        internal static global::System.Drawing.Bitmap RING_PAVE { get { return GetBitmap("RING_PAVE"); } }
        internal static global::System.Drawing.Bitmap RING_TWOROWS { get { return GetBitmap("RING_TWOROWS"); } }
        internal static global::System.Drawing.Bitmap RING_MULTIROW { get { return GetBitmap("RING_MULTIROW"); } }
        internal static global::System.Drawing.Bitmap RING_TWISTED { get { return GetBitmap("RING_TWISTED"); } }
        internal static global::System.Drawing.Bitmap RING_ANNIVERSARY { get { return GetBitmap("RING_ANNIVERSARY"); } }
        internal static global::System.Drawing.Bitmap GEMSETTING_BEZEL_ADVANCED { get { return GetBitmap("GEMSETTING_BEZEL_ADVANCED"); } }
        internal static global::System.Drawing.Bitmap ADVANCED_BASKET { get { return GetBitmap("ADVANCED_BASKET"); } }
        internal static global::System.Drawing.Bitmap GEMSETTING_CHANNEL { get { return GetBitmap("GEMSETTING_CHANNEL"); } }
        internal static global::System.Drawing.Bitmap GEMSET_TRILOGY_TRELLIS { get { return GetBitmap("GEMSET_TRILOGY_TRELLIS"); } }
        internal static global::System.Drawing.Bitmap DIAMOND_THREE_STONES { get { return GetBitmap("DIAMOND_THREE_STONES"); } }
        internal static global::System.Drawing.Bitmap DIAMOND_SOLITAIRE { get { return GetBitmap("DIAMOND_SOLITAIRE"); } }
        internal static global::System.Drawing.Bitmap DIAMOND_WIDTH { get { return GetBitmap("DIAMOND_WIDTH"); } }
        internal static global::System.Drawing.Bitmap DIAMOND_XYZ { get { return GetBitmap("DIAMOND_XYZ"); } }
        internal static global::System.Drawing.Bitmap DICT_QUERY { get { return GetBitmap("DICT_QUERY"); } }
        internal static global::System.Drawing.Bitmap JSON_PANEL { get { return GetBitmap("JSON_PANEL"); } }
        internal static global::System.Drawing.Bitmap INFO { get { return GetBitmap("INFO"); } }
        internal static global::System.Drawing.Bitmap GEM_UTIL_COLOR_BY_SIZE { get { return GetBitmap("GEM_UTIL_COLOR_BY_SIZE"); } }
        internal static global::System.Drawing.Bitmap GEM_UTIL_ROTATE { get { return GetBitmap("GEM_UTIL_ROTATE"); } }
        internal static global::System.Drawing.Bitmap GEM_UTIL_FLIP { get { return GetBitmap("GEM_UTIL_FLIP"); } }
        internal static global::System.Drawing.Bitmap GEM_UTIL_OFFSET { get { return GetBitmap("GEM_UTIL_OFFSET"); } }
        internal static global::System.Drawing.Bitmap GEM_UTIL_CURVE_FROM_GEMS { get { return GetBitmap("GEM_UTIL_CURVE_FROM_GEMS"); } }
        internal static global::System.Drawing.Bitmap GEM_UTIL_CENTER_BETWEEN { get { return GetBitmap("GEM_UTIL_CENTER_BETWEEN"); } }
        internal static global::System.Drawing.Bitmap GEM_UTIL_COLLISION { get { return GetBitmap("GEM_UTIL_COLLISION"); } }
        internal static global::System.Drawing.Bitmap GEMSET_AZURE { get { return GetBitmap("GEMSET_AZURE"); } }
        internal static global::System.Drawing.Bitmap GEM_PRONG_AXIS { get { return GetBitmap("GEM_PRONG_AXIS"); } }
        internal static global::System.Drawing.Bitmap GEMSET_PAVE_SURFACE { get { return GetBitmap("GEMSET_PAVE_SURFACE"); } }
        internal static global::System.Drawing.Bitmap GEMSET_PAVE { get { return GetBitmap("GEMSET_PAVE"); } }
        internal static global::System.Drawing.Bitmap GEM_BAGUETTE { get { return GetBitmap("GEM_BAGUETTE"); } }
        internal static global::System.Drawing.Bitmap GEM_PEARL { get { return GetBitmap("GEM_PEARL"); } }
        internal static global::System.Drawing.Bitmap GEM_CABOCHON { get { return GetBitmap("GEM_CABOCHON"); } }
        internal static global::System.Drawing.Bitmap GEMSET_HIDDEN_HALO { get { return GetBitmap("GEMSET_HIDDEN_HALO"); } }
        internal static global::System.Drawing.Bitmap GEMSET_TRILOGY_INDIVIDUAL { get { return GetBitmap("GEMSET_TRILOGY_INDIVIDUAL"); } }
        internal static global::System.Drawing.Bitmap GEMSET_TRILOGY_HALO { get { return GetBitmap("GEMSET_TRILOGY_HALO"); } }
        internal static global::System.Drawing.Bitmap GEMSET_TRILOGY_EAST_WEST { get { return GetBitmap("GEMSET_TRILOGY_EAST_WEST"); } }
        internal static global::System.Drawing.Bitmap GEMSET_TRILOGY_BEZEL_SET { get { return GetBitmap("GEMSET_TRILOGY_BEZEL_SET"); } }
        internal static global::System.Drawing.Bitmap SHANK_ESTIMATE_SIZE { get { return GetBitmap("SHANK_ESTIMATE_SIZE"); } }
        internal static global::System.Drawing.Bitmap SHANK_CUT_RING_SIZE { get { return GetBitmap("SHANK_CUT_RING_SIZE"); } }
        internal static global::System.Drawing.Bitmap SHANK_GRADUATED { get { return GetBitmap("SHANK_GRADUATED"); } }
        internal static global::System.Drawing.Bitmap SHANK_SPLIT { get { return GetBitmap("SHANK_SPLIT"); } }
        internal static global::System.Drawing.Bitmap SHANK_SCOOP { get { return GetBitmap("SHANK_SCOOP"); } }
        internal static global::System.Drawing.Bitmap SHANK_RING_EXTRUDE { get { return GetBitmap("SHANK_RING_EXTRUDE"); } }
        internal static global::System.Drawing.Bitmap SHANK_SIGNET_ADVANCED { get { return GetBitmap("SHANK_SIGNET_ADVANCED"); } }
        internal static global::System.Drawing.Bitmap SHANK_SILHOUETTE_RING { get { return GetBitmap("SHANK_SILHOUETTE_RING"); } }
        internal static global::System.Drawing.Bitmap RELIEF_TEXTURE { get { return GetBitmap("RELIEF_TEXTURE"); } }
        internal static global::System.Drawing.Bitmap RELIEF_SMOOTH { get { return GetBitmap("RELIEF_SMOOTH"); } }
        internal static global::System.Drawing.Bitmap RELIEF_GEOMETRY { get { return GetBitmap("RELIEF_GEOMETRY"); } }
        internal static global::System.Drawing.Bitmap RELIEF_IMAGE { get { return GetBitmap("RELIEF_IMAGE"); } }
        internal static global::System.Drawing.Bitmap RELIEF_PROFILE { get { return GetBitmap("RELIEF_PROFILE"); } }
        internal static global::System.Drawing.Bitmap RELIEF_EXTRUDE { get { return GetBitmap("RELIEF_EXTRUDE"); } }
        internal static global::System.Drawing.Bitmap RELIEF_PROJECT { get { return GetBitmap("RELIEF_PROJECT"); } }
        internal static global::System.Drawing.Bitmap ARTISTIC_TEXT_ON_CURVE { get { return GetBitmap("ARTISTIC_TEXT_ON_CURVE"); } }
        internal static global::System.Drawing.Bitmap ARTISTIC_RASTER_TO_VECTOR { get { return GetBitmap("ARTISTIC_RASTER_TO_VECTOR"); } }
        internal static global::System.Drawing.Bitmap PRINTING_SPRUE_CLUSTER { get { return GetBitmap("PRINTING_SPRUE_CLUSTER"); } }
        internal static global::System.Drawing.Bitmap PRINTING_SPRUE_TREE { get { return GetBitmap("PRINTING_SPRUE_TREE"); } }
        internal static global::System.Drawing.Bitmap PRINTING_SPRUE_CURVE { get { return GetBitmap("PRINTING_SPRUE_CURVE"); } }
        internal static global::System.Drawing.Bitmap PRINTING_SPRUE_SPIRAL { get { return GetBitmap("PRINTING_SPRUE_SPIRAL"); } }
        internal static global::System.Drawing.Bitmap PRINTING_SPRUE_HELIX { get { return GetBitmap("PRINTING_SPRUE_HELIX"); } }
        internal static global::System.Drawing.Bitmap ExportScheme64 { get { return GetBitmap("ExportScheme64"); } }
        internal static global::System.Drawing.Bitmap ExportScheme { get { return GetBitmap("ExportScheme"); } }
        internal static global::System.Drawing.Bitmap ExportTech64 { get { return GetBitmap("ExportTech64"); } }
        internal static global::System.Drawing.Bitmap ExportSTL64 { get { return GetBitmap("ExportSTL64"); } }
        internal static global::System.Drawing.Bitmap ExportGLB64 { get { return GetBitmap("ExportGLB64"); } }
        internal static global::System.Drawing.Bitmap CAPSULE_INFO { get { return GetBitmap("CAPSULE_INFO"); } }
        internal static global::System.Drawing.Bitmap CAPSULE_OUTPUT { get { return GetBitmap("CAPSULE_OUTPUT"); } }
        internal static global::System.Drawing.Bitmap download_3dm { get { return GetBitmap("download_3dm"); } }
        internal static global::System.Drawing.Bitmap download_json { get { return GetBitmap("download_json"); } }
        internal static global::System.Drawing.Bitmap download_stl { get { return GetBitmap("download_stl"); } }
        internal static global::System.Drawing.Bitmap SKU_EQUALS { get { return GetBitmap("SKU_EQUALS"); } }
        internal static global::System.Drawing.Bitmap Export_Info { get { return GetBitmap("Export_Info"); } }
        internal static global::System.Drawing.Bitmap Export_Semantic { get { return GetBitmap("Export_Semantic"); } }
        internal static global::System.Drawing.Bitmap Export_SKU { get { return GetBitmap("Export_SKU"); } }
        internal static global::System.Drawing.Bitmap Export_Taxo { get { return GetBitmap("Export_Taxo"); } }
        internal static global::System.Drawing.Bitmap Export_Tech { get { return GetBitmap("Export_Tech"); } }
        internal static global::System.Drawing.Bitmap Export_UI { get { return GetBitmap("Export_UI"); } }
        internal static global::System.Drawing.Bitmap Export3DM { get { return GetBitmap("Export3DM"); } }
        internal static global::System.Drawing.Bitmap EXPORTER { get { return GetBitmap("EXPORTER"); } }
        internal static global::System.Drawing.Bitmap EXPORTER_JSON { get { return GetBitmap("EXPORTER_JSON"); } }
        internal static global::System.Drawing.Bitmap ExportGLB { get { return GetBitmap("ExportGLB"); } }
        internal static global::System.Drawing.Bitmap ExportSTL { get { return GetBitmap("ExportSTL"); } }
        internal static global::System.Drawing.Bitmap FILE_PANEL_MANUFACTURING { get { return GetBitmap("FILE_PANEL_MANUFACTURING"); } }
        internal static global::System.Drawing.Bitmap FLAG_AUSTRALIA { get { return GetBitmap("FLAG_AUSTRALIA"); } }
        internal static global::System.Drawing.Bitmap FLAG_BRAZIL { get { return GetBitmap("FLAG_BRAZIL"); } }
        internal static global::System.Drawing.Bitmap FLAG_CANADA { get { return GetBitmap("FLAG_CANADA"); } }
        internal static global::System.Drawing.Bitmap FLAG_CHINA { get { return GetBitmap("FLAG_CHINA"); } }
        internal static global::System.Drawing.Bitmap FLAG_EUROPEAN { get { return GetBitmap("FLAG_EUROPEAN"); } }
        internal static global::System.Drawing.Bitmap FLAG_FRANCE { get { return GetBitmap("FLAG_FRANCE"); } }
        internal static global::System.Drawing.Bitmap FLAG_GERMANY { get { return GetBitmap("FLAG_GERMANY"); } }
        internal static global::System.Drawing.Bitmap FLAG_INDIA { get { return GetBitmap("FLAG_INDIA"); } }
        internal static global::System.Drawing.Bitmap FLAG_ISRAEL { get { return GetBitmap("FLAG_ISRAEL"); } }
        internal static global::System.Drawing.Bitmap FLAG_ITALY { get { return GetBitmap("FLAG_ITALY"); } }
        internal static global::System.Drawing.Bitmap FLAG_JAPAN { get { return GetBitmap("FLAG_JAPAN"); } }
        internal static global::System.Drawing.Bitmap FLAG_RUSSIA { get { return GetBitmap("FLAG_RUSSIA"); } }
        internal static global::System.Drawing.Bitmap FLAG_SPAIN { get { return GetBitmap("FLAG_SPAIN"); } }
        internal static global::System.Drawing.Bitmap FLAG_SWITZERLAND { get { return GetBitmap("FLAG_SWITZERLAND"); } }
        internal static global::System.Drawing.Bitmap FLAG_TURKEY { get { return GetBitmap("FLAG_TURKEY"); } }
        internal static global::System.Drawing.Bitmap FLAG_UNITED_KINGDOM { get { return GetBitmap("FLAG_UNITED_KINGDOM"); } }
        internal static global::System.Drawing.Bitmap FLAG_UNITED_STATES_OF_AMERICA { get { return GetBitmap("FLAG_UNITED_STATES_OF_AMERICA"); } }
        internal static global::System.Drawing.Bitmap FOLDER_PATH { get { return GetBitmap("FOLDER_PATH"); } }
        internal static global::System.Drawing.Bitmap G4_01_DIAMOND_PEGHEAD { get { return GetBitmap("G4_01_DIAMOND_PEGHEAD"); } }
        internal static global::System.Drawing.Bitmap G4_02_DIAMOND_BEZEL { get { return GetBitmap("G4_02_DIAMOND_BEZEL"); } }
        internal static global::System.Drawing.Bitmap G4_03_DIAMOND__CLUSTER { get { return GetBitmap("G4_03_DIAMOND__CLUSTER"); } }
        internal static global::System.Drawing.Bitmap G4_05_DIAMOND_BASKET { get { return GetBitmap("G4_05_DIAMOND_BASKET"); } }
        internal static global::System.Drawing.Bitmap G4_06_DIAMOND_HALO { get { return GetBitmap("G4_06_DIAMOND_HALO"); } }
        internal static global::System.Drawing.Bitmap GEM_BY_NETWORK2 { get { return GetBitmap("GEM_BY_NETWORK2"); } }
        internal static global::System.Drawing.Bitmap GEM_JSON { get { return GetBitmap("GEM_JSON"); } }
        internal static global::System.Drawing.Bitmap GEM_SETTING_TYPE { get { return GetBitmap("GEM_SETTING_TYPE"); } }
        internal static global::System.Drawing.Bitmap GEMS_BY_2CURVES { get { return GetBitmap("GEMS_BY_2CURVES"); } }
        internal static global::System.Drawing.Bitmap GEMS_BY_2CURVES_PARAM2 { get { return GetBitmap("GEMS_BY_2CURVES_PARAM2"); } }
        internal static global::System.Drawing.Bitmap GEMS_CURVES_BY_GEM { get { return GetBitmap("GEMS_CURVES_BY_GEM"); } }
        internal static global::System.Drawing.Bitmap GEMS_CURVES_BY_GEM_PARAM { get { return GetBitmap("GEMS_CURVES_BY_GEM_PARAM"); } }
        internal static global::System.Drawing.Bitmap GEMSET_JSON { get { return GetBitmap("GEMSET_JSON"); } }
        internal static global::System.Drawing.Bitmap GEMSETING_TRELLIS { get { return GetBitmap("GEMSETING_TRELLIS"); } }
        internal static global::System.Drawing.Bitmap GEMSETING_TULIP { get { return GetBitmap("GEMSETING_TULIP"); } }
        internal static global::System.Drawing.Bitmap GEMSETTING_MARTINI { get { return GetBitmap("GEMSETTING_MARTINI"); } }
        internal static global::System.Drawing.Bitmap GLOBAL_ETERNITY { get { return GetBitmap("GLOBAL_ETERNITY"); } }
        internal static global::System.Drawing.Bitmap GLOBAL_JSON { get { return GetBitmap("GLOBAL_JSON"); } }
        internal static global::System.Drawing.Bitmap HALO { get { return GetBitmap("HALO"); } }
        internal static global::System.Drawing.Bitmap HALO_GEMS { get { return GetBitmap("HALO_GEMS"); } }
        internal static global::System.Drawing.Bitmap HALO_METAL { get { return GetBitmap("HALO_METAL"); } }
        internal static global::System.Drawing.Bitmap HALO_PRONGS { get { return GetBitmap("HALO_PRONGS"); } }
        internal static global::System.Drawing.Bitmap IF { get { return GetBitmap("IF"); } }
        internal static global::System.Drawing.Bitmap JEW_CHANNEL_PROFILES { get { return GetBitmap("JEW_CHANNEL_PROFILES"); } }
        internal static global::System.Drawing.Bitmap JEW_EXTERNAL { get { return GetBitmap("JEW_EXTERNAL"); } }
        internal static global::System.Drawing.Bitmap JEW_PEG_HEAD { get { return GetBitmap("JEW_PEG_HEAD"); } }
        internal static global::System.Drawing.Bitmap JEW_RING_PROFILE { get { return GetBitmap("JEW_RING_PROFILE"); } }
        internal static global::System.Drawing.Bitmap JEW_SIDE_PROFILE { get { return GetBitmap("JEW_SIDE_PROFILE"); } }
        internal static global::System.Drawing.Bitmap MICROSETTING { get { return GetBitmap("MICROSETTING"); } }
        internal static global::System.Drawing.Bitmap MICROSETTING_PARAM { get { return GetBitmap("MICROSETTING_PARAM"); } }
        internal static global::System.Drawing.Bitmap MILGRAIN { get { return GetBitmap("MILGRAIN"); } }
        internal static global::System.Drawing.Bitmap MILGRAIN__PARAMETERS { get { return GetBitmap("MILGRAIN__PARAMETERS"); } }
        internal static global::System.Drawing.Bitmap NAME { get { return GetBitmap("NAME"); } }
        internal static global::System.Drawing.Bitmap OPEN_ROUTER_2 { get { return GetBitmap("OPEN_ROUTER_2"); } }
        internal static global::System.Drawing.Bitmap PEARL { get { return GetBitmap("PEARL"); } }
        internal static global::System.Drawing.Bitmap PEGHEAD { get { return GetBitmap("PEGHEAD"); } }
        internal static global::System.Drawing.Bitmap PEGHEAD_PROFILE { get { return GetBitmap("PEGHEAD_PROFILE"); } }
        internal static global::System.Drawing.Bitmap PRINTING_EXTERNAL_BRANCHES { get { return GetBitmap("PRINTING_EXTERNAL_BRANCHES"); } }
        internal static global::System.Drawing.Bitmap PRINTING_INNER_BRANCHES { get { return GetBitmap("PRINTING_INNER_BRANCHES"); } }
        internal static global::System.Drawing.Bitmap PRINTING_SPRUE_SINGLE { get { return GetBitmap("PRINTING_SPRUE_SINGLE"); } }
        internal static global::System.Drawing.Bitmap progress { get { return GetBitmap("progress"); } }
        internal static global::System.Drawing.Bitmap RENDER_BLACK { get { return GetBitmap("RENDER_BLACK"); } }
        internal static global::System.Drawing.Bitmap RING_CUT { get { return GetBitmap("RING_CUT"); } }
        internal static global::System.Drawing.Bitmap ROPE { get { return GetBitmap("ROPE"); } }
        internal static global::System.Drawing.Bitmap ROPE_PARAMETERS { get { return GetBitmap("ROPE_PARAMETERS"); } }
        internal static global::System.Drawing.Bitmap SELECTOR { get { return GetBitmap("SELECTOR"); } }
        internal static global::System.Drawing.Bitmap SELECTOR_HUB { get { return GetBitmap("SELECTOR_HUB"); } }
        internal static global::System.Drawing.Bitmap semantics { get { return GetBitmap("semantics"); } }
        internal static global::System.Drawing.Bitmap SHANK_ADVANCED { get { return GetBitmap("SHANK_ADVANCED"); } }
        internal static global::System.Drawing.Bitmap SHANK_CATHEDRAL { get { return GetBitmap("SHANK_CATHEDRAL"); } }
        internal static global::System.Drawing.Bitmap SHANK_CLASSIC { get { return GetBitmap("SHANK_CLASSIC"); } }
        internal static global::System.Drawing.Bitmap SHANK_CURVE { get { return GetBitmap("SHANK_CURVE"); } }
        internal static global::System.Drawing.Bitmap SHANK_CURVE_PARAMETERS { get { return GetBitmap("SHANK_CURVE_PARAMETERS"); } }
        internal static global::System.Drawing.Bitmap SHANK_ETERNITY { get { return GetBitmap("SHANK_ETERNITY"); } }
        internal static global::System.Drawing.Bitmap SHANK_JSON { get { return GetBitmap("SHANK_JSON"); } }
        internal static global::System.Drawing.Bitmap SHANK_SIGNET { get { return GetBitmap("SHANK_SIGNET"); } }
        internal static global::System.Drawing.Bitmap SHANK_WEDDING { get { return GetBitmap("SHANK_WEDDING"); } }
        internal static global::System.Drawing.Bitmap SKU { get { return GetBitmap("SKU"); } }
        internal static global::System.Drawing.Bitmap SKU_GEOM { get { return GetBitmap("SKU_GEOM"); } }
        internal static global::System.Drawing.Bitmap SKU_MATERIAL { get { return GetBitmap("SKU_MATERIAL"); } }
        internal static global::System.Drawing.Bitmap UTIL_COUNTER { get { return GetBitmap("UTIL_COUNTER"); } }
        internal static global::System.Drawing.Bitmap UTIL_PLA { get { return GetBitmap("UTIL_PLA"); } }
        internal static global::System.Drawing.Bitmap UTIL_SELECTOR_TYPE { get { return GetBitmap("UTIL_SELECTOR_TYPE"); } }
        internal static global::System.Drawing.Bitmap UTIL_SKU_EXTRACTOR { get { return GetBitmap("UTIL_SKU_EXTRACTOR"); } }
        internal static global::System.Drawing.Bitmap UTIL_SKU_GENERATOR { get { return GetBitmap("UTIL_SKU_GENERATOR"); } }
        internal static global::System.Drawing.Bitmap UTILS_SETTINGS { get { return GetBitmap("UTILS_SETTINGS"); } }
        internal static global::System.Drawing.Bitmap PRINTING_EXTERNAL_FRAMES { get { return GetBitmap("PRINTING_EXTERNAL_FRAMES"); } }
        internal static global::System.Drawing.Bitmap PRINTING_SPRUE_MULTIPLE { get { return GetBitmap("PRINTING_SPRUE_MULTIPLE"); } }
        internal static global::System.Drawing.Bitmap MANUFACTURING_COPIES { get { return GetBitmap("MANUFACTURING_COPIES"); } }
        internal static global::System.Drawing.Bitmap MANUFACTURING_DISTRIBUTE { get { return GetBitmap("MANUFACTURING_DISTRIBUTE"); } }
        internal static global::System.Drawing.Bitmap MANUFACTURING_AUTOMATIC_REPAIR { get { return GetBitmap("MANUFACTURING_AUTOMATIC_REPAIR"); } }
        internal static global::System.Drawing.Bitmap MANUFACTURING_RESIZER { get { return GetBitmap("MANUFACTURING_RESIZER"); } }
    }
}
