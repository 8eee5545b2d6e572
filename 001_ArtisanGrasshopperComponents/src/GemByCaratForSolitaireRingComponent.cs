/*
 * Builds a gem sized by carat weight and lifts it onto the top of a ring of the given diameter.
 * SolveInstance reads the ring inputs, merges an optional connector dictionary with the individual
 * shape, carat and compound inputs (wired inputs win), and resolves shape and compound from an
 * index or a name, falling back to ROUND and Diamond with a warning. Gem and GemGenerator then
 * supply the proportions and the gem object. The object is placed on a plane raised by diameter /
 * 2 + distance, plus the amount that brings the mesh's lowest point up onto it. The object, mesh,
 * outline curve, dictionary and semantic text are then output in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using ShapesKernel.Enums;
using ShapesKernel.Gems;
using ShapesKernel.Objects;

namespace ArtisanGrasshopper.Components
{
    public class GemByCaratForSolitaireRingComponent : GH_Component
    {
        public GemByCaratForSolitaireRingComponent() : base(
            "Gem by Carat for Solitaire Rings",
            "Gem Ct Solitaire",
            "Creates a gem by weight (carat) placed on a solitaire ring: the base XY plane is moved up in Z by (Diameter / 2) + Distance",
            "Diamonds", "Gems")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // The default matches the Ring Extrude components; only half of this value is used to
            // raise the gem plane.
            pManager.AddNumberParameter("Diameter", "Diameter", "Ring diameter", GH_ParamAccess.item, 16.92);
            pManager.AddNumberParameter("Distance", "Distance", "Distance from the ring surface to the gem plane", GH_ParamAccess.item, 0.0);
            pManager.AddGenericParameter("Shape", "Shape", "GemShape (index or name, e.g. 0 or ROUND)", GH_ParamAccess.item);
            // Optional flags are set by registration index: 2 is Shape, 4 is Compound and 5 is
            // Connector, and SolveInstance reads inputs by the same indices, so reordering inputs
            // must update all of them.
            pManager[2].Optional = true;
            pManager.AddNumberParameter("Carat", "Ct", "Weight in carats", GH_ParamAccess.item, 1.0);
            pManager.AddGenericParameter("Compound", "Compound", "GemCompound (index or name, e.g. 0 or Diamond)", GH_ParamAccess.item);
            pManager[4].Optional = true;
            pManager.AddGenericParameter("Connector", "Connector", "Dictionary from a Reader Connector output (shape, carat, compound). Individual inputs override.", GH_ParamAccess.item);
            pManager[5].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // Output order here fixes the SetData indices 0 to 4 used at the end of SolveInstance.
            pManager.AddParameter(new Param_GemObject(), "Gem", "Gem", "Full gem object", GH_ParamAccess.item);
            pManager.AddMeshParameter("Gem Mesh", "Mesh", "Just a beautiful gem mesh", GH_ParamAccess.item);
            pManager.AddCurveParameter("Curve", "Crv", "Gem outline curve", GH_ParamAccess.item);
            pManager.AddGenericParameter("Dictionary", "Dict", "Gem values as dictionary", GH_ParamAccess.item);
            pManager.AddTextParameter("Semantic", "Semantic", "Semantic text description of the gem", GH_ParamAccess.item);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {

            if (!ArtisanLicense.Require(this)) return;

            GemGenerator generator = new GemGenerator();

            double diameter = 0.0;
            double distance = 0.0;
            double carat = 0.0;

            object shapeInput = null;
            object compoundInput = null;

            if (!DA.GetData(0, ref diameter)) return;
            if (!DA.GetData(1, ref distance)) return;

            // Optional Connector (input 5) — provides shape, carat and compound as defaults.
            // Individual inputs (Shape, Carat, Compound) always take priority when connected.
            Dictionary<string, object> connData = null;
            GH_ObjectWrapper connWrap = null;
            // Only a wrapper holding a Dictionary<string, object> is used; any other connector
            // value is ignored without a message, leaving connData null.
            if (DA.GetData(5, ref connWrap) && connWrap?.Value is Dictionary<string, object> connDict)
                connData = connDict;

            // When Shape is unwired, the connector's "shape" entry is used if present, otherwise
            // the boxed int 0, which then goes down the index path below.
            if (!DA.GetData(2, ref shapeInput))
                shapeInput = connData != null && connData.TryGetValue("shape", out var cs) ? cs : (object)0;

            // Carat has a default of 1.0, so GetData usually succeeds even when nothing is wired;
            // the SourceCount check below is what lets a connector value replace that default.
            if (!DA.GetData(3, ref carat)) carat = 1.0;
            // Connector carat overrides default but not an explicit input
            if (Params.Input[3].SourceCount == 0 && connData != null && connData.TryGetValue("carat", out var cc))
                carat = Convert.ToDouble(cc);

            if (!DA.GetData(4, ref compoundInput))
                compoundInput = connData != null && connData.TryGetValue("compound", out var cp) ? cp : (object)0;

            // This check runs after the connector merge, so a connector carat of 0 or less is
            // rejected too.
            if (carat <= 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Carat must be greater than 0");
                return;
            }

            // Example: diameter 16.92 and distance 0.5 give an origin at z = 8.46 + 0.5 = 8.96.
            Plane basePlane = Plane.WorldXY;
            basePlane.Origin = new Point3d(0, 0, diameter / 2 + distance);

            GemShape shape = GemShape.ROUND;
            int? shapeWarnIndex = null;
            string shapeName = null;

            // Numeric inputs become an index (2.6 rounds to 3), and text becomes a name. Any other
            // type, including null, leaves both unset and reaches the unsupported-type warning.
            if (shapeInput is GH_Integer shapeInt) shapeWarnIndex = shapeInt.Value;
            else if (shapeInput is GH_Number shapeNum) shapeWarnIndex = (int)Math.Round(shapeNum.Value);
            else if (shapeInput is int si) shapeWarnIndex = si;
            else if (shapeInput is double sd) shapeWarnIndex = (int)Math.Round(sd);
            else if (shapeInput is GH_String shapeStr) shapeName = shapeStr.Value;
            else if (shapeInput is string shapeText) shapeName = shapeText;

            // A name takes precedence over an index when both could apply.
            if (!string.IsNullOrWhiteSpace(shapeName))
            {
                // Dashes and spaces become underscores and the parse ignores case, so "
                // pear-shape" is tried as "pear_shape".
                string normalized = shapeName.Trim().Replace("-", "_").Replace(" ", "_");
                if (!Enum.TryParse(normalized, true, out shape))
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Invalid GemShape name: {shapeName}, defaulting to ROUND");
                    // A failed TryParse writes the enum's default into the out variable, so ROUND
                    // is set again explicitly.
                    shape = GemShape.ROUND;
                }
            }
            else if (shapeWarnIndex.HasValue)
            {
                // IsDefined keeps out-of-range integers from being cast into an enum value that
                // has no member.
                if (Enum.IsDefined(typeof(GemShape), shapeWarnIndex.Value))
                    shape = (GemShape)shapeWarnIndex.Value;
                else
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Invalid GemShape index: {shapeWarnIndex.Value}, defaulting to ROUND");
            }
            else
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Unsupported input type for Shape ({shapeInput?.GetType().Name}), defaulting to ROUND");
            }

            // Compound resolution mirrors the Shape logic, except that an unsupported input type
            // keeps Diamond without any warning.
            GemCompound compound = GemCompound.Diamond;
            int? compoundWarnIndex = null;
            string compoundName = null;

            if (compoundInput is GH_Integer cmpInt) compoundWarnIndex = cmpInt.Value;
            else if (compoundInput is GH_Number cmpNum) compoundWarnIndex = (int)Math.Round(cmpNum.Value);
            else if (compoundInput is int ci) compoundWarnIndex = ci;
            else if (compoundInput is double cd) compoundWarnIndex = (int)Math.Round(cd);
            else if (compoundInput is GH_String cmpStr) compoundName = cmpStr.Value;
            else if (compoundInput is string cmpText) compoundName = cmpText;

            if (!string.IsNullOrWhiteSpace(compoundName))
            {
                string normalized = compoundName.Trim().Replace("-", "_").Replace(" ", "_");
                if (!Enum.TryParse(normalized, true, out compound))
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Invalid GemCompound name: {compoundName}, defaulting to Diamond");
                    compound = GemCompound.Diamond;
                }
            }
            else if (compoundWarnIndex.HasValue)
            {
                if (Enum.IsDefined(typeof(GemCompound), compoundWarnIndex.Value))
                    compound = (GemCompound)compoundWarnIndex.Value;
                else
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Invalid GemCompound index: {compoundWarnIndex.Value}, defaulting to Diamond");
            }

            Gem gemProportion = Gem.GetGemProportionByCt(shape, compound, carat);
            var gemObject = generator.GetGemObject(gemProportion);
            var defaultProportion = Gem.GetDefaultProportion(shape, compound);
            double gemCentralHeight = gemProportion.SizeZ * defaultProportion.SizeZ;

            // Example: if the mesh's lowest z is -2.1, outZ is 2.1 and the plane origin rises from
            // 8.96 to 11.06, so the gem's bottom rests on the raised plane.
            var bb = gemObject.GetMesh().GetBoundingBox(true);
            double outZ = -bb.Min.Z;
            basePlane.Translate(new Vector3d(0, 0, outZ));
            // PlaneToPlane from WorldXY maps the gem's local geometry onto basePlane; the same
            // mapping is applied to the curve below.
            Transform gemTransform = Transform.PlaneToPlane(Plane.WorldXY, basePlane);
            gemObject.GemTransform = gemTransform;
            gemObject.Plane = basePlane;

            Curve c = gemObject.GetCurve();
            // A null outline curve is not transformed and is output as null.
            if (c != null)
            {
                c.Transform(Transform.PlaneToPlane(Plane.WorldXY, basePlane));
            }

            // Serialization happens after GemTransform and Plane are assigned.
            var dict = GemObjectSerializer.ToDictionary(gemObject);

            DA.SetData(0, new GH_GemObject(gemObject));
            DA.SetData(1, gemObject.GetMesh());
            DA.SetData(2, c);
            DA.SetData(3, dict);

            string semanticText = Semantics.GetSemantics(gemProportion);
            DA.SetData(4, semanticText);
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.DIAMOND_SOLITAIRE;

        /// <summary>
        /// Grasshopper identifies the component in saved definitions by this Guid, so changing it
        /// breaks existing files.
        /// </summary>
        public override Guid ComponentGuid => new Guid("3f7c2a91-5d84-4e2b-9a16-7c0e1d2f4b88");

        public override GH_Exposure Exposure => GH_Exposure.secondary;

    }
}
