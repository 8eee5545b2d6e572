/*
 * Builds a gem from explicit width, height and depth and places it on a chosen plane.
 * SolveInstance reads all six inputs, rejects any dimension under 0.1 and takes Shape as a plain
 * integer index. Compound is resolved from either an index or a name. Gem supplies proportions
 * from the three sizes and GemGenerator builds the object, which a world-to-plane transform then
 * positions. The gem object, mesh, curve, dictionary and semantic text are written out in
 * registration order.
 */
using Grasshopper.Kernel;
using Rhino.Geometry;
using ShapesKernel.Enums;
using ShapesKernel.Gems;
using ShapesKernel.Objects;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace ArtisanGrasshopper.Components
{
    public class GemByXYZComponent : GH_Component
    {
        public GemByXYZComponent()
          : base("Gem by XYZ", "Gem XYZ", "Creates a gem by Width (X), Height (Y) and Depth (Z)", "Diamonds", "Gems")
        {
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddPlaneParameter("Plane", "Plane", "Base plane", GH_ParamAccess.item, Plane.WorldXY);
            // Unlike the other gem components, Shape here is an integer index only, with a default
            // of 0, so names cannot be used.
            pManager.AddIntegerParameter("Shape", "Shape", "GemShape", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Width", "X", "Width or diameter", GH_ParamAccess.item, 1.0);
            pManager.AddNumberParameter("Height", "Y", "Height", GH_ParamAccess.item, 1.0);
            pManager.AddNumberParameter("Depth", "Z", "Depth", GH_ParamAccess.item, 0.6);
            pManager.AddGenericParameter("Compound", "Compound", "GemCompound (index or name, e.g. 0 or Diamond)", GH_ParamAccess.item);
            // Index 5 is the Compound input, the sixth one registered; it must follow any change
            // in input order.
            pManager[5].Optional = true;
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            // Output indices 0 to 4 used in SolveInstance depend on this order.
            pManager.AddParameter(new Param_GemObject(), "Gem", "Gem", "Full gem object", GH_ParamAccess.item);
            pManager.AddMeshParameter("Gem Mesh", "Mesh", "Just a beautiful gem mesh", GH_ParamAccess.item);
            pManager.AddCurveParameter("Curve", "Crv", "Gem outline curve", GH_ParamAccess.item);
            pManager.AddGenericParameter("Dictionary", "Dict", "Gem values as dictionary", GH_ParamAccess.item);
            pManager.AddTextParameter("Semantic", "Semantic", "Semantic text description of the gem", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Nothing is read or produced when the license check fails.
            if (!ArtisanLicense.Require(this)) return;
            var generator = new GemGenerator();

            Plane plane = Plane.WorldXY;
            double width = 0;
            double height = 0;
            double depth = 0;
            int inpuShape = 0;
            object inputCompound = null;

            if (!DA.GetData(0, ref plane)) return;
            // Shape has no fallback here: if GetData fails, the solve returns without output.
            if (!DA.GetData(1, ref inpuShape)) return;
            if (!DA.GetData(2, ref width)) return;
            if (!DA.GetData(3, ref height)) return;
            if (!DA.GetData(4, ref depth)) return;
            // A missing compound becomes a boxed int 0 and is resolved through the index branch.
            if (!DA.GetData(5, ref inputCompound)) inputCompound = 0;

            // --- Validate dimensions ---
            if (width < 0.1 || height < 0.1 || depth < 0.1)
            {
                // Each of the three sizes must be at least 0.1. For example, 5, 5 and 0.05 fails
                // because of the depth.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "All dimensions must be bigger than or equal to 0.1mm");
                return;
            }

            // --- Parse GemShape ---
            GemShape shape = GemShape.ROUND;
            // An undefined index silently keeps ROUND, with no warning.
            if (Enum.IsDefined(typeof(GemShape), inpuShape))
                shape = (GemShape)inpuShape;

            // --- Parse GemCompound ---
            GemCompound compound = GemCompound.Diamond;
            int? compoundIndex = null;
            string compoundName = null;
            // A GH_Number compound is rounded half-to-even, so 0.5 becomes 0. A type not listed
            // here leaves Diamond in place without a warning.
            switch (inputCompound)
            {
                case Grasshopper.Kernel.Types.GH_Integer gi: compoundIndex = gi.Value; break;
                case Grasshopper.Kernel.Types.GH_Number gn: compoundIndex = (int)Math.Round(gn.Value); break;
                case int iv: compoundIndex = iv; break;
                case double dv: compoundIndex = (int)Math.Round(dv); break;
                case Grasshopper.Kernel.Types.GH_String gs: compoundName = gs.Value; break;
                case string sv: compoundName = sv; break;
            }

            if (!string.IsNullOrWhiteSpace(compoundName))
            {
                // Spaces and hyphens become underscores before the case-insensitive parse; numeric
                // text such as "1" is also accepted by TryParse.
                string normalized = compoundName.Trim().Replace("-", "_").Replace(" ", "_");
                if (!Enum.TryParse(normalized, true, out compound))
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Invalid GemCompound name: {compoundName}, defaulting to Diamond");
                    compound = GemCompound.Diamond;
                }
            }
            else if (compoundIndex.HasValue)
            {
                if (Enum.IsDefined(typeof(GemCompound), compoundIndex.Value))
                    compound = (GemCompound)compoundIndex.Value;
                else
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Invalid GemCompound index: {compoundIndex.Value}, defaulting to Diamond");
            }

            // The gem is built in world XY from the three sizes, then placed through GemTransform
            // and Plane.
            var gem = Gem.GetGemProportionByXYZ(shape, compound, width, height, depth);
            var gemObject = generator.GetGemObject(gem);
            var transform = Transform.PlaneToPlane(Plane.WorldXY, plane);
            gemObject.GemTransform = transform;
            gemObject.Plane = plane;

            Curve crv = gemObject.GetCurve();
            // A null curve is passed through untouched to the Curve output.
            if (crv != null)
            {
                crv.Transform(Transform.PlaneToPlane(Plane.WorldXY, plane));
            }
                
            var dictionary = GemObjectSerializer.ToDictionary(gemObject);

            DA.SetData(0, new GH_GemObject(gemObject));
            DA.SetData(1, gemObject.GetMesh());
            DA.SetData(2, crv);
            DA.SetData(3, dictionary);

            string semantic = Semantics.GetSemantics(gem);
            DA.SetData(4, semantic);

        }

        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override Bitmap Icon => Properties.Resources.DIAMOND_XYZ;

        /// <summary>
        /// This GUID must remain unchanged so that saved files keep linking to this component.
        /// </summary>
        public override Guid ComponentGuid => new Guid("f5c4a6f2-1e6f-4a1c-8c9f-8f47c65a5d11");
    }
}
