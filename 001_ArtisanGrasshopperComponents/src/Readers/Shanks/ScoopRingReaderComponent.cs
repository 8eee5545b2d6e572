/*
 * Declares a scoop ring reader by giving the shared dictionary reader base a list of eight value
 * specs and the "scoop_ring_" key prefix. The spec defaults come from a freshly constructed
 * ScoopRing.
 */
using ArtisanGrasshopper.Components.Shanks;
using ShapesKernel.Models;
using static ArtisanGrasshopper.Components.Shanks.ParamSpec;

namespace ArtisanGrasshopper.Components.Readers.Shanks {
    public class ScoopRingReaderComponent : ParamsDictionaryReaderComponent {
        public ScoopRingReaderComponent()
            : base("Scoop Ring Reader", "ScoopReader", "Reads the scoop ring values from a dictionary or JSON.", "Readers", "Shanks") { }

        internal override ParamSpec[] Specs => SpecList;
        protected override string SchemePrefix => "scoop_ring_";

        public override Grasshopper.Kernel.GH_Exposure Exposure => Grasshopper.Kernel.GH_Exposure.secondary;

        protected override System.Drawing.Bitmap Icon => Properties.Resources.SHANK_SCOOP;
        /// <summary>
        /// The GUID ties saved definitions to this reader; it must stay fixed and distinct from the
        /// signet reader's, which differs only in the last digit.
        /// </summary>
        public override System.Guid ComponentGuid => new System.Guid("D7B3E9A1-4C2F-4E86-B5A0-1F8D6C3B9E47");

        /// <summary>
        /// D must stay declared above SpecList. Static initializers run in text order and SpecList
        /// reads D's properties, so moving D below it would make those reads hit a null reference
        /// while the type initializes.
        /// </summary>
        private static readonly ScoopRing D = new ScoopRing();
        /// <summary>
        /// Each spec takes a camelCase key, a display name, a nickname, a description and a
        /// default, built with Number, Integer or Boolean by value type. The array is static, so
        /// every instance shares it through Specs.
        /// </summary>
        private static readonly ParamSpec[] SpecList = {
            Number("thickness", "Thickness", "T", "Wall thickness left after scooping", D.Thickness),
            Number("centralAngle", "Central Angle", "Angle", "Scooped angle (degrees)", D.CentralAngle),
            Number("transitionAngle", "Transition Angle", "Transition", "Transition angle (degrees)", D.TransitionAngle),
            Number("transitionInset", "Transition Inset", "Inset", "Inset of the transition", D.TransitionInset),
            Integer("smoothing", "Smoothing", "Smooth", "Smoothing of the scoop edge", D.Smoothing),
            Boolean("linerEnabled", "Liner", "Liner", "Add a liner", D.LinerEnabled),
            Number("linearThickness", "Liner Thickness", "LinerT", "Liner thickness", D.LinearThickness),
            Boolean("linerSwap", "Liner Swap", "Swap", "Swap the liner side", D.LinerSwap)
        };
    }
}
