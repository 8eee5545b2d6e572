// Stands in for the maker's jewelry geometry kernel (no registry serves it): the charm (its catalog
// outline as a plate), its object and its record.
using System.Collections.Generic;
using Rhino.Geometry;
using ShapesKernel.Models;
using ShapesKernel.Serializers.Backend;

namespace ShapesKernel.Models
{
    public partial class Charm
    {
        public Charm() { }

        /// <summary>A charm of the outline.</summary>
        public Charm(Asset charmCurve)
        {
            if (charmCurve != null) CharmCurve = charmCurve;
        }
    }
}

namespace ShapesKernel.Objects
{
    public partial class CharmObject
    {
        private readonly Charm _charm;
        private readonly Plane _plane;
        public CharmObject(Charm charm, Plane plane) { _charm = charm; _plane = plane; }

        /// <summary>The outline (a catalog half or quarter, mirrored) Width along X by Height along Y, as a plate on the plane:
        /// a MIRROR finish is Thickness through, centred on the plane; any other finish TopThickness above and BottomThickness below.</summary>
        public bool Compute(ref Brep brep, ref string error)
        {
            var c = _charm;
            if (c.Width <= 0 || c.Height <= 0) { error = "width and height must be positive"; return false; }
            var outline = AccessoryShapes.Section(c.CharmCurve, c.Width, c.Height, true);
            if (outline == null) { error = "the charm curve has no outline"; return false; }
            bool mirror = c.FinishingType == "MIRROR";
            double below = mirror ? c.Thickness / 2 : c.BottomThickness, above = mirror ? c.Thickness / 2 : c.TopThickness;
            if (below + above <= 0 || below < 0 || above < 0) { error = "the thickness must be positive"; return false; }
            brep = new Brep { Mesh = MeshShapes.Place(AccessoryShapes.Prism(outline, -below, above), _plane) };
            return true;
        }
    }

    public static partial class CharmBackendSerializer
    {
        public static Dictionary<string, object> ToDictionary(Charm charm) => ModelRecord.Flatten(charm, "charm_");
    }
}
