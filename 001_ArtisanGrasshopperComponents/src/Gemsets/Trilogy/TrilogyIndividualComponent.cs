/*
 * A Grasshopper component that builds one setting under each gem of a three-stone set: a centre
 * setting and side settings, each Tulip, Martini or Advanced Basket. SolveInstance reads the three
 * gems and all inputs, then takes a TrilogyIndividual from the JSON input or builds a default one.
 * Wired inputs then override it, and ApplySlot writes each slot's parameter dictionaries onto
 * whichever setting that slot ends up with. The result goes to TrilogyIndividualObject.Compute,
 * and the component publishes the geometry plus a summary dictionary. TrilogyShared does the gem
 * and dictionary reading, key aliasing and basket rebuilding.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ArtisanGrasshopper.Components.Assets;
using ArtisanGrasshopper.Components.Shanks;
using ArtisanGrasshopper.Objects;
using GH_IO.Serialization;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json;
using Rhino.Geometry;
using ShapesKernel.Gems;
using ShapesKernel.Models;
using ShapesKernel.Objects;

namespace ArtisanGrasshopper.Components.Gemsets.Trilogy
{
    public class TrilogyIndividualComponent : GH_Component
    {
        /// <summary>
        /// Input indices must follow the registration order in RegisterInputParams. The optional
        /// loop there relies on InCenterA through InSidesC being the contiguous run 1 to 6.
        /// </summary>
        private const int InGems = 0;
        private const int InCenterA = 1;
        private const int InCenterB = 2;
        private const int InCenterC = 3;
        private const int InSidesA = 4;
        private const int InSidesB = 5;
        private const int InSidesC = 6;
        private const int InCenterSetting = 7;
        private const int InCenterRotationZ = 8;
        private const int InSidesSetting = 9;
        private const int InSidesRotationZ = 10;
        private const int InScaleSettingToGem = 11;
        private const int InRailProfile = 12;
        private const int InComputationMode = 13;
        private const int InJson = 14;

        /// <summary>
        /// Output indices follow the order of AddXxxParameter calls in RegisterOutputParams.
        /// </summary>
        private const int OutBreps = 0;
        private const int OutSubDs = 1;
        private const int OutGems = 2;
        private const int OutCutters = 3;
        private const int OutJson = 4;

        public TrilogyIndividualComponent()
            : base("Trilogy Individual",
                "Trilogy Individual",
                "An individual setting under each stone of a three stones set: "
                + "Tulip, Martini or Advanced Basket for the centre and for the sides. Wire the params of "
                + "the chosen setting (Tulip: Prong + Ornament; Martini: Prong + Upper Rail + Side Bezel; "
                + "Advanced Basket: Prongs + Rails lists).",
                "Diamonds", "Gemsets - Trilogy")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddParameter(new Param_GemObject(), "Gems", "Gems",
                "The three gems of the set: center, side A, side B",
                GH_ParamAccess.list);
            pManager.AddGenericParameter("Center A", "Center A",
                "Centre: Tulip Prong / Martini Prong parameters, or the Advanced Basket "
                + "Prong Parameters list. Only the values they carry change.",
                GH_ParamAccess.list);
            pManager.AddGenericParameter("Center B", "Center B",
                "Centre: Tulip Ornament / Martini Upper Rail parameters, or the Advanced "
                + "Basket Rail Parameters list. Only the values they carry change.",
                GH_ParamAccess.list);
            pManager.AddGenericParameter("Center C", "Center C",
                "Centre: Martini Side Bezel parameters. Only the values they carry change.",
                GH_ParamAccess.item);
            pManager.AddGenericParameter("Sides A", "Sides A",
                "Sides: Tulip Prong / Martini Prong parameters, or the Advanced Basket "
                + "Prong Parameters list. Only the values they carry change.",
                GH_ParamAccess.list);
            pManager.AddGenericParameter("Sides B", "Sides B",
                "Sides: Tulip Ornament / Martini Upper Rail parameters, or the Advanced "
                + "Basket Rail Parameters list. Only the values they carry change.",
                GH_ParamAccess.list);
            pManager.AddGenericParameter("Sides C", "Sides C",
                "Sides: Martini Side Bezel parameters. Only the values they carry change.",
                GH_ParamAccess.item);

            // These persistent defaults only matter for display. SolveInstance copies a setting,
            // rotation or scale value onto the object only when that input has a source, so with
            // nothing wired the JSON or constructor value stays.
            pManager.AddTextParameter("Center Setting", "C Setting",
                "Tulip, Martini or AdvancedBasket",
                GH_ParamAccess.item, TrilogyIndividualSetting.Tulip.ToString());
            pManager.AddNumberParameter("Center Rotation Z", "C RotZ",
                "Rotation of the centre setting about its axis (degrees)",
                GH_ParamAccess.item, 45.0);
            pManager.AddTextParameter("Sides Setting", "S Setting",
                "Tulip, Martini or AdvancedBasket",
                GH_ParamAccess.item, TrilogyIndividualSetting.AdvancedBasket.ToString());
            pManager.AddNumberParameter("Sides Rotation Z", "S RotZ",
                "Rotation of the side settings about their axis (degrees)",
                GH_ParamAccess.item, 0.0);
            pManager.AddBooleanParameter("Scale Setting To Gem", "Scale",
                "Scale each setting to its gem",
                GH_ParamAccess.item, false);
            pManager.AddGenericParameter("Rail Profile", "Rail Profile",
                "Closed profile Asset for advanced basket rails and the martini. "
                + "Default: 'Square rounded corners'",
                GH_ParamAccess.item);
            pManager.AddTextParameter("Computation Mode", "Mode",
                "RENDER or MANUFACTURING", GH_ParamAccess.item, "RENDER");
            pManager.AddTextParameter("JSON", "JSON",
                "JSON representation of a TrilogyIndividual", GH_ParamAccess.item);

            // Only the six dictionary inputs, the rail profile and the JSON are optional. The
            // text, number and boolean inputs carry defaults, so they still deliver data when
            // unwired.
            for (int i = InCenterA; i <= InSidesC; i++) pManager[i].Optional = true;
            pManager[InRailProfile].Optional = true;
            pManager[InJson].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Breps", "Breps", "Setting breps", GH_ParamAccess.list);
            pManager.AddSubDParameter("SubDs", "SubDs", "Setting SubDs (tulips)", GH_ParamAccess.list);
            pManager.AddGenericParameter("Gems", "Gems", "The gems as placed by the settings", GH_ParamAccess.list);
            pManager.AddBrepParameter("Cutters", "Cutters", "Cutter breps", GH_ParamAccess.list);
            pManager.AddGenericParameter("JSON", "JSON",
                "The trilogy individual values as built (reader-compatible keys). "
                + "A Panel shows it as JSON.", GH_ParamAccess.item);
        }

        public override bool Read(GH_IReader reader)
            => Readers.Primary.ReaderIO.Read(this, reader, base.Read);

        #region SolveInstance

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Without a licence, the component returns before reading anything, leaving every
            // output empty.
            if (!ArtisanLicense.Require(this)) return;

            // ReadGems needs exactly three non-null gems in the order centre, side A, side B.
            // Otherwise it posts an error and the solve stops here.
            if (!TrilogyShared.ReadGems(this, DA, InGems, out GemObject center, out GemObject sideA, out GemObject sideB)) return;

            string centerSetting = null, sidesSetting = null, jsonInput = null;
            // These start at the same values as the input defaults. They are only used further
            // down when the matching input is wired.
            double centerRotationZ = 45.0;
            double sidesRotationZ = 0.0;
            bool scaleSettingToGem = false;

            DA.GetData(InCenterSetting, ref centerSetting);
            DA.GetData(InCenterRotationZ, ref centerRotationZ);
            // The A and B slots are lists because Advanced Basket takes several prong and rail
            // dictionaries. Tulip and Martini use only the first item of each list.
            var c1 = TrilogyShared.ReadDictList(DA, InCenterA);
            var c2 = TrilogyShared.ReadDictList(DA, InCenterB);
            var c3 = TrilogyShared.ReadDict(DA, InCenterC);

            DA.GetData(InSidesSetting, ref sidesSetting);
            DA.GetData(InSidesRotationZ, ref sidesRotationZ);
            var s1 = TrilogyShared.ReadDictList(DA, InSidesA);
            var s2 = TrilogyShared.ReadDictList(DA, InSidesB);
            var s3 = TrilogyShared.ReadDict(DA, InSidesC);

            DA.GetData(InScaleSettingToGem, ref scaleSettingToGem);

            var profileWrapper = (GH_ObjectWrapper)null;
            // A wired value that is not an Asset yields null. The next line then substitutes the
            // "Square rounded corners" asset or the default closed profile.
            var railProfile = DA.GetData(InRailProfile, ref profileWrapper)
                ? (profileWrapper?.Value as Asset) : null;
            railProfile = railProfile ?? TrilogyShared.DefaultRailProfile();

            DA.GetData(InJson, ref jsonInput);
            var mode = TrilogyShared.ReadMode(DA, InComputationMode);

            #region Create individual

            TrilogyIndividual obj = null;

            // Blank or whitespace-only JSON skips parsing. Malformed JSON posts an error and ends
            // the solve before any geometry is built.
            if (!string.IsNullOrWhiteSpace(jsonInput))
            {
                try
                {
                    obj = JsonConvert.DeserializeObject<TrilogyIndividual>(jsonInput);
                }
                catch (Exception e)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Failed to parse JSON: {e.Message}");
                    return;
                }
            }

            // Covers both no JSON and JSON that deserializes to null, such as the literal null.
            // The fresh object gets the plain default closed profile, not the one chosen by
            // DefaultRailProfile.
            obj = obj ?? new TrilogyIndividual(AssetsLocalService.GetDefaultAssetFor(TypeOfAssetBackend.CLOSED_PROFILE));

            // ---- Optional inputs override the JSON only when actually wired ----
            if (Params.Input[InCenterSetting].SourceCount > 0 && ParseSetting(centerSetting, out var centerSett)) obj.Center.Setting = centerSett;
            // Text that fails ParseSetting leaves the current setting unchanged without a message.
            // For example, "advanced basket" loses its space and matches AdvancedBasket ignoring
            // case, while "Bezel" is ignored.
            if (Params.Input[InCenterRotationZ].SourceCount > 0) obj.Center.RotationZ = centerRotationZ;
            if (Params.Input[InSidesSetting].SourceCount > 0 && ParseSetting(sidesSetting, out var sidesSett)) obj.Sides.Setting = sidesSett;
            if (Params.Input[InSidesRotationZ].SourceCount > 0) obj.Sides.RotationZ = sidesRotationZ;
            if (Params.Input[InScaleSettingToGem].SourceCount > 0) obj.ScaleSettingToGem = scaleSettingToGem;

            // Setting param inputs — only the values these inputs carry change
            ApplySlot(obj.Center, c1, c2, c3, railProfile);
            // This must run after the setting overrides above, because ApplySlot picks the target
            // from slot.Setting. Dictionaries meant for a different setting type are simply not
            // applied.
            ApplySlot(obj.Sides, s1, s2, s3, railProfile);

            Brep[] b = null;
            SubD[] s = null;
            GemObject[] gm = null;
            Brep[] cutters = null;
            string msg = null;
            try
            {
                // Each setting is placed on its own gem's Plane.
                var comp = new TrilogyIndividualObject(obj, center, center.Plane, sideA, sideA.Plane, sideB, sideB.Plane);
                // A false result with an empty message is silent. The outputs below are still set
                // from whatever arrays Compute filled.
                if (!comp.Compute(mode, ref b, ref s, ref gm, ref cutters, ref msg) && !string.IsNullOrEmpty(msg))
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, msg);
            }
            catch (Exception e)
            {
                // Any exception from construction or Compute becomes an error message and returns
                // before the outputs are set.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Trilogy individual generation failed: {e.Message}");
                return;
            }

            #endregion

            DA.SetDataList(OutBreps, b);
            DA.SetDataList(OutSubDs, s);
            DA.SetDataList(OutGems, TrilogyShared.WrapGems(gm));
            DA.SetDataList(OutCutters, cutters);

            // The summary reports only the slot settings, rotations and the scale flag, taken from
            // the object after all overrides. The per-setting parameter values are not included.
            var dict = new Dictionary<string, object>
            {
                ["trilogy_individual_center_setting"] = obj.Center.Setting.ToString(),
                ["trilogy_individual_center_rotation_z"] = obj.Center.RotationZ,
                ["trilogy_individual_sides_setting"] = obj.Sides.Setting.ToString(),
                ["trilogy_individual_sides_rotation_z"] = obj.Sides.RotationZ,
                ["trilogy_individual_scale_setting_to_gem"] = obj.ScaleSettingToGem
            };
            DA.SetData(OutJson, new GH_ParamsDictionary(dict));
        }

        /// <summary>
        /// Applies a slot's param inputs onto the slot, according to its setting. Only the
        /// dictionaries wired are applied; everything else keeps its value.
        /// </summary>
        private void ApplySlot(TrilogyIndividualSlot slot, List<Dictionary<string, object>> list1,
            List<Dictionary<string, object>> list2, Dictionary<string, object> dict3, Asset railProfile)
        {
            // There is no default branch, so a setting value outside the three cases applies
            // nothing.
            switch (slot.Setting)
            {
                case TrilogyIndividualSetting.Tulip:
                    // Extra list items beyond the first are ignored. A null from First makes Apply
                    // a no-op, so an unwired input keeps the slot's current values.
                    TrilogyShared.Apply(slot.Tulip.Prong, First(list1), this);
                    TrilogyShared.Apply(slot.Tulip.Ornament, First(list2), this);
                    break;
                case TrilogyIndividualSetting.Martini:
                    TrilogyShared.Apply(slot.Martini.Prong, First(list1), this);
                    var railDict = First(list2);
                    if (railDict != null)
                    {
                        // externalY and offsetY are dedicated properties of the martini upper rail,
                        // so they are taken out before the rest of the rail dictionary is applied.
                        var shankRail = new Dictionary<string, object>(railDict, System.StringComparer.Ordinal);
                        // The copy uses an ordinal comparer. A key spelled differently, such as
                        // "ExternalY", is therefore not removed here and goes on to the rail
                        // dictionary. The value is read from the original dictionary and must
                        // convert to a double.
                        if (shankRail.Remove("externalY"))
                            slot.Martini.UpperRailExternalY = Convert.ToDouble(railDict["externalY"]);
                        if (shankRail.Remove("offsetY"))
                            slot.Martini.UpperRailOffsetY = Convert.ToDouble(railDict["offsetY"]);
                        TrilogyShared.Apply(slot.Martini.UpperRail, shankRail, this);
                    }
                    // The side bezel comes from the single C input. A null there leaves the bezel
                    // unchanged.
                    TrilogyShared.Apply(slot.Martini.SideBezel, dict3, this);
                    break;
                case TrilogyIndividualSetting.AdvancedBasket:
                    // The whole lists go to the basket. Non-empty lists replace all prongs or all
                    // rails, sorted by Position. With no rail input, existing rails that lack a
                    // profile receive railProfile.
                    TrilogyShared.ApplyBasket(slot.AdvancedBasket, list1, list2, railProfile);
                    break;
            }
        }

        /// <summary>
        /// Returns null for a null or empty list, which downstream Apply calls treat as nothing to
        /// change.
        /// </summary>
        private static Dictionary<string, object> First(List<Dictionary<string, object>> list)
            => list != null && list.Count > 0 ? list[0] : null;

        private static bool ParseSetting(string text, out TrilogyIndividualSetting setting)
        {
            // Spaces and underscores are stripped, so "Advanced_Basket" becomes "AdvancedBasket".
            // Null becomes an empty string, which fails to parse. Enum.TryParse also accepts
            // numeric text, which can give a value that matches no switch case.
            string text1 = (text ?? string.Empty).Replace(" ", "").Replace("_", "");
            return Enum.TryParse(text1, ignoreCase: true, out setting);
        }

        #endregion

        #region Misc

        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override Bitmap Icon => Properties.Resources.GEMSET_TRILOGY_INDIVIDUAL;
        /// <summary>
        /// The Guid identifies this component in saved definitions, so changing it breaks existing
        /// files that use it.
        /// </summary>
        public override Guid ComponentGuid => new Guid("9E2B7D41-5C8A-4F36-A1D7-3B6E8C0F2A54");

        #endregion
    }
}
