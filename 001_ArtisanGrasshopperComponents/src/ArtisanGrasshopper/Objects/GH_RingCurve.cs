/*
 * Wraps a RingCurve as Grasshopper data, where a null value counts as invalid.
 */
using Grasshopper.Kernel.Types;
using ShapesKernel.Models;

namespace ArtisanGrasshopper.Objects
{
    public class GH_RingCurve : GH_Goo<RingCurve>
    {
        public GH_RingCurve() { }
        public GH_RingCurve(RingCurve value) : base(value) { }
        public override IGH_Goo Duplicate() => new GH_RingCurve(Value);
        public override bool IsValid => Value != null;
        public override string TypeName => "RingCurve";
        public override string TypeDescription => "Represents a RingCurve";

        public override string ToString()
        {
            if (Value == null)
                return "Null RingCurve";
            // A missing FingerSize prints as 0.00, so a curve with no size still gets a label. A
            // diameter of 16.5 prints as 16.50.
            return $"RingCurve (FingerSize {Value.FingerSize?.Diameter ?? 0:0.00})";
        }
    }
}
