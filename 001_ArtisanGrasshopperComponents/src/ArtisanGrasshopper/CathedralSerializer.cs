/*
 * Flattens a Cathedral model into one dictionary whose keys are dotted paths such as
 * Shank.TopWidth, grouped into root, finger size, shank and gem sections. Values are boxed as
 * object unchanged, except the shank profile, which is turned into its string form. Several keys
 * do not echo the property they read. Readers of the dictionary therefore depend on the key text,
 * not on the model's property names.
 */
using Grasshopper.Kernel;
using Newtonsoft.Json;
using ShapesKernel.Models;
using System;
using System.Collections.Generic;

namespace ArtisanGrasshopper
{
    public static class CathedralSerializer
    {
        /// <summary>
        /// Only FingerSize and Shank.Profile are null-guarded. A Cathedral whose Shank or Gems is
        /// null throws NullReferenceException here, while a null FingerSize yields null for both
        /// size entries.
        /// </summary>
        public static System.Collections.Generic.Dictionary<string, object> ToDictionary(Cathedral cathedral)
        {
            // Index-style initializers assign rather than call Add, so a repeated key would
            // silently keep the last value instead of throwing. Key mapping:
            // Shank.ArmInternalThickness, ArmInternalWidth, ArmInternalDiameter, ArmFillet and
            // ArmEnable read the Bridge properties, Shank.Tangent reads ArmTangent, and
            // Gems.Boolean1 reads BooleanCutters.
            var dict = new System.Collections.Generic.Dictionary<string, object>
            {
                // Root
                ["Version"] = cathedral.Version,

                // FingerSize
                ["FingerSize.Size"] = cathedral.FingerSize?.Size,
                ["FingerSize.Diameter"] = cathedral.FingerSize?.Diameter,

                // Shank
                ["Shank.TopWidth"] = cathedral.Shank.TopWidth,
                ["Shank.TopHeight"] = cathedral.Shank.TopHeight,
                ["Shank.BottomWidth"] = cathedral.Shank.BottomWidth,
                ["Shank.BottomHeight"] = cathedral.Shank.BottomHeight,
                ["Shank.ArmAngle"] = cathedral.Shank.ArmAngle,
                ["Shank.ArmHeight"] = cathedral.Shank.ArmHeight,
                ["Shank.ArmWidth"] = cathedral.Shank.ArmWidth,
                ["Shank.ArmInternalThickness"] = cathedral.Shank.BridgeThickness,
                ["Shank.ArmInternalWidth"] = cathedral.Shank.BridgeWidth,
                ["Shank.ArmInternalDiameter"] = cathedral.Shank.BridgeDiameter,
                ["Shank.ArmFillet"] = cathedral.Shank.BridgeFillet,
                ["Shank.ArmEnable"] = cathedral.Shank.BridgeEnable,
                ["Shank.Tangent"] = cathedral.Shank.ArmTangent,
                ["Shank.CapDistance"] = cathedral.Shank.CapDistance,
                ["Shank.Profile"] = cathedral.Shank.Profile?.ToString(),

                // Gems
                ["Gems.Enable"] = cathedral.Gems.Enable,
                ["Gems.GemSize"] = cathedral.Gems.GemSize,
                ["Gems.Angle"] = cathedral.Gems.Angle,
                ["Gems.Mode"] = cathedral.Gems.Mode,
                ["Gems.Count"] = cathedral.Gems.Count,
                ["Gems.MinDistance"] = cathedral.Gems.MinDistance,
                ["Gems.Vertical"] = cathedral.Gems.Vertical,
                ["Gems.BrightCut"] = cathedral.Gems.BrightCut,
                ["Gems.InnerHeight"] = cathedral.Gems.InnerHeight,
                ["Gems.InnerWidth"] = cathedral.Gems.InnerWidth,
                ["Gems.InnerMargin"] = cathedral.Gems.InnerMargin,
                ["Gems.Margin"] = cathedral.Gems.Margin,
                ["Gems.TypeProng"] = cathedral.Gems.TypeProng,
                ["Gems.ProngHeight"] = cathedral.Gems.ProngHeight,
                ["Gems.GemInside"] = cathedral.Gems.GemInside,
                ["Gems.ExtensionForManufacturing"] = cathedral.Gems.ExtensionForManufacturing,
                ["Gems.DrillType"] = cathedral.Gems.DrillType,
                ["Gems.DrillWidth"] = cathedral.Gems.DrillWidth,
                ["Gems.DrillHeight"] = cathedral.Gems.DrillHeight,
                ["Gems.AutomaticProngDiameter"] = cathedral.Gems.AutomaticProngDiameter,
                ["Gems.ProngDiameter"] = cathedral.Gems.ProngDiameter,
                ["Gems.GemShape"] = cathedral.Gems.GemShape,
                ["Gems.WidthGem"] = cathedral.Gems.WidthGem,
                ["Gems.HeightGem"] = cathedral.Gems.HeightGem,
                ["Gems.RailWidth"] = cathedral.Gems.RailWidth,
                ["Gems.RailHeight"] = cathedral.Gems.RailHeight,
                ["Gems.EnableDoubleProngSetting"] = cathedral.Gems.EnableDoubleProngSetting,
                ["Gems.EnableScallopRemoveChannel"] = cathedral.Gems.EnableScallopRemoveChannel,
                ["Gems.WidthProng"] = cathedral.Gems.WidthProng,
                ["Gems.HeightProng"] = cathedral.Gems.HeightProng,
                ["Gems.Boolean1"] = cathedral.Gems.BooleanCutters,
            };
            // A new dictionary is built on every call, so replacing or removing its entries does
            // not touch the Cathedral.
            return dict;
        }
    }
}
