/*
 * Builds a gem from a carat weight and places it on a chosen plane. SolveInstance reads the plane,
 * shape, carat and compound inputs. It then turns the loosely typed shape and compound values into
 * enum members, warning and falling back to defaults where needed. Gem supplies proportions for
 * that weight, GemGenerator builds the gem object, and the object is given a world-to-plane
 * transform. The gem object, mesh, curve, dictionary and semantic text then go out in the order
 * the outputs were registered.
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
    public class GemByCaratComponent : GH_Component
    {
        public GemByCaratComponent()
          : base("Gem by Carat", "Gem Ct", "Creates a gem by weight (carat)", "Diamonds", "Gems")
        {
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddPlaneParameter("Plane", "Plane", "Base plane", GH_ParamAccess.item, Plane.WorldXY);
            // Shape is a generic input so that either a number or a name can be wired in;
            // SolveInstance does the interpretation.
            pManager.AddGenericParameter("Shape", "Shape", "GemShape (index or name, e.g. 0 or ROUND)", GH_ParamAccess.item);
            // Index 1 is the Shape input registered just above, so these indices must follow any
            // reordering of the inputs.
            pManager[1].Optional = true;
            pManager.AddNumberParameter("Carat", "Ct", "Weight in carats", GH_ParamAccess.item, 1.0);
            pManager.AddGenericParameter("Compound", "Compound", "GemCompound (index or name, e.g. 0 or Diamond)", GH_ParamAccess.item);
            pManager[3].Optional = true;
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            // The SetData indices in SolveInstance (0 to 4) match this registration order.
            pManager.AddParameter(new Param_GemObject(), "Gem", "Gem", "Full gem object", GH_ParamAccess.item);
            pManager.AddMeshParameter("Gem Mesh", "Mesh", "Just a beautiful gem mesh", GH_ParamAccess.item);
            pManager.AddCurveParameter("Curve", "Crv", "Gem outline curve", GH_ParamAccess.item);
            pManager.AddGenericParameter("Dictionary", "Dict", "Gem values as dictionary", GH_ParamAccess.item);
            pManager.AddTextParameter("Semantic", "Semantic", "Semantic text description of the gem", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // When the license check fails, the solve ends here and no outputs are set.
            if (!ArtisanLicense.Require(this)) return;
            var generator = new GemGenerator();

            Plane plane = Plane.WorldXY;
            double carat = 0;
            object inputShape = null;
            object inputCompound = null;

            if (!DA.GetData(0, ref plane)) return;
            // A missing shape becomes a boxed int 0, which then goes through the index path below.
            if (!DA.GetData(1, ref inputShape)) inputShape = 0;
            if (!DA.GetData(2, ref carat)) return;
            if (!DA.GetData(3, ref inputCompound)) inputCompound = 0;

            // --- Validate carat ---
            if (carat <= 0)
            {
                // A zero or negative weight stops the solve with an error, so none of the outputs
                // get data.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Carat must be greater than 0");
                return;
            }

            // --- Parse GemShape ---
            GemShape shape = GemShape.ROUND;
            int? shapeIndex = null;
            string shapeName = null;

            // Generic inputs usually arrive wrapped in GH_ types, while the bare int case catches
            // the fallback 0 set above. Math.Round rounds halves to even, so 2.5 becomes 2 and 3.5
            // becomes 4. Any other type leaves both shapeIndex and shapeName null.
            switch (inputShape)
            {
                case Grasshopper.Kernel.Types.GH_Integer gi: shapeIndex = gi.Value; break;
                case Grasshopper.Kernel.Types.GH_Number gn: shapeIndex = (int)Math.Round(gn.Value); break;
                case int iv: shapeIndex = iv; break;
                case double dv: shapeIndex = (int)Math.Round(dv); break;
                case Grasshopper.Kernel.Types.GH_String gs: shapeName = gs.Value; break;
                case string sv: shapeName = sv; break;
            }

            // A name takes priority over an index. A blank or whitespace-only string counts as no
            // name, and with no index it ends in the unsupported-type warning.
            if (!string.IsNullOrWhiteSpace(shapeName))
            {
                // Hyphens and spaces become underscores and TryParse ignores case, so " a-b c " is
                // tried as "a_b_c".
                string normalized = shapeName.Trim().Replace("-", "_").Replace(" ", "_");
                // Enum.TryParse also accepts numeric text, so a string such as "2" is read as that
                // enum value.
                if (!Enum.TryParse(normalized, true, out shape))
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Invalid GemShape name: {shapeName}, defaulting to ROUND");
                    shape = GemShape.ROUND;
                }
            }
            else if (shapeIndex.HasValue)
            {
                // An out-of-range index only warns and leaves the ROUND default in place.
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
            // Compound parsing follows the same rules as Shape, except that there is no final
            // else. An unsupported type therefore keeps Diamond without any warning.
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

            // The gem is computed from shape, compound and weight in world XY; placement happens
            // afterwards through GemTransform and Plane.
            var gem = Gem.GetGemProportionByCt(shape, compound, carat);
            var gemObject = generator.GetGemObject(gem);
            // This maps world XY onto the input plane; with the default WorldXY plane it is the
            // identity.
            var transform = Transform.PlaneToPlane(Plane.WorldXY, plane);
            gemObject.GemTransform = transform;
            gemObject.Plane = plane;

            Curve crv = gemObject.GetCurve();
            // GetCurve may return null; then nothing is transformed and null is sent to the Curve
            // output.
            if (crv != null)
            {
                crv.Transform(Transform.PlaneToPlane(Plane.WorldXY, plane));
            }
                
            var dictionary = GemObjectSerializer.ToDictionary(gemObject);

            DA.SetData(0, new GH_GemObject(gemObject));
            DA.SetData(1, gemObject.GetMesh());
            DA.SetData(2, crv);
            DA.SetData(3, dictionary);

            // The description is built from the proportion data in gem, not from the placed
            // gemObject.
            string semantic = Semantics.GetSemantics(gem);
            DA.SetData(4, semantic);

        }

        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override Bitmap Icon => Properties.Resources.DIAMOND_CT;

        /// <summary>
        /// This GUID must stay fixed so that saved definitions can find this component again.
        /// </summary>
        public override Guid ComponentGuid => new Guid("8e18f6b9-1b0c-4a24-9fb2-6e6f5c11e0aa");
    }
}
