/*
 * Builds a gem from a width or diameter and places it on a chosen plane. SolveInstance reads the
 * plane, shape, width and compound inputs. It rejects widths under 0.1 and maps the loosely typed
 * shape and compound values to enum members, with warnings and defaults. Gem supplies the
 * proportions, GemGenerator builds the object, and a world-to-plane transform positions it. The
 * gem object, mesh, curve, dictionary and semantic text are then written to the outputs in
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
    public class GemByWidthComponent : GH_Component
    {
        public GemByWidthComponent()
          : base("Gem", "Gem", "Creates a gem by Width", "Diamonds", "Gems")
        {
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddPlaneParameter("Plane", "Plane", "Base plane for gem", GH_ParamAccess.item, Plane.WorldXY);
            // Shape is generic so that an index or an enum name can be supplied; SolveInstance
            // resolves which one it is.
            pManager.AddGenericParameter("Shape", "Shape", "GemShape (index or name, e.g. 0 or ROUND)", GH_ParamAccess.item);
            // Index 1 is the Shape input just registered, so this index has to move if inputs are
            // reordered.
            pManager[1].Optional = true;
            pManager.AddNumberParameter("Width", "Width", "Width or diameter", GH_ParamAccess.item, 5.0);
            pManager.AddGenericParameter("Compound", "Compound", "GemCompound (index or name, e.g. 0 or Diamond)", GH_ParamAccess.item);
            pManager[3].Optional = true;
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            // SolveInstance writes outputs by index 0 to 4, which relies on this registration
            // order.
            pManager.AddParameter(new Param_GemObject(), "Gem", "Gem", "Full gem object", GH_ParamAccess.item);
            pManager.AddMeshParameter("Gem Mesh", "Mesh", "Just a beautiful gem mesh", GH_ParamAccess.item);
            pManager.AddCurveParameter("Curve", "Crv", "Gem outline curve", GH_ParamAccess.item);
            pManager.AddGenericParameter("Dictionary", "Dict", "Gem values as dictionary", GH_ParamAccess.item);
            pManager.AddTextParameter("Semantic", "Semantic", "Semantic text description of the gem", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // A failed license check ends the solve before any input is read.
            if (!ArtisanLicense.Require(this)) return;
            var generator = new GemGenerator();

            Plane plane = Plane.WorldXY;
            double width = 0;
            object inputShape = null;
            object inputCompound = null;

            if (!DA.GetData(0, ref plane)) return;
            // An unconnected shape is replaced by a boxed int 0, which is handled by the index
            // branch below.
            if (!DA.GetData(1, ref inputShape)) inputShape = 0;
            if (!DA.GetData(2, ref width)) return;
            if (!DA.GetData(3, ref inputCompound)) inputCompound = 0;

            // --- Validate width ---
            if (width < 0.1)
            {
                // Widths below 0.1 end the solve with an error: 0.05 is rejected and 0.1 is
                // accepted.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Width must be bigger than or equal to 0.1mm");
                return;
            }

            // --- Parse GemShape ---
            GemShape shape = GemShape.ROUND;
            int? shapeIndex = null;
            string shapeName = null;

            // Wrapped GH_ values are the usual case, while the plain int case handles the fallback
            // 0 set above. Decimal inputs go through Math.Round, which rounds halves to even, so
            // 1.5 gives 2 and 2.5 gives 2. Any other type sets neither variable.
            switch (inputShape)
            {
                case Grasshopper.Kernel.Types.GH_Integer gi: shapeIndex = gi.Value; break;
                case Grasshopper.Kernel.Types.GH_Number gn: shapeIndex = (int)Math.Round(gn.Value); break;
                case int iv: shapeIndex = iv; break;
                case double dv: shapeIndex = (int)Math.Round(dv); break;
                case Grasshopper.Kernel.Types.GH_String gs: shapeName = gs.Value; break;
                case string sv: shapeName = sv; break;
            }

            // A name is tried before an index. A whitespace-only string is treated as no name, so
            // it falls through to the unsupported-type warning.
            if (!string.IsNullOrWhiteSpace(shapeName))
            {
                // Trimming and turning hyphens and spaces into underscores, with case-insensitive
                // parsing, lets " x-y z " match an enum member named X_Y_Z.
                string normalized = shapeName.Trim().Replace("-", "_").Replace(" ", "_");
                // Numeric text such as "1" also parses, because Enum.TryParse accepts numbers.
                if (!Enum.TryParse(normalized, true, out shape))
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Invalid GemShape name: {shapeName}, defaulting to ROUND");
                    shape = GemShape.ROUND;
                }
            }
            else if (shapeIndex.HasValue)
            {
                // An undefined index produces only a warning, and the shape stays ROUND.
                if (Enum.IsDefined(typeof(GemShape), shapeIndex.Value))
                    shape = (GemShape)shapeIndex.Value;
                else
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Invalid GemShape index: {shapeIndex.Value}, defaulting to ROUND");
            }
            else
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Unsupported input type for Shape ({inputShape?.GetType().Name}), defaulting to ROUND");
            }

            // --- Parse GemCompound ---
            GemCompound compound = GemCompound.Diamond;
            int? compoundIndex = null;
            string compoundName = null;
            // Compound input is handled like Shape, but with no trailing else. An input of any
            // other type silently keeps Diamond.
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

            // Proportions are derived from shape, compound and width in world XY. The gem is
            // positioned afterwards through GemTransform and Plane.
            var gem = Gem.GetGemProportionByX(shape, compound, width);
            var gemObject = generator.GetGemObject(gem);
            // Maps world XY onto the chosen plane; the default WorldXY plane gives the identity
            // transform.
            var transform = Transform.PlaneToPlane(Plane.WorldXY, plane);
            gemObject.GemTransform = transform;
            gemObject.Plane = plane;

            Curve crv = gemObject.GetCurve();
            // When GetCurve returns null, the transform is skipped and the Curve output receives
            // null.
            if (crv != null)
            {
                crv.Transform(Transform.PlaneToPlane(Plane.WorldXY, plane));
            }
                
            var dictionary = GemObjectSerializer.ToDictionary(gemObject);

            DA.SetData(0, new GH_GemObject(gemObject));
            DA.SetData(1, gemObject.GetMesh());
            DA.SetData(2, crv);
            DA.SetData(3, dictionary);

            // The semantic text comes from the unplaced gem proportions rather than from
            // gemObject.
            string semantic = Semantics.GetSemantics(gem);
            DA.SetData(4, semantic);

        }

        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override Bitmap Icon => Properties.Resources.DIAMOND;

        /// <summary>
        /// This GUID must not change, or saved definitions will no longer resolve to this
        /// component.
        /// </summary>
        public override Guid ComponentGuid => new Guid("9ea887c6-938c-432e-884b-ef48f8646b80");
    }
}
