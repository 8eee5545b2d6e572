/*
 * Builds a three-stone ring layout: one center gem above a finger circle and two flanking side
 * gems, the second a mirror of the first. SolveInstance reads fourteen inputs and stops on a
 * non-positive diameter or carat size. It turns the text inputs into shape and compound enums
 * through ParseShape and ParseCompound. It then builds all placement planes in a WorldXY frame,
 * where Y is the finger axis and Z points to the ring top, and maps them into the base plane
 * together. Each plane drives one gem built from carat proportions, and the per-gem results, a
 * finger circle and a summary dictionary fill seven outputs.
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
    public class ThreeStonesComponent : GH_Component
    {
        /// <summary>
        /// Output slot indices. Each must equal the position at which RegisterOutputParams adds
        /// that output, because SolveInstance writes by index.
        /// </summary>
        private const int OutGems = 0;
        private const int OutMeshes = 1;
        private const int OutCurves = 2;
        private const int OutFingerCircle = 3;
        private const int OutDictionaries = 4;
        private const int OutJson = 5;
        private const int OutSemantic = 6;

        public ThreeStonesComponent() : base("Three Stones", "ThreeStones", "Creates a three-stones set: one center stone plus two symmetric side stones placed around a ring diameter. Same placement as the ArtisanThreeStones command.", "Diamonds", "Gems")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Registration order fixes the indices 0 to 13 that pManager[...] below and GetData in
            // SolveInstance use, so inserting an input means renumbering both.
            pManager.AddPlaneParameter("Plane", "Plane", "Base plane. Y axis = finger axis, Z axis = top of the ring.", GH_ParamAccess.item, Plane.WorldXY);
            pManager.AddNumberParameter("Ring Diameter", "Ring Diameter", "Finger circle diameter (mm)", GH_ParamAccess.item, 17.0);

            pManager.AddTextParameter("Center Material", "C Material", "Center gem material (compound). Defaults to Diamond.", GH_ParamAccess.item);
            // Only the four text inputs are optional. When one gets no data, GetData keeps its
            // null start value and the parse helpers turn that into the default.
            pManager[2].Optional = true;
            pManager.AddTextParameter("Center Shape", "C Shape", "Center gem shape. Defaults to ROUND.", GH_ParamAccess.item);
            pManager[3].Optional = true;
            pManager.AddNumberParameter("Center Size (ct)", "C Size Ct", "Center gem size by carats", GH_ParamAccess.item, 1.0);
            pManager.AddNumberParameter("Center Distance", "C Distance", "Center gem distance above the finger circle (mm)", GH_ParamAccess.item, 4.0);
            pManager.AddNumberParameter("Center Rotation", "C Rotation", "Center gem rotation around its vertical axis (degrees)", GH_ParamAccess.item, 0.0);

            pManager.AddTextParameter("Side Material", "S Material", "Side gems material (compound). Defaults to Diamond.", GH_ParamAccess.item);
            pManager[7].Optional = true;
            pManager.AddTextParameter("Side Shape", "S Shape", "Side gems shape. Defaults to ROUND.", GH_ParamAccess.item);
            pManager[8].Optional = true;
            pManager.AddNumberParameter("Side Size (ct)", "S Size Ct", "Side gems size by carats", GH_ParamAccess.item, 0.5);
            pManager.AddNumberParameter("Side Distance", "S Distance", "Side gems distance above the finger circle (mm)", GH_ParamAccess.item, 3.2);
            pManager.AddNumberParameter("Side Angle", "S Angle", "Side gems position angle from the top of the ring, around the finger axis (degrees)", GH_ParamAccess.item, 28.0);
            pManager.AddNumberParameter("Side Rotation", "S Rotation", "Side gems rotation around each gem's vertical axis, mirrored on both sides (degrees)", GH_ParamAccess.item, 0.0);
            pManager.AddNumberParameter("Side Rotation Y", "S Rotation Y", "Side gems tilt around the finger axis at each gem's origin, mirrored on both sides (degrees)", GH_ParamAccess.item, 25.0);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new Param_GemObject(), "Gems", "Gems", "Gem objects: center, side A, side B", GH_ParamAccess.list);
            pManager.AddMeshParameter("Gem Meshes", "Meshes", "Gem meshes: center, side A, side B", GH_ParamAccess.list);
            pManager.AddCurveParameter("Curves", "Crvs", "Gem outline curves: center, side A, side B", GH_ParamAccess.list);
            pManager.AddCurveParameter("Finger Circle", "Circle", "Finger reference circle", GH_ParamAccess.item);
            pManager.AddGenericParameter("Dictionaries", "Dicts", "Gem values as dictionaries: center, side A, side B", GH_ParamAccess.list);
            pManager.AddGenericParameter("JSON", "JSON", "The three-stones values as built (finger_diameter, center_..., side_...). A Panel shows it as JSON.", GH_ParamAccess.item);
            pManager.AddTextParameter("Semantic", "Semantic", "Semantic text description of each gem: center, side A, side B", GH_ParamAccess.list);
        }

        public override bool Read(GH_IO.Serialization.GH_IReader reader) => ReaderIO.Read(this, reader, base.Read);

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // When the license check fails, the solve ends before any output is set.
            if (!ArtisanLicense.Require(this)) return;
            // These start values repeat the registered defaults, because GetData leaves a variable
            // unchanged when its input has no data.
            Plane basePlane = Plane.WorldXY;
            double fingerDiameter = 17.0;
            string centerMaterialInput = null;
            string centerShapeInput = null;
            double centerSize = 1.0;
            double centerDistance = 4.0;
            double centerRotation = 0.0;
            string sideMaterialInput = null;
            string sideShapeInput = null;
            double sideSize = 0.5;
            double sideDistance = 3.2;
            double sideAngle = 28.0;
            double sideRotation = 0.0;
            double sideRotationY = 25.0;

            DA.GetData(0, ref basePlane);
            DA.GetData(1, ref fingerDiameter);
            DA.GetData(2, ref centerMaterialInput);
            DA.GetData(3, ref centerShapeInput);
            DA.GetData(4, ref centerSize);
            DA.GetData(5, ref centerDistance);
            DA.GetData(6, ref centerRotation);
            DA.GetData(7, ref sideMaterialInput);
            DA.GetData(8, ref sideShapeInput);
            DA.GetData(9, ref sideSize);
            DA.GetData(10, ref sideDistance);
            DA.GetData(11, ref sideAngle);
            DA.GetData(12, ref sideRotation);
            DA.GetData(13, ref sideRotationY);

            // Only the diameter and the two carat sizes are checked. Distances, angles and
            // rotations pass through as given, negative values included.
            if (fingerDiameter <= 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Ring Diameter must be greater than zero.");
                return;
            }
            if (centerSize <= 0 || sideSize <= 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Gem sizes must be greater than zero.");
                return;
            }

            GemShape centerShape = ParseShape(centerShapeInput);
            GemCompound centerCompound = ParseCompound(centerMaterialInput);
            GemShape sideShape = ParseShape(sideShapeInput);
            GemCompound sideCompound = ParseCompound(sideMaterialInput);

            // r0 is the finger radius, and each origin sits its distance above it: a 17 mm
            // diameter with a 4 mm center distance puts the center origin at z = 8.5 + 4 = 12.5.
            double r0 = fingerDiameter / 2;
            // Maps the local frame onto the base plane. Everything below is built in that local
            // frame and mapped only once, after side B exists.
            var planeToWorld = Transform.PlaneToPlane(Plane.WorldXY, basePlane);

            // Center: sits above the diameter on the top edge, optionally rotated.
            var centerPlane = new Plane(new Point3d(0, 0, r0 + centerDistance), Vector3d.XAxis, Vector3d.YAxis);
            if (Math.Abs(centerRotation) > 0) centerPlane.Rotate(RhinoMath.ToRadians(centerRotation), centerPlane.ZAxis, centerPlane.Origin);

            // Sides: off-center along the top edge, mirrored at the symmetric angle,
            // each optionally tilted around its own origin along the finger axis.
            var sideAPoint = new Point3d(0, 0, r0 + sideDistance);
            // Turning about Y through the origin swings the point around the finger circle's
            // center at a constant radius. With 17 mm, 3.2 mm and 28°, (0, 0, 11.7) moves to about
            // (5.49, 0, 10.33).
            sideAPoint.Transform(Transform.Rotation(RhinoMath.ToRadians(sideAngle), Vector3d.YAxis, Point3d.Origin));
            // The plane keeps world X and Y axes, so its normal is still world Z. Only the tilt
            // below leans it, independently of the position angle.
            var sideAPlane = new Plane(sideAPoint, Vector3d.XAxis, Vector3d.YAxis);
            // Tilt comes before spin, so the spin turns about the already tilted Z axis. Swapping
            // the two lines changes the result whenever both angles are non-zero.
            if (Math.Abs(sideRotationY) > 0) sideAPlane.Rotate(RhinoMath.ToRadians(sideRotationY), Vector3d.YAxis, sideAPlane.Origin);
            if (Math.Abs(sideRotation) > 0) sideAPlane.Rotate(RhinoMath.ToRadians(sideRotation), sideAPlane.ZAxis, sideAPlane.Origin);
            // Plane is a value type, so this is a copy, and the transforms below leave side A
            // unchanged.
            var sideBPlane = sideAPlane;
            // A half turn about Z through the origin sends x to -x and y to -y. This mirrors the
            // side angle and tilt to the other flank but keeps the spin sense, so the vertical
            // rotation is then turned back by twice its angle to reverse its sign, as the input
            // description says.
            sideBPlane.Transform(Transform.Rotation(Math.PI, Vector3d.ZAxis, Point3d.Origin));
            // For example, a 10° side rotation is still +10° after the half turn. Turning by -20°
            // leaves side B at a net -10°.
            if (Math.Abs(sideRotation) > 0) sideBPlane.Rotate(RhinoMath.ToRadians(-2 * sideRotation), sideBPlane.ZAxis, sideBPlane.Origin);

            // Because the half turn was taken before mapping, the two sides stay related by a half
            // turn about the base plane's Z axis for any base plane.
            centerPlane.Transform(planeToWorld);
            sideAPlane.Transform(planeToWorld);
            sideBPlane.Transform(planeToWorld);

            var gemObjects = new List<GH_GemObject>();
            var meshes = new List<Mesh>();
            var curves = new List<Curve>();
            var dictionaryList = new List<Dictionary<string, object>>();
            var semantics = new List<string>();

            // Both side gems use this one proportion result, but the loop asks GemGenerator for a
            // separate gem object per placement.
            var centerGem = Gem.GetGemProportionByCt(centerShape, centerCompound, centerSize);
            var sideGem = Gem.GetGemProportionByCt(sideShape, sideCompound, sideSize);
            var gemGenerator = new GemGenerator();
            // Each pass appends one entry to every list, so all outputs share the order center,
            // side A, side B with matching indices.
            foreach (var (gem, placementPlane) in new[] { (centerGem, centerPlane), (sideGem, sideAPlane), (sideGem, sideBPlane) })
            {
                var gemObject = gemGenerator.GetGemObject(gem);
                gemObject.GemTransform = Transform.PlaneToPlane(Plane.WorldXY, placementPlane);
                gemObject.Plane = placementPlane;

                var curve = gemObject.GetCurve();
                // The outline is moved by the same plane-to-plane map. A null curve is skipped
                // here but still added below, which keeps the curve list aligned with the gems.
                curve?.Transform(Transform.PlaneToPlane(Plane.WorldXY, placementPlane));

                gemObjects.Add(new GH_GemObject(gemObject));
                meshes.Add(gemObject.GetMesh());
                curves.Add(curve);
                dictionaryList.Add((Dictionary<string, object>)GemObjectSerializer.ToDictionary(gemObject));
                semantics.Add(ArtisanGrasshopper.Semantics.GetSemantics(gemObject.Gem));
            }

            // This constructor takes Y as the plane's normal, so the circle of radius r0 wraps
            // around the finger axis in the local XZ plane.
            Plane fingerPlaneSource = new Plane(Point3d.Origin, Vector3d.YAxis);
            fingerPlaneSource.Transform(planeToWorld);
            var fingerCircleWorld = new Circle(fingerPlaneSource, r0).ToNurbsCurve();

            DA.SetDataList(OutGems, gemObjects);
            DA.SetDataList(OutMeshes, meshes);
            DA.SetDataList(OutCurves, curves);
            DA.SetData(OutFingerCircle, fingerCircleWorld);
            DA.SetDataList(OutDictionaries, dictionaryList);
            DA.SetDataList(OutSemantic, semantics);

            // Records the numbers as read, but material and shape as the parsed enums, so a
            // fallback to Diamond or ROUND shows here. Materials are upper-cased; shapes keep
            // their enum spelling.
            var json = new Dictionary<string, object>
            {
                { "finger_diameter", fingerDiameter },
                { "center_material", centerCompound.ToString().ToUpperInvariant() },
                { "center_shape", centerShape.ToString() },
                { "center_size_ct", centerSize },
                { "center_distance", centerDistance },
                { "center_rotation", centerRotation },
                { "side_material", sideCompound.ToString().ToUpperInvariant() },
                { "side_shape", sideShape.ToString() },
                { "side_size_ct", sideSize },
                { "side_distance", sideDistance },
                { "side_angle", sideAngle },
                { "side_rotation", sideRotation },
                { "side_rotation_y", sideRotationY }
            };
            DA.SetData(OutJson, new GH_ParamsDictionary(json));
        }

        /// <summary>
        /// Empty or whitespace input gives ROUND with no message. Otherwise hyphens and spaces
        /// become underscores and the name is matched ignoring case, so " a-b c" is tried as
        /// "a_b_c". An unmatched name adds a warning quoting the raw input and falls back to ROUND.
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
        /// Follows the same rules as ParseShape, with Diamond as the fallback.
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
        protected override Bitmap Icon => Resources.DIAMOND_THREE_STONES;
        /// <summary>
        /// Grasshopper identifies this component in saved files by this GUID, so it must stay
        /// fixed.
        /// </summary>
        public override Guid ComponentGuid => new Guid("7c3e5b91-4a2d-4f8e-b6c1-9d0a8e7f2b53");
    }
}
