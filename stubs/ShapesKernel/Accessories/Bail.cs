// Stands in for the maker's jewelry geometry kernel (no registry serves it): the bail (two loops of
// wire, bottom and top, and an optional o-ring through the top one), its object and its record.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using ShapesKernel.Models;
using ShapesKernel.Serializers.Backend;

namespace ShapesKernel.Models
{
    public partial class Bail
    {
        public Bail() { }

        /// <summary>A bail whose two loops take the profile.</summary>
        public Bail(Asset profile)
        {
            if (profile == null) return;
            TopProfile.Profile = profile;
            BottomProfile.Profile = profile;
        }

        public bool TorusEnable { get; set; }
        public double TorusThickness { get; set; } = 0.3;
        public double TorusDiameter { get; set; } = 1.5;
        public double TorusOverlappingDistance { get; set; } = 0.1;
        public double TorusRotation { get; set; }
        public double StartingOnTop { get; set; }
        public double StartingOnBottom { get; set; }
        public double CurveTension { get; set; } = 0.5;
    }
}

namespace ShapesKernel.Objects
{
    public partial class BailObject
    {
        private readonly Bail _bail;
        private readonly Plane _plane;
        public BailObject(Bail bail, Plane plane) { _bail = bail; _plane = plane; }

        /// <summary>Two loops lying in the plane: the bottom one around the origin (inner diameter DiameterBottom), the top one
        /// up the plane's Y with Distance between their inner sides (inner diameter DiameterTop); each loop is its profile
        /// (Width along the loop's axis, Height outwards) swept around it. With TorusEnable, an o-ring of inner diameter
        /// TorusDiameter and wire TorusThickness stands across the top loop, through it by TorusOverlappingDistance,
        /// turned by TorusRotation degrees about the plane's Y.</summary>
        public bool Compute(ref Brep bail, ref Brep oRing)
        {
            var b = _bail;
            double rb = b.DiameterBottom / 2, rt = b.DiameterTop / 2;
            var bottom = LoopSection(b.BottomProfile);
            var top = LoopSection(b.TopProfile);
            if (rb <= 0 || rt <= 0 || b.Distance < 0 || bottom == null || top == null) return false;
            double topY = rb + b.Distance + rt;
            var mesh = MeshShapes.Ring(bottom, _plane, rb);
            mesh.Append(MeshShapes.Ring(top, new Plane(_plane.PointAt(0, topY, 0), _plane.XAxis, _plane.YAxis), rt));
            bail = new Brep { Mesh = mesh };
            if (b.TorusEnable && b.TorusThickness > 0 && b.TorusDiameter > 0)
            {
                double t = b.TorusThickness, a = Rhino.RhinoMath.ToRadians(b.TorusRotation);
                var wire = MeshShapes.Outline(OutlineKind.Ellipse, t, t, 16).Select(p => new Point3d(p.X + t / 2, p.Y, 0)).ToList();
                var axis = _plane.XAxis * Math.Cos(a) + _plane.ZAxis * Math.Sin(a);
                var centre = _plane.PointAt(0, topY + rt + b.TorusDiameter / 2 - b.TorusOverlappingDistance, 0);
                oRing = new Brep { Mesh = MeshShapes.Ring(wire, new Plane(centre, _plane.YAxis, Vector3d.CrossProduct(axis, _plane.YAxis)), b.TorusDiameter / 2) };
            }
            return true;
        }

        /// <summary>The loop's profile as MeshShapes.Ring takes it: X outwards from the inner circle (0 to Height), Y along the axis
        /// (Width). A profile without points is round.</summary>
        private static List<Point3d> LoopSection(BailProfile profile)
        {
            if (profile == null || profile.Width <= 0 || profile.Height <= 0) return null;
            var section = AccessoryShapes.Section(profile.Profile, profile.Width, profile.Height, false)
                ?? MeshShapes.Outline(OutlineKind.Ellipse, profile.Width, profile.Height);
            var ring = section.Select(p => new Point3d(p.Y + profile.Height / 2, p.X, 0)).ToList();
            ring.Reverse();
            return ring;
        }
    }

    public static partial class BailBackendSerializer
    {
        public static Dictionary<string, object> ToDictionary(Bail bail) => ModelRecord.Flatten(bail, "bail_");
    }
}
