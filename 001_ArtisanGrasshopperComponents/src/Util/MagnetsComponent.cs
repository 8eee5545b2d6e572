/*
 * Measures one or more geometries together as a single piece in the frame of a given plane. It
 * outputs six planes at the centres of that box's faces, plus the box's three sizes. Each item is
 * moved by toPlane so that the input plane lands on World XY. There an ordinary axis-aligned box
 * is the box oriented along the plane. The per-item boxes are unioned, and toWorld carries the
 * face centres back to world coordinates.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace ArtisanGrasshopper.Components.Util
{
    /// <summary>
    /// The attachment points of a piece, in the orientation of a plane: the centre of each face of its
    /// bounding box.
    /// </summary>
    /// <remarks>
    /// The bounding box is read along the plane's axes through a transform, not with
    /// `Box.FromPlane`-style math of ours: `GetBoundingBox(true)` is the kernel's own tight box in any
    /// plane, for every geometry type Rhino has.
    /// </remarks>
    public class MagnetsComponent : GH_Component
    {
        /// <summary>
        /// These input indices must follow the order of the Add calls in RegisterInputParams,
        /// because Grasshopper numbers pins in registration order.
        /// </summary>
        private const int InGeometry = 0;
        private const int InPlane = 1;

        /// <summary>
        /// These nine output indices match the Add calls in RegisterOutputParams in order.
        /// Reordering either side sends values to the wrong pin.
        /// </summary>
        private const int OutTop = 0;
        private const int OutBottom = 1;
        private const int OutNorth = 2;
        private const int OutSouth = 3;
        private const int OutWest = 4;
        private const int OutEast = 5;
        private const int OutWidth = 6;
        private const int OutDepth = 7;
        private const int OutHeight = 8;

        public MagnetsComponent()
            : base("Magnets", "Magnets",
                  "The attachment points of a piece: the centre of each face of its bounding box, measured in the orientation of a plane. Wire the Breps (and SubDs) of a gemset or a shank, and the Gem as the plane.",
                  "Artisan", "Utils")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGeometryParameter("Geometry", "Geometry", "The geometry to measure: Breps, SubDs, meshes... Several wires are measured together as one piece.", GH_ParamAccess.list);
            pManager.AddPlaneParameter("Plane", "Plane", "Orientation the box is measured in: wire the Gem (its plane is used) or any plane. Empty = World XY.", GH_ParamAccess.item, Plane.WorldXY);

            pManager[InPlane].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddPlaneParameter("Top", "Top", "Centre of the top face (+Z of the plane)", GH_ParamAccess.item);
            pManager.AddPlaneParameter("Bottom", "Bottom", "Centre of the bottom face (-Z of the plane)", GH_ParamAccess.item);
            pManager.AddPlaneParameter("North", "North", "Centre of the +Y face", GH_ParamAccess.item);
            pManager.AddPlaneParameter("South", "South", "Centre of the -Y face", GH_ParamAccess.item);
            pManager.AddPlaneParameter("West", "West", "Centre of the -X face", GH_ParamAccess.item);
            pManager.AddPlaneParameter("East", "East", "Centre of the +X face", GH_ParamAccess.item);
            pManager.AddNumberParameter("Width", "Width", "Size along X of the plane (from West to East)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Depth", "Depth", "Size along Y of the plane (from South to North)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Height", "Height", "Size along Z of the plane (from Bottom to Top)", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;

            var geometry = new List<IGH_GeometricGoo>();
            if (!DA.GetDataList(InGeometry, geometry)) return;

            var plane = Plane.WorldXY;
            // The return value is ignored. With the pin unwired or empty, plane keeps World XY,
            // and an invalid plane also falls back to World XY on the next line.
            DA.GetData(InPlane, ref plane);
            if (!plane.IsValid) plane = Plane.WorldXY;

            // The two transforms are inverses of each other. toPlane maps the input frame onto
            // World XY for measuring, and toWorld maps the measured points back.
            var toPlane = Transform.PlaneToPlane(plane, Plane.WorldXY);
            var toWorld = Transform.PlaneToPlane(Plane.WorldXY, plane);

            var box = BoundingBox.Empty;
            foreach (var item in geometry)
            {
                // Null or invalid items are skipped without a message. The warning below fires
                // only when no item at all could be measured.
                if (item == null || !item.IsValid) continue;

                var bounds = BoundingBox.Empty;
                var geometryBase = GH_Convert.ToGeometryBase(item);

                if (geometryBase != null)
                {
                    // A duplicate is transformed, so the geometry on the input wire is not moved.
                    var duplicate = geometryBase.Duplicate();
                    if (duplicate != null && duplicate.Transform(toPlane))
                        bounds = duplicate.GetBoundingBox(true);
                }

                // No ToGeometryBase representation: measure it through its own duplicate/transform
                // pair instead, which every geometric Goo has.
                if (!bounds.IsValid)
                {
                    // This branch is also reached when the GeometryBase path left bounds invalid,
                    // for example when its Transform call returned false.
                    var moved = item.DuplicateGeometry()?.Transform(toPlane);
                    if (moved != null) bounds = moved.Boundingbox;
                }

                // box starts Empty and Union grows it. An Empty box is not valid, which is how a
                // piece with nothing measurable is detected below.
                if (bounds.IsValid) box.Union(bounds);
            }

            if (!box.IsValid)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No valid geometry to measure.");
                return;
            }

            // Example with World XY and a combined box from (0,0,0) to (10,4,2): the centre is
            // (5,2,1), Top is at (5,2,2), East at (10,2,1), West at (0,2,1), and Width, Depth and
            // Height are 10, 4 and 2.
            var center = box.Center;

            DA.SetData(OutTop, Attachment(new Point3d(center.X, center.Y, box.Max.Z), plane, toWorld));
            DA.SetData(OutBottom, Attachment(new Point3d(center.X, center.Y, box.Min.Z), plane, toWorld));
            DA.SetData(OutNorth, Attachment(new Point3d(center.X, box.Max.Y, center.Z), plane, toWorld));
            DA.SetData(OutSouth, Attachment(new Point3d(center.X, box.Min.Y, center.Z), plane, toWorld));
            DA.SetData(OutWest, Attachment(new Point3d(box.Min.X, center.Y, center.Z), plane, toWorld));
            DA.SetData(OutEast, Attachment(new Point3d(box.Max.X, center.Y, center.Z), plane, toWorld));

            // The sizes are taken in the plane frame, so they stay the same when the piece and the
            // plane are rotated together.
            DA.SetData(OutWidth, box.Max.X - box.Min.X);
            DA.SetData(OutDepth, box.Max.Y - box.Min.Y);
            DA.SetData(OutHeight, box.Max.Z - box.Min.Z);
        }

        /// <summary>
        /// The local point taken back to the world, oriented like the input plane.
        /// </summary>
        private static Plane Attachment(Point3d local, Plane plane, Transform toPlane)
        {
            // The caller passes toWorld despite the parameter's name, so this step takes a
            // plane-frame point to world coordinates.
            local.Transform(toPlane);
            // Only the origin is replaced. Every output shares the input plane's axes, so Bottom's
            // Z axis still points along the plane's +Z, not out of its face.
            return new Plane(plane) { Origin = local };
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override Bitmap Icon => null;

        public override Guid ComponentGuid => new Guid("C4F2F09A-0AC0-4D71-824B-1773BE311299");
    }
}
