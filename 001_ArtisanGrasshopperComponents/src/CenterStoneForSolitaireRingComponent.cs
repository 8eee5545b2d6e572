/*
 * Builds a solitaire center stone above a ring of the given diameter instead of on a supplied
 * plane. SolveInstance reads the Part ID first and sets the scheme. It then resolves shape,
 * compound, size, move and rotation from wired inputs or the JSON connector, with the same
 * precedence as CenterStoneComponent. The gem plane starts at Z = Diameter / 2 + Distance and is
 * raised so the lowest mesh point rests there, then moved along Z and turned about world Z.
 * Besides the gem, mesh and outline, it derives Width, Gem Size X and Girdle Distance for shanks
 * and settings, two as-built records, and one part for Capsule Output.
 */
using ArtisanGrasshopper.Objects;
using Grasshopper.Kernel;
using Rhino.Geometry;
using ShapesKernel.Enums;
using ShapesKernel.Gems;
using ShapesKernel.Objects;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace ArtisanGrasshopper.Components
{
    public class CenterStoneForSolitaireRingComponent : GH_Component
    {
        /// <summary>
        /// Input indices follow the registration order. The Optional loop runs from InShape to
        /// InPartId, which leaves Diameter and Distance required.
        /// </summary>
        private const int InDiameter = 0;
        private const int InDistance = 1;
        private const int InShape = 2;
        private const int InCarat = 3;
        private const int InSizeX = 4;
        private const int InSizeY = 5;
        private const int InSizeZ = 6;
        private const int InMoveZ = 7;
        private const int InRotate90 = 8;
        private const int InSetting = 9;
        private const int InJson = 10;
        private const int InMaterial = 11;
        private const int InPartId = 12;

        /// <summary>
        /// Output indices follow the order in RegisterOutputParams.
        /// </summary>
        private const int OutGem = 0;
        private const int OutMesh = 1;
        private const int OutCurve = 2;
        private const int OutWidth = 3;
        private const int OutGemSizeX = 4;
        private const int OutGirdleDistance = 5;
        private const int OutJson = 6;
        private const int OutSemantic = 7;
        private const int OutScheme = 8;
        private const int OutParts = 9;

        public CenterStoneForSolitaireRingComponent()
          : base("Center Stone for Solitaire Rings", "CenterStone Solitaire",
              "Creates a center stone for a solitaire ring. Instead of a plane, takes a ring " +
              "Diameter and a Distance: the gem plane is the XY plane moved up in Z by " +
              "(Diameter / 2) + Distance, with the gem resting on that surface.",
              "Diamonds", "Gems") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Diameter", "Diameter", "Ring diameter", GH_ParamAccess.item, 16.92);
            pManager.AddNumberParameter("Distance", "Distance", "Distance from the ring surface to the gem", GH_ParamAccess.item, 0.0);
            pManager.AddTextParameter("Shape", "Shape", "Gem shape. Wired, it goes on top of the JSON input. Defaults to ROUND.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Size (ct)", "Size by Ct", "Gem size by carats. Wired, it goes on top of the JSON input.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Size X", "Size X", "Gem size X. Wired, it goes on top of the JSON input.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Size Y", "Size Y", "Gem size Y. Wired, it goes on top of the JSON input.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Size Z", "Size Z", "Gem size Z. Wired, it goes on top of the JSON input.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Move in Z", "MoveZ", "Move gem along the plane's Z axis by this distance. Wired, it goes on top of the JSON input.", GH_ParamAccess.item, 0.0);
            pManager.AddBooleanParameter("Rotate 90", "Rotate90", "Rotate gem 90 degrees. Wired, it goes on top of the JSON input.", GH_ParamAccess.item, false);
            pManager.AddTextParameter("Setting", "Setting", "Setting type of the stone for the technical chart (PRONGS, BEZEL, FLUSH...). Empty = PRONGS.", GH_ParamAccess.item);
            pManager.AddGenericParameter("JSON", "JSON", "The center-stone record of the design: wire the JSON output of the Center Stone Reader. It sets the shape, the size, Move in Z and Rotate 90; the value inputs, when wired, go on top of it.", GH_ParamAccess.item);
            pManager.AddTextParameter("Material", "Material", "Gem material (compound): the Material output of the reader. Wired, it goes on top of the JSON input. Defaults to Diamond.", GH_ParamAccess.item);
            pManager.AddTextParameter("Part ID", "Part ID", "Where this component's parts go in the design, as section.id (for example center_stone.main). Wire the Part ID output of the reader; leave it empty when the design has a single one (center_stone.main is used).", GH_ParamAccess.item);
            // Only Diameter and Distance stay required; every other input may be left unwired.
            for (int i = InShape; i <= InPartId; i++)
                pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new Param_GemObject(), "Gem", "Gem", "Full gem object", GH_ParamAccess.item);
            pManager.AddMeshParameter("Gem Mesh", "Mesh", "Just a beautiful gem mesh", GH_ParamAccess.item);
            pManager.AddCurveParameter("Curve", "Crv", "Gem outline curve", GH_ParamAccess.item);
            pManager.AddNumberParameter("Width", "Width", "Width of the stone along the ring's X axis (its Y extent when rotated 90), for the shanks that size their arms to the stone", GH_ParamAccess.item);
            pManager.AddNumberParameter("Gem Size X", "Gem Size X", "Size X of the placed gem (the size_x of JSON: carats and shape resolved), for the shanks that open for the stone", GH_ParamAccess.item);
            pManager.AddNumberParameter("Girdle Distance", "Girdle Distance", "Distance from the ring circle (the top of the finger, Diameter / 2) up to the gem plane at the girdle, with Distance and Move in Z included: the height a basket or any setting under the stone has to cover.", GH_ParamAccess.item);
            pManager.AddGenericParameter("JSON", "JSON", "The center-stone record as built: material, shape, size_ct, size_x/y/z, move_in_z, rotate_90 (and the gem properties the JSON input carries), with the same keys as the JSON input. A Panel shows it as JSON.", GH_ParamAccess.item);
            pManager.AddTextParameter("Semantic", "Semantic", "Semantic text description of the gem", GH_ParamAccess.item);
            pManager.AddTextParameter("Scheme", "Scheme", "JSON describing every field a center-stone record takes and its type (no values): wire into Capsule Info. It comes out even with nothing connected. With a Part ID that carries an instance (center_stone.side) the keys move under it.", GH_ParamAccess.item);
            pManager.AddParameter(new Param_Part(), "Parts", "Parts", "The stone as a part for Capsule Output (<path>), with its record as scheme.", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Without a license the method returns before any output is set.
            if (!ArtisanLicense.Require(this)) return;

            // Scheme first: published even when the solve bails over a bad input.
            string? partIdForScheme = null;
            // The Part ID is read first because both the scheme and the part builder need it, and
            // the scheme has to go out before any input can stop the solve. With an instance id,
            // the scheme keys are placed under that id.
            DA.GetData(InPartId, ref partIdForScheme);
            DA.SetData(OutScheme, ArtisanGrasshopper.Components.Util.RecordInput.Scheme(Gems.CenterStoneReaderComponent.SchemeJson, "center_stone", partIdForScheme));

            double diameter = 0, distance = 0;
            string? shape = null, compound = null;
            double carat = 0, sizeX = 0, sizeY = 0, sizeZ = 0, moveInZ = 0;
            bool rotate90 = false;

            // Without a diameter or distance the solve stops, and only the scheme has been set.
            if (!DA.GetData(InDiameter, ref diameter)) return;
            if (!DA.GetData(InDistance, ref distance)) return;

            // The center_stone record of the JSON input fills the values; the value
            // inputs, when wired, go on top of it.
            if (!ArtisanGrasshopper.Components.Util.RecordInput.Read(this, DA, InJson, null, out JObject? json, out _)) return;
            // The connector can be null; the ?. lookups then leave every value to the inputs and
            // the defaults.
            var connector = Gems.CenterStoneReaderComponent.BuildConnector(json);
            if (!DA.GetData(InMaterial, ref compound) && connector?.TryGetValue("compound", out var compVal) == true)
                compound = compVal?.ToString();
            if (!DA.GetData(InShape, ref shape) && connector?.TryGetValue("shape", out var shapeVal) == true)
                shape = shapeVal?.ToString();
            // Carat precedence matches CenterStoneComponent: a positive wired carat comes first,
            // then the JSON carat, unless all three size inputs are wired.
            bool haveCarat = DA.GetData(InCarat, ref carat) && carat > 0;               // 0 = not set
            bool sizesWired = Params.Input[InSizeX].SourceCount > 0 && Params.Input[InSizeY].SourceCount > 0 && Params.Input[InSizeZ].SourceCount > 0;
            if (!haveCarat && !sizesWired && connector?.TryGetValue("carat", out var carVal) == true)
            {
                carat = Convert.ToDouble(carVal);
                haveCarat = carat > 0;
            }
            // Each size falls back to its JSON value on its own.
            bool haveX = DA.GetData(InSizeX, ref sizeX);
            if (!haveX && connector?.TryGetValue("sizeX", out var xVal) == true)
            { sizeX = Convert.ToDouble(xVal); haveX = true; }
            bool haveY = DA.GetData(InSizeY, ref sizeY);
            if (!haveY && connector?.TryGetValue("sizeY", out var yVal) == true)
            { sizeY = Convert.ToDouble(yVal); haveY = true; }
            bool haveZ = DA.GetData(InSizeZ, ref sizeZ);
            if (!haveZ && connector?.TryGetValue("sizeZ", out var zVal) == true)
            { sizeZ = Convert.ToDouble(zVal); haveZ = true; }
            DA.GetData(InMoveZ, ref moveInZ);
            // Move and rotation count as set only when wired; otherwise the JSON value replaces
            // the registered default.
            if (Params.Input[InMoveZ].SourceCount == 0 && connector?.TryGetValue("moveInZ", out var moveVal) == true)
                moveInZ = Convert.ToDouble(moveVal);
            DA.GetData(InRotate90, ref rotate90);
            if (Params.Input[InRotate90].SourceCount == 0 && connector?.TryGetValue("rotate90", out var rotVal) == true)
                rotate90 = Convert.ToBoolean(rotVal);

            // The plane starts at the top of the ring circle plus Distance. Diameter 16.92 with
            // Distance 0.5 gives Z = 8.46 + 0.5 = 8.96.
            var plane = Plane.WorldXY;
            plane.Origin = new Point3d(0, 0, diameter / 2 + distance);

            // GemShape
            GemShape gemShape = GemShape.ROUND;
            // Shape and compound parse the same way as in CenterStoneComponent, falling back to
            // ROUND and Diamond.
            if (!String.IsNullOrWhiteSpace(shape))
            {
                var shapeToken = shape.Trim().Replace("-", "_").Replace(" ", "_");
                if (!Enum.TryParse(shapeToken, ignoreCase: true, out gemShape))
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Invalid GemShape: {shape}, defaulting to ROUND");
                    gemShape = GemShape.ROUND;
                }
            }

            // GemCompound
            GemCompound gemCompound = GemCompound.Diamond;
            if (!String.IsNullOrWhiteSpace(compound))
            {
                var compoundToken = compound.Trim().Replace("-", "_").Replace(" ", "_");
                if (!Enum.TryParse(compoundToken, ignoreCase: true, out gemCompound))
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Invalid GemCompound: {compound}, defaulting to Diamond");
                    gemCompound = GemCompound.Diamond;
                }
            }

            Gem gem;
            // The gem is sized by a positive carat first, then by three positive sizes, then as 1
            // ct.
            if (haveCarat)
            {
                gem = Gem.GetGemProportionByCt(gemShape, gemCompound, carat);
            }
            else if (haveX && haveY && haveZ && sizeX > 0 && sizeY > 0 && sizeZ > 0)
            {
                gem = Gem.GetGemProportionByXYZ(gemShape, gemCompound, sizeX, sizeY, sizeZ);
            }
            else
            {
                carat = 1.0;
                gem = Gem.GetGemProportionByCt(gemShape, gemCompound, carat);
            }

            var gemGenerator = new GemGenerator();
            var gemObj = gemGenerator.GetGemObject(gem);

            // Rest the culet on the ring surface: shift the plane up so the lowest
            // mesh point lands on it. The bounding box also gives the Width output.
            var meshBounds = gemObj.GetMesh().GetBoundingBox(true);
            // A lowest mesh point at Z -3.2 gives groundShift 3.2, which lifts the origin from
            // 8.96 to 12.16.
            double groundShift = -meshBounds.Min.Z;
            plane.Translate(new Vector3d(0, 0, groundShift));

            // Move in Z, along the plane's own Z axis.
            if (moveInZ != 0)
            {
                // The plane is still parallel to WorldXY here, so this moves straight up the world
                // Z axis and keeps the origin at X = 0, Y = 0.
                plane.Origin += plane.ZAxis * moveInZ;
            }

            // Optional Rotate 90, about the world Z axis.
            if (rotate90)
            {
                // The origin sits on world Z at (0, 0, z), so turning about world Z through the
                // world origin leaves it in place and only swings the X and Y axes.
                Transform rotate = Transform.Rotation(Math.PI / 2.0, Vector3d.ZAxis, Point3d.Origin);
                plane.Transform(rotate);
            }

            // PlaneToPlane from WorldXY places the gem's native coords on the target plane.
            var transform = Transform.PlaneToPlane(Plane.WorldXY, plane);
            // Placement is stored on the gem object before its mesh is read for the Mesh output.
            gemObj.GemTransform = transform;
            gemObj.Plane = plane;

            // Outline on the plane.
            var curve = gemObj.GetCurve();
            if (curve != null)
            {
                // The outline is mapped in place with the same WorldXY-to-plane transform as the
                // gem.
                curve.Transform(Transform.PlaneToPlane(Plane.WorldXY, plane));
            }

            DA.SetData(OutGem, new GH_GemObject(gemObj));
            DA.SetData(OutMesh, gemObj.GetMesh());
            DA.SetData(OutCurve, curve);
            // Width comes from the unrotated bounds, so after a 90° turn it takes the Y extent,
            // which now lies along world X. Bounds 8 wide in X and 6 in Y report 8 unrotated and 6
            // rotated.
            DA.SetData(OutWidth, rotate90 ? meshBounds.Max.Y - meshBounds.Min.Y : meshBounds.Max.X - meshBounds.Min.X);
            // This is the resolved gem's size, filled in even when the gem was sized by carat.
            DA.SetData(OutGemSizeX, gemObj.Gem.SizeX);
            // Rotation doesn't change Z, so this equals Distance + groundShift + Move in Z, for
            // example 0.5 + 3.2 + 0 = 3.7.
            DA.SetData(OutGirdleDistance, plane.Origin.Z - diameter / 2);

            // Record as built: material, shape and the sizes actually used, moves
            // and rotation, then the gem property keys the JSON input carries.
            var outCenter = new Dictionary<string, object?>
            {
                ["material"] = gemCompound.ToString().ToUpperInvariant(),
                ["shape"] = gemShape.ToString(),
                ["size_ct"] = gemObj.Gem.Carat,
                ["size_x"] = gemObj.Gem.SizeX,
                ["size_y"] = gemObj.Gem.SizeY,
                ["size_z"] = gemObj.Gem.SizeZ,
                ["move_in_z"] = moveInZ,
                ["rotate_90"] = rotate90,
            };
            // The JSON output gets a copy extended with the reader's property keys. outCenter
            // itself keeps only the built keys and is the record passed to the part below.
            var outCenterRecord = new Dictionary<string, object?>(outCenter);
            if (json != null)
            {
                foreach (string key in Gems.CenterStoneReaderComponent.PropertyKeys)
                {
                    // Only scalar, non-null JSON values are copied, and they replace a built key
                    // of the same name.
                    if (json[key] is JValue prop && prop.Type != JTokenType.Null)
                        outCenterRecord[key] = prop.Value;
                }
            }
            // The record is wrapped so that a Panel shows it as indented JSON.
            DA.SetData(OutJson, new GH_ParamsDictionary(outCenterRecord));

            // The text is built from the proportioned gem, so the placement doesn't enter it.
            string semantic = ArtisanGrasshopper.Semantics.GetSemantics(gem);
            DA.SetData(OutSemantic, semantic);

            // Part: the stone as one part for Capsule Output, at center_stone.main by default.
            string? settingStr = null;
            // The setting is read this late because only the part uses it.
            DA.GetData(InSetting, ref settingStr);
            // The builder gets the Part ID read at the start, with center_stone.main as its
            // default id.
            var cs = new PartsBuilder(this, partIdForScheme, "center_stone.main", null);
            // The placed gem becomes one part, carrying the setting and the record with only the
            // built keys.
            cs.Gems(null, null, new[] { gemObj }, settingStr, outCenter);
            DA.SetDataList(OutParts, cs.Parts);
        }

        /// <summary>
        /// Loading a saved component goes through ReaderIO.Read, which is handed base.Read.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader)
            => ArtisanGrasshopper.Components.Readers.Primary.ReaderIO.Read(this, reader, base.Read);
        public override GH_Exposure Exposure => GH_Exposure.secondary;
        protected override System.Drawing.Bitmap Icon => ArtisanGrasshopper.Properties.Resources.DIAMOND_SOLITAIRE;
        /// <summary>
        /// Saved definitions find the component by this GUID, so it has to stay the same.
        /// </summary>
        public override Guid ComponentGuid => new("7b3e9c14-2a5d-4f81-b6c0-9d8e1f2a3c45");
    }
}
