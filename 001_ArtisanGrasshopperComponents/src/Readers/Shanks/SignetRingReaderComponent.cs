/*
 * Declares a signet ring reader on the shared dictionary reader base. Fifteen specs set which
 * values are read and their defaults, and most defaults come from a default SignetParameters
 * instance. The prefix and alternative-key overrides tell the base which record keys to look up
 * for each spec.
 */
using ArtisanGrasshopper.Components.Shanks;
using ShapesKernel.Models;
using static ArtisanGrasshopper.Components.Shanks.ParamSpec;

namespace ArtisanGrasshopper.Components.Readers.Shanks {
    /// <summary>
    /// Reader for the signet shank: the keyed specs below drive the inputs, outputs and the
    /// "signet_" key prefix through the shared dictionary reader base; an Advanced Signet's
    /// "advanced_signet_" keys are its alternative keys.
    /// </summary>
    public class SignetRingReaderComponent : ParamsDictionaryReaderComponent {
        public SignetRingReaderComponent()
            : base("Signet Ring Reader", "SignetReader", "Reads the signet ring values (Signet and Advanced Signet) from a dictionary or JSON.", "Readers", "Shanks") { }

        internal override ParamSpec[] Specs => SpecList;
        protected override string SchemePrefix => "signet_";
        /// <summary>
        /// Returns exactly one alternative per key: "advanced_signet_" followed by ToSnake of the
        /// camelCase spec key.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<string> AlternativeKeys(string key) => new[] { "advanced_signet_" + ToSnake(key) };

        public override Grasshopper.Kernel.GH_Exposure Exposure => Grasshopper.Kernel.GH_Exposure.secondary;

        protected override System.Drawing.Bitmap Icon => Properties.Resources.SHANK_SIGNET_ADVANCED;
        /// <summary>
        /// Saved definitions match on this GUID, so it must not change; it differs from the scoop
        /// reader's only in the last digit.
        /// </summary>
        public override System.Guid ComponentGuid => new System.Guid("D7B3E9A1-4C2F-4E86-B5A0-1F8D6C3B9E46");

        /// <summary>
        /// Like the scoop reader, this must stay above SpecList, because the static initializers
        /// run in text order and SpecList reads D while it is built.
        /// </summary>
        private static readonly SignetParameters D = new SignetParameters();
        private static readonly ParamSpec[] SpecList = {
            Number("diameter", "Ring Diameter", "Diameter", "Finger size diameter", 16.92),
            Text("shapeMode", "Shape Mode", "Shape", "Custom or Circle", D.ShapeMode.ToString()),
            Number("width", "Width", "W", "Top plate width", D.Width),
            Number("height", "Height", "H", "Top plate height", D.Height),
            Number("heightPosition", "Height Position", "HPos", "Height of the top plate over the finger", D.HeightPosition),
            Number("rotation", "Rotation", "Rot", "Top plate rotation", D.Rotation),
            Number("tangent", "Tangent", "Tangent", "Tangency of the plate to the shank", D.Tangent),
            Number("widthMiddleProfile", "Width Middle Profile", "WMid", "Shank width at the middle", D.WidthMiddleProfile),
            Number("heightMiddleProfile", "Height Middle Profile", "HMid", "Shank height at the middle", D.HeightMiddleProfile),
            Number("widthBottomProfile", "Width Bottom Profile", "WBot", "Shank width at the bottom", D.WidthBottomProfile),
            Number("heightBottomProfile", "Height Bottom Profile", "HBot", "Shank height at the bottom", D.HeightBottomProfile),
            Number("bottomCutAngle", "Bottom Cut Angle", "CutAngle", "Bottom cut angle (Advanced Signet)", 45),
            Boolean("recess", "Recess", "Recess", "Recess the top plate", D.Recess),
            Number("thickness", "Thickness", "T", "Recess wall thickness", D.Thickness),
            Number("innerHeight", "Inner Height", "InnerH", "Recess depth", D.InnerHeight)
        };
    }
}
