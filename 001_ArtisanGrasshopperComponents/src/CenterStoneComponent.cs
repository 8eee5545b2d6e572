/*
 * Builds one gem on a chosen plane from a center-stone JSON record, and any wired value input
 * overrides the JSON. SolveInstance first sets the scheme, then reads the plane. Each value comes
 * from its wired input or, failing that, from the connector dictionary built from the JSON. Shape
 * and compound parse into enums. The gem is sized by carat, by XYZ or by a 1 ct fallback, then
 * moved, turned and placed with a WorldXY-to-plane transform. The outputs are the gem, its mesh
 * and outline, a dictionary, a semantic text and the as-built record wrapped as
 * GH_ParamsDictionary.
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
    public class CenterStoneComponent : GH_Component
    {
        /// <summary>
        /// Input indices must follow the order of the Add calls in RegisterInputParams. InMaterial
        /// is also the upper bound of the Optional loop there, so a new input added after it must
        /// move that bound.
        /// </summary>
        private const int InPlane = 0;
        private const int InShape = 1;
        private const int InCarat = 2;
        private const int InSizeX = 3;
        private const int InSizeY = 4;
        private const int InSizeZ = 5;
        private const int InMoveZ = 6;
        private const int InRotate90 = 7;
        private const int InJson = 8;
        private const int InMaterial = 9;

        /// <summary>
        /// Output indices follow the registration order in RegisterOutputParams. OutScheme is 6,
        /// the literal index the scheme is set on at the start of SolveInstance.
        /// </summary>
        private const int OutGem = 0;
        private const int OutMesh = 1;
        private const int OutCurve = 2;
        private const int OutDictionary = 3;
        private const int OutJson = 4;
        private const int OutSemantic = 5;
        private const int OutScheme = 6;

        public CenterStoneComponent()
          : base("Center Stone", "CenterStone",
              "Creates a gem from the Center Stone Reader JSON (and the value inputs on top of it). " +
              "Uses carat if provided, otherwise XYZ dimensions.",
              "Diamonds", "Gems") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddPlaneParameter("Plane", "Plane", "Base plane", GH_ParamAccess.item, Plane.WorldXY);
            pManager.AddTextParameter("Shape", "Shape", "Gem shape. Wired, it goes on top of the JSON input. Defaults to ROUND.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Size (ct)", "Size by Ct", "Gem size by carats. Wired, it goes on top of the JSON input.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Size X", "Size X", "Gem size X. Wired, it goes on top of the JSON input.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Size Y", "Size Y", "Gem size Y. Wired, it goes on top of the JSON input.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Size Z", "Size Z", "Gem size Z. Wired, it goes on top of the JSON input.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Move in Z", "MoveZ", "Move gem along the selected plane's Z axis by this distance. Wired, it goes on top of the JSON input.", GH_ParamAccess.item, 0.0);
            pManager.AddBooleanParameter("Rotate 90", "Rotate90", "Rotate gem 90 degrees. Wired, it goes on top of the JSON input.", GH_ParamAccess.item, false);
            pManager.AddGenericParameter("JSON", "JSON", "The center-stone record of the design: wire the JSON output of the Center Stone Reader. It sets the shape, the size, Move in Z and Rotate 90; the value inputs, when wired, go on top of it.", GH_ParamAccess.item);
            pManager.AddTextParameter("Material", "Material", "Gem material (compound): the Material output of the reader. Wired, it goes on top of the JSON input. Defaults to Diamond.", GH_ParamAccess.item);

            // Only the plane is required; leaving any other input unwired is normal
            // and isn't a runtime error.
            for (int i = 1; i <= InMaterial; i++)
                pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new Param_GemObject(), "Gem", "Gem", "Full gem object", GH_ParamAccess.item);
            pManager.AddMeshParameter("Gem Mesh", "Mesh", "Just a beautiful gem mesh", GH_ParamAccess.item);
            pManager.AddCurveParameter("Curve", "Crv", "Gem outline curve", GH_ParamAccess.item);
            pManager.AddGenericParameter("Dictionary", "Dict", "Gem values as dictionary", GH_ParamAccess.item);
            pManager.AddGenericParameter("JSON", "JSON", "The center-stone record as built: material, shape, size_ct, size_x/y/z, move_in_z, rotate_90 (and the gem properties the JSON input carries), with the same keys as the JSON input. A Panel shows it as JSON.", GH_ParamAccess.item);
            pManager.AddTextParameter("Semantic", "Semantic", "Semantic text description of the gem", GH_ParamAccess.item);
            pManager.AddTextParameter("Scheme", "Scheme", "JSON describing every field a center-stone record takes and its type (no values): wire into Capsule Info. It comes out even with nothing connected.", GH_ParamAccess.item);
        }

        /// <summary>
        /// Loading a saved component goes through ReaderIO.Read, which is handed base.Read.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader)
            => ArtisanGrasshopper.Components.Readers.Primary.ReaderIO.Read(this, reader, base.Read);

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Without a license the method returns before any output is set, the scheme included.
            if (!ArtisanLicense.Require(this)) return;

            // Scheme first: published even when the solve bails below.
            DA.SetData(6, ArtisanGrasshopper.Components.Util.RecordInput.Scheme(Gems.CenterStoneReaderComponent.SchemeJson, "center_stone", null));

            // Working values start at WorldXY, null, zero and false; anything found in neither the
            // inputs nor the JSON keeps these.
            Plane plane = Plane.WorldXY;
            string? shape = null, compound = null;
            double carat = 0, sizeX = 0, sizeY = 0, sizeZ = 0, moveInZ = 0;
            bool rotate90 = false;

            // Without a plane the solve stops here, and the scheme is the only output already set.
            if (!DA.GetData(InPlane, ref plane))
                return;

            // The center_stone record of the JSON input fills the values; the value
            // inputs, when wired, go on top of it.
            if (!ArtisanGrasshopper.Components.Util.RecordInput.Read(this, DA, InJson, null, out JObject? json, out _)) return;
            // The connector maps the JSON record to keys such as compound, shape, carat, sizeX,
            // moveInZ and rotate90. It can be null, and the ?. lookups below then treat every key
            // as absent.
            var connector = Gems.CenterStoneReaderComponent.BuildConnector(json);
            // For each value the wired input wins; the connector is consulted only when GetData
            // finds nothing.
            if (!DA.GetData(InMaterial, ref compound) && connector?.TryGetValue("compound", out var compVal) == true)
                compound = compVal?.ToString();
            if (!DA.GetData(InShape, ref shape) && connector?.TryGetValue("shape", out var shapeVal) == true)
                shape = shapeVal?.ToString();
            // A wired carat of 0 or less counts as unset, so it doesn't block the XYZ path.
            bool haveCarat = DA.GetData(InCarat, ref carat) && carat > 0;               // 0 = not set
            // With all three size inputs wired, the JSON carat is skipped so the wired sizes can
            // take effect. With only some wired, for example X and Y, the JSON carat still applies
            // and, being carat, wins over the sizes.
            bool sizesWired = Params.Input[InSizeX].SourceCount > 0 && Params.Input[InSizeY].SourceCount > 0 && Params.Input[InSizeZ].SourceCount > 0;
            // A JSON carat of 0 leaves haveCarat false, which lets the sizes decide.
            if (!haveCarat && !sizesWired && connector?.TryGetValue("carat", out var carVal) == true)
            {
                carat = Convert.ToDouble(carVal);
                haveCarat = carat > 0;
            }
            // Each size falls back to the JSON on its own, so a wired X can combine with JSON Y
            // and Z.
            bool haveX = DA.GetData(InSizeX, ref sizeX);
            if (!haveX && connector?.TryGetValue("sizeX", out var xVal) == true)
            { sizeX = Convert.ToDouble(xVal); haveX = true; }
            bool haveY = DA.GetData(InSizeY, ref sizeY);
            if (!haveY && connector?.TryGetValue("sizeY", out var yVal) == true)
            { sizeY = Convert.ToDouble(yVal); haveY = true; }
            bool haveZ = DA.GetData(InSizeZ, ref sizeZ);
            if (!haveZ && connector?.TryGetValue("sizeZ", out var zVal) == true)
            { sizeZ = Convert.ToDouble(zVal); haveZ = true; }
            // MoveZ and Rotate90 have registered defaults, so whether they are set is judged by a
            // wired source rather than by GetData. When unwired, the JSON value replaces the
            // default 0.0 or false.
            DA.GetData(InMoveZ, ref moveInZ);
            if (Params.Input[InMoveZ].SourceCount == 0 && connector?.TryGetValue("moveInZ", out var moveVal) == true)
                moveInZ = Convert.ToDouble(moveVal);
            DA.GetData(InRotate90, ref rotate90);
            if (Params.Input[InRotate90].SourceCount == 0 && connector?.TryGetValue("rotate90", out var rotVal) == true)
                rotate90 = Convert.ToBoolean(rotVal);

            // GemShape
            GemShape gemShape = GemShape.ROUND;
            // The shape is normalized before parsing: " pear shape " becomes "pear_shape", which
            // is then matched case-insensitively against the GemShape names. A blank or null shape
            // keeps ROUND with no message; an unknown name warns.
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
            // The compound gets the same normalization; a blank value keeps Diamond silently, and
            // an unknown name warns and falls back to Diamond.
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
            // Carat takes precedence over XYZ. XYZ needs all three sizes present and positive, so
            // a single zero drops to the 1 ct fallback: 6.5 × 6.5 × 0 gives a 1.0 ct gem.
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

            // The generator turns the proportioned gem into the gem object whose mesh, outline and
            // dictionary are read below.
            var gemGenerator = new GemGenerator();
            var gemObj = gemGenerator.GetGemObject(gem);

            // Move in Z, along the plane's own Z axis.
            if (moveInZ != 0)
            {
                // The move runs before the rotation. The rotation pivots on the plane's own
                // origin and Z axis, so the gem stays where the move put it.
                plane.Origin += plane.ZAxis * moveInZ;
            }

            // Optional Rotate 90, about the plane's own Z axis.
            if (rotate90)
            {
                // This rotates about the plane's Z axis through the plane's origin, so the gem
                // turns in place on its plane.
                Transform rotate = Transform.Rotation(Math.PI / 2.0, plane.ZAxis, plane.Origin);
                // The pivot is the plane's own origin on its own normal, so the origin stays put
                // and only the axes turn. A WorldXY X axis (1,0,0) ends as (0,1,0).
                plane.Transform(rotate);
            }

            // PlaneToPlane from WorldXY places the gem's native coords on the target plane.
            var transform = Transform.PlaneToPlane(Plane.WorldXY, plane);
            // The transform and the final plane are stored on the gem object before its mesh,
            // outline and dictionary are read below.
            gemObj.GemTransform = transform;
            gemObj.Plane = plane;

            // Outline on the plane.
            var curve = gemObj.GetCurve();
            // GetCurve can give null, and the Curve output is then set to null.
            if (curve != null)
            {
                // The outline is mapped in place with the same WorldXY-to-plane transform that the
                // gem stores.
                curve.Transform(Transform.PlaneToPlane(Plane.WorldXY, plane));
            }

            // This is serialized after GemTransform and Plane are set on the gem object.
            var dictionary = GemObjectSerializer.ToDictionary(gemObj);

            DA.SetData(OutGem, new GH_GemObject(gemObj));
            DA.SetData(OutMesh, gemObj.GetMesh());
            DA.SetData(OutCurve, curve);
            DA.SetData(OutDictionary, dictionary);

            // The text is built from the proportioned gem, not the placed object, so the plane,
            // the move and the rotation don't enter it.
            string semantic = ArtisanGrasshopper.Semantics.GetSemantics(gem);
            DA.SetData(OutSemantic, semantic);

            // Record as built: material, shape and the sizes actually used, moves and
            // rotation, then the gem property keys the JSON input carries.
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
            // Only scalar, non-null values under the reader's property keys are copied; objects,
            // arrays and null entries are left out. They are written after the built keys, so a
            // property key equal to a built key replaces that value.
            if (json != null)
            {
                foreach (string key in Gems.CenterStoneReaderComponent.PropertyKeys)
                {
                    if (json[key] is JValue prop && prop.Type != JTokenType.Null)
                        outCenter[key] = prop.Value;
                }
            }
            // The record is wrapped so that a Panel shows it as indented JSON.
            DA.SetData(OutJson, new GH_ParamsDictionary(outCenter));
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;
        protected override System.Drawing.Bitmap Icon => ArtisanGrasshopper.Properties.Resources.DIAMOND_CT;
        /// <summary>
        /// Saved definitions find the component by this GUID, so it has to stay the same.
        /// </summary>
        public override Guid ComponentGuid => new("a1b2c3d4-5e6f-7a8b-9c0d-1e2f3a4b5c6d");
    }
}
