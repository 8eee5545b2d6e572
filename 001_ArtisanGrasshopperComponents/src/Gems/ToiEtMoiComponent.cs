/*
 * Builds a two-stone Toi et Moi layout: two gems with independent material, shape, carat size and
 * placement above a finger circle. SolveInstance reads sixteen inputs and stops on a non-positive
 * diameter or carat size. It parses the text inputs through ParseShape and ParseCompound.
 * StonePlane then builds each stone's plane in a WorldXY frame, where Y is the finger axis and Z
 * points to the ring top. Both planes are mapped into the base plane, and each drives one gem
 * whose object, mesh, outline, dictionary and semantic text fill the outputs in the order A, B,
 * next to the finger circle and a summary dictionary.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using Rhino;
using Rhino.Geometry;
using ShapesKernel.Enums;
using ShapesKernel.Gems;
using ShapesKernel.Objects;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Objects;
using ArtisanGrasshopper.Properties;

namespace ArtisanGrasshopper.Components.Gems
{
    public class ToiEtMoiComponent : GH_Component
    {
        /// <summary>
        /// Output slot indices. They must match the order of additions in RegisterOutputParams,
        /// because SolveInstance writes by index.
        /// </summary>
        private const int OutGems = 0;
        private const int OutMeshes = 1;
        private const int OutCurves = 2;
        private const int OutFingerCircle = 3;
        private const int OutDictionaries = 4;
        private const int OutJson = 5;
        private const int OutSemantic = 6;

        public ToiEtMoiComponent() : base("Toi et Moi", "ToiEtMoi", "Creates a Toi et Moi pair: two independent stones straddling the top of a ring diameter, one leaning to each side. Same placement as the ArtisanToiEtMoi command.", "Diamonds", "Gems")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Inputs take indices 0 to 15 in this order. pManager[...] below and GetData in
            // SolveInstance depend on those positions.
            pManager.AddPlaneParameter("Plane", "Plane", "Base plane. Y axis = finger axis, Z axis = top of the ring.", GH_ParamAccess.item, Plane.WorldXY);
            pManager.AddNumberParameter("Ring Diameter", "Ring Diameter", "Finger circle diameter (mm)", GH_ParamAccess.item, 17.35);

            pManager.AddTextParameter("Stone A Material", "A Material", "Stone A material (compound). Defaults to Diamond.", GH_ParamAccess.item);
            // The text inputs are the only optional ones. With no data they stay null and fall
            // back to Diamond or ROUND.
            pManager[2].Optional = true;
            pManager.AddTextParameter("Stone A Shape", "A Shape", "Stone A shape. Defaults to ROUND.", GH_ParamAccess.item);
            pManager[3].Optional = true;
            pManager.AddNumberParameter("Stone A Size (ct)", "A Size Ct", "Stone A size by carats", GH_ParamAccess.item, 0.75);
            pManager.AddNumberParameter("Stone A Distance", "A Distance", "Stone A distance above the finger circle (mm)", GH_ParamAccess.item, 3.2);
            pManager.AddNumberParameter("Stone A Angle", "A Angle", "Stone A position angle from the top of the ring, around the finger axis (degrees)", GH_ParamAccess.item, 14.0);
            pManager.AddNumberParameter("Stone A Rotation", "A Rotation", "Stone A rotation around its vertical axis (degrees)", GH_ParamAccess.item, 0.0);
            pManager.AddNumberParameter("Stone A Rotation Y", "A Rotation Y", "Stone A tilt around the finger axis at the gem's origin (degrees)", GH_ParamAccess.item, 20.0);

            pManager.AddTextParameter("Stone B Material", "B Material", "Stone B material (compound). Defaults to Diamond.", GH_ParamAccess.item);
            pManager[9].Optional = true;
            pManager.AddTextParameter("Stone B Shape", "B Shape", "Stone B shape. Defaults to ROUND.", GH_ParamAccess.item);
            pManager[10].Optional = true;
            pManager.AddNumberParameter("Stone B Size (ct)", "B Size Ct", "Stone B size by carats", GH_ParamAccess.item, 0.75);
            pManager.AddNumberParameter("Stone B Distance", "B Distance", "Stone B distance above the finger circle (mm)", GH_ParamAccess.item, 3.2);
            pManager.AddNumberParameter("Stone B Angle", "B Angle", "Stone B position angle from the top of the ring, around the finger axis (degrees)", GH_ParamAccess.item, -14.0);
            pManager.AddNumberParameter("Stone B Rotation", "B Rotation", "Stone B rotation around its vertical axis (degrees)", GH_ParamAccess.item, 0.0);
            pManager.AddNumberParameter("Stone B Rotation Y", "B Rotation Y", "Stone B tilt around the finger axis at the gem's origin (degrees)", GH_ParamAccess.item, -20.0);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new Param_GemObject(), "Gems", "Gems", "Gem objects: stone A, stone B", GH_ParamAccess.list);
            pManager.AddMeshParameter("Gem Meshes", "Meshes", "Gem meshes: stone A, stone B", GH_ParamAccess.list);
            pManager.AddCurveParameter("Curves", "Crvs", "Gem outline curves: stone A, stone B", GH_ParamAccess.list);
            pManager.AddCurveParameter("Finger Circle", "Circle", "Finger reference circle", GH_ParamAccess.item);
            pManager.AddGenericParameter("Dictionaries", "Dicts", "Gem values as dictionaries: stone A, stone B", GH_ParamAccess.list);
            pManager.AddGenericParameter("JSON", "JSON", "The Toi et Moi values as built (finger_diameter, stone_a_..., stone_b_...). A Panel shows it as JSON.", GH_ParamAccess.item);
            pManager.AddTextParameter("Semantic", "Semantic", "Semantic text description of each gem: stone A, stone B", GH_ParamAccess.list);
        }

        public override bool Read(GH_IO.Serialization.GH_IReader reader) => ReaderIO.Read(this, reader, base.Read);

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // A failed license check ends the solve with no outputs set.
            if (!ArtisanLicense.Require(this)) return;
            // These start values mirror the registered defaults, because GetData leaves a variable
            // unchanged when its input has no data.
            Plane basePlane = Plane.WorldXY;
            double fingerDiameter = 17.35;
            string aMaterialInput = null;
            string aShapeInput = null;
            double aSize = 0.75;
            double aDistance = 3.2;
            double aAngle = 14.0;
            double aRotation = 0.0;
            double aRotationY = 20.0;
            string bMaterialInput = null;
            string bShapeInput = null;
            double bSize = 0.75;
            double bDistance = 3.2;
            double bAngle = -14.0;
            double bRotation = 0.0;
            double bRotationY = -20.0;

            DA.GetData(0, ref basePlane);
            DA.GetData(1, ref fingerDiameter);
            DA.GetData(2, ref aMaterialInput);
            DA.GetData(3, ref aShapeInput);
            DA.GetData(4, ref aSize);
            DA.GetData(5, ref aDistance);
            DA.GetData(6, ref aAngle);
            DA.GetData(7, ref aRotation);
            DA.GetData(8, ref aRotationY);
            DA.GetData(9, ref bMaterialInput);
            DA.GetData(10, ref bShapeInput);
            DA.GetData(11, ref bSize);
            DA.GetData(12, ref bDistance);
            DA.GetData(13, ref bAngle);
            DA.GetData(14, ref bRotation);
            DA.GetData(15, ref bRotationY);

            // Only the diameter and the two carat sizes are validated. Distances, angles and
            // rotations are used as given.
            if (fingerDiameter <= 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Ring Diameter must be greater than zero.");
                return;
            }
            if (aSize <= 0 || bSize <= 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Gem sizes must be greater than zero.");
                return;
            }

            GemShape aShape = ParseShape(aShapeInput);
            GemCompound aCompound = ParseCompound(aMaterialInput);
            GemShape bShape = ParseShape(bShapeInput);
            GemCompound bCompound = ParseCompound(bMaterialInput);

            // Finger radius. The default 17.35 mm diameter gives r0 = 8.675.
            double r0 = fingerDiameter / 2;
            // Maps the local frame, where Y is the finger axis and Z the ring top, onto the base
            // plane.
            var planeToWorld = Transform.PlaneToPlane(Plane.WorldXY, basePlane);

            // The two stones straddle the top of the diameter: offset along the top
            // edge, leaning to opposite sides around the finger axis (like ThreeStones'
            // flanking sides, but both stones are independent — not mirrored copies).
            var aPlane = StonePlane(r0, aDistance, aAngle, aRotation, aRotationY);
            // B's spin is used as given. The defaults give B the opposite angle and tilt to A, so
            // a mirror image across the local YZ plane also needs the opposite rotation value.
            var bPlane = StonePlane(r0, bDistance, bAngle, bRotation, bRotationY);

            // Both planes are mapped only after StonePlane has finished all its local-frame
            // rotations.
            aPlane.Transform(planeToWorld);
            bPlane.Transform(planeToWorld);

            var gemObjects = new List<GH_GemObject>();
            var meshes = new List<Mesh>();
            var curves = new List<Curve>();
            var dictionaryList = new List<Dictionary<string, object>>();
            var semantics = new List<string>();

            var aGem = Gem.GetGemProportionByCt(aShape, aCompound, aSize);
            var bGem = Gem.GetGemProportionByCt(bShape, bCompound, bSize);
            var gemGenerator = new GemGenerator();
            // Each pass appends one entry to every list, so index 0 is stone A and index 1 is
            // stone B in all outputs.
            foreach (var (gem, placementPlane) in new[] { (aGem, aPlane), (bGem, bPlane) })
            {
                var gemObject = gemGenerator.GetGemObject(gem);
                gemObject.GemTransform = Transform.PlaneToPlane(Plane.WorldXY, placementPlane);
                gemObject.Plane = placementPlane;

                var curve = gemObject.GetCurve();
                // The outline gets the same plane-to-plane map. A null curve is skipped here but
                // still added, which keeps list indices aligned with the gems.
                curve?.Transform(Transform.PlaneToPlane(Plane.WorldXY, placementPlane));

                gemObjects.Add(new GH_GemObject(gemObject));
                meshes.Add(gemObject.GetMesh());
                curves.Add(curve);
                dictionaryList.Add((Dictionary<string, object>)GemObjectSerializer.ToDictionary(gemObject));
                semantics.Add(ArtisanGrasshopper.Semantics.GetSemantics(gemObject.Gem));
            }

            // The point-and-normal constructor makes Y the normal, so the circle of radius r0
            // wraps around the finger axis.
            Plane fingerPlaneSource = new Plane(Point3d.Origin, Vector3d.YAxis);
            fingerPlaneSource.Transform(planeToWorld);
            var fingerCircleWorld = new Circle(fingerPlaneSource, r0).ToNurbsCurve();

            DA.SetDataList(OutGems, gemObjects);
            DA.SetDataList(OutMeshes, meshes);
            DA.SetDataList(OutCurves, curves);
            DA.SetData(OutFingerCircle, fingerCircleWorld);
            DA.SetDataList(OutDictionaries, dictionaryList);
            DA.SetDataList(OutSemantic, semantics);

            // Stores the numbers as read, but material and shape as the parsed enums, so any
            // fallback is visible. Materials are upper-cased; shapes keep their enum spelling.
            var json = new Dictionary<string, object>
            {
                { "finger_diameter", fingerDiameter },
                { "stone_a_material", aCompound.ToString().ToUpperInvariant() },
                { "stone_a_shape", aShape.ToString() },
                { "stone_a_size_ct", aSize },
                { "stone_a_distance", aDistance },
                { "stone_a_angle", aAngle },
                { "stone_a_rotation", aRotation },
                { "stone_a_rotation_y", aRotationY },
                { "stone_b_material", bCompound.ToString().ToUpperInvariant() },
                { "stone_b_shape", bShape.ToString() },
                { "stone_b_size_ct", bSize },
                { "stone_b_distance", bDistance },
                { "stone_b_angle", bAngle },
                { "stone_b_rotation", bRotation },
                { "stone_b_rotation_y", bRotationY }
            };
            DA.SetData(OutJson, new GH_ParamsDictionary(json));
        }

        /// <summary>
        /// Starts at r0 + distance on the local Z axis and swings that point by angle about the
        /// finger axis through the origin, keeping its radius. With 8.675 + 3.2 = 11.875 and 14°,
        /// the origin lands at about (2.87, 0, 11.52), and -14° gives x ≈ -2.87. The plane keeps
        /// world X and Y axes until the tilt and spin below, so its lean depends only on rotationY.
        /// </summary>
        private static Plane StonePlane(double r0, double distance, double angle, double rotation, double rotationY)
        {
            var origin = new Point3d(0, 0, r0 + distance);
            origin.Transform(Transform.Rotation(RhinoMath.ToRadians(angle), Vector3d.YAxis, Point3d.Origin));
            var plane = new Plane(origin, Vector3d.XAxis, Vector3d.YAxis);
            // The tilt axis is parallel to the finger axis and passes through the stone's origin.
            // Tilt comes before spin, so the spin turns about the tilted Z, and swapping these
            // lines changes the result when both are non-zero.
            if (Math.Abs(rotationY) > 0) plane.Rotate(RhinoMath.ToRadians(rotationY), Vector3d.YAxis, plane.Origin);
            if (Math.Abs(rotation) > 0) plane.Rotate(RhinoMath.ToRadians(rotation), plane.ZAxis, plane.Origin);
            return plane;
        }

        /// <summary>
        /// Empty or whitespace input gives ROUND with no message. Otherwise hyphens and spaces
        /// become underscores before a case-insensitive name match. An unmatched name adds a
        /// warning quoting the raw input and returns ROUND.
        /// </summary>
        private GemShape ParseShape(string shapeInput)
        {
            if (string.IsNullOrWhiteSpace(shapeInput)) return GemShape.ROUND;
            var normalized = shapeInput.Trim().Replace("-", "_").Replace(" ", "_");
            if (!Enum.TryParse(normalized, true, out GemShape shape))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Invalid GemShape: {shapeInput}, defaulting to ROUND");
                return GemShape.ROUND;
            }
            return shape;
        }

        /// <summary>
        /// Same normalization and matching as ParseShape, with Diamond as the fallback.
        /// </summary>
        private GemCompound ParseCompound(string materialInput)
        {
            if (string.IsNullOrWhiteSpace(materialInput)) return GemCompound.Diamond;
            var normalized = materialInput.Trim().Replace("-", "_").Replace(" ", "_");
            if (!Enum.TryParse(normalized, true, out GemCompound compound))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Invalid GemCompound: {materialInput}, defaulting to Diamond");
                return GemCompound.Diamond;
            }
            return compound;
        }

        public override GH_Exposure Exposure => GH_Exposure.tertiary;
        protected override Bitmap Icon => Resources.DIAMOND_TOIMOI;
        /// <summary>
        /// Saved Grasshopper files refer to this component by this GUID, so it must not change.
        /// </summary>
        public override Guid ComponentGuid => new Guid("e4a8f2c6-1b7d-4d93-a5e0-3f6c2b9d81a7");
    }
}
