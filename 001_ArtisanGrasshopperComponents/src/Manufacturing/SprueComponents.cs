/*
 * Builds casting sprue meshes in Grasshopper, with four components that follow the same path: a
 * license check, then an Enable switch that is off by default, then input reads into a
 * ShapesKernel model, then a kernel object whose Compute fills a mesh array or a result, then the
 * outputs. Input indices are fixed by registration order, and SolveInstance reads them by the same
 * numbers, so adding or moving an input shifts every later GetData call. The curve sprue takes a
 * piece mesh and an optional frame curve. The external frame takes the union box of any geometry,
 * and the tree takes a base point and contact points. The helix can hang duplicated pieces, and
 * SprueInstances.Place turns its sources and transforms into meshes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using ArtisanGrasshopper.Properties;
using ShapesKernel.Models;
using ShapesKernel.Objects;

namespace ArtisanGrasshopper.Components.Manufacturing
{
    /// <summary>
    /// Builds a frame sprue around one piece mesh, along a connected curve or along a silhouette
    /// generated from the piece, and returns the meshes and the curve it used.
    /// </summary>
    public class SprueCurveComponent : GH_Component
    {
        public SprueCurveComponent()
          : base("Sprue Curve", "Sprue Curve", "Creates a perimeter frame sprue around a piece, with connections to the piece and an injection pipe",
              "Manufacturing", "Sprues")
        { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // This instance only supplies default values for the inputs, so the defaults shown on
            // the component match the model's own property defaults.
            SprueCurve defaults = new SprueCurve();
            pManager.AddBooleanParameter("Enable", "Enable", "Enable this sprue", GH_ParamAccess.item, false);
            pManager.AddMeshParameter("Piece", "Piece", "Piece mesh the frame goes around", GH_ParamAccess.item);
            pManager.AddCurveParameter("Perimeter", "Perimeter",
                "Frame curve (optional: the piece silhouette offset by Offset is used when empty)", GH_ParamAccess.item);
            // Index 2 is Perimeter; it is optional, so an unconnected input leaves the curve null
            // and SolveInstance falls back to the silhouette.
            pManager[2].Optional = true;
            // Offset and Smooth are described as affecting only the generated perimeter, and the
            // silhouette call below reads them from the model.
            pManager.AddNumberParameter("Offset", "Offset",
                "Distance from the piece silhouette to the frame (default perimeter only)", GH_ParamAccess.item, defaults.Offset);
            pManager.AddIntegerParameter("Smooth", "Smooth", "Smoothing of the default perimeter", GH_ParamAccess.item, defaults.Smooth);
            pManager.AddNumberParameter("Width", "W", "Frame section width", GH_ParamAccess.item, defaults.Width);
            pManager.AddNumberParameter("Height", "H", "Frame section height", GH_ParamAccess.item, defaults.Height);
            pManager.AddIntegerParameter("Connection Count", "Conns",
                "Number of connections from the frame to the piece", GH_ParamAccess.item, defaults.ConnectionCount);
            pManager.AddNumberParameter("Connection Diameter", "ConnD",
                "Connection diameter at the piece", GH_ParamAccess.item, defaults.ConnectionObjectDiameter);
            pManager.AddNumberParameter("Connection Inside", "ConnIn",
                "How far the connections enter the piece", GH_ParamAccess.item, defaults.ConnectionInside);
            // Symmetry is entered as text and parsed into SprueSymmetryMode in SolveInstance; text
            // that does not parse keeps the model default.
            pManager.AddTextParameter("Symmetry", "Sym",
                "Connection symmetry: NONE, X, Y, QUAD", GH_ParamAccess.item, defaults.Symmetry.ToString());
            pManager.AddNumberParameter("Injection Diameter", "InjD",
                "Injection pipe external diameter", GH_ParamAccess.item, defaults.InjectionExternalDiameter);
            pManager.AddNumberParameter("Injection Length", "InjL",
                "Injection pipe length", GH_ParamAccess.item, defaults.InjectionLength);
            pManager.AddNumberParameter("Injection Inside", "InjIn",
                "How far the injection pipe enters the frame", GH_ParamAccess.item, defaults.InjectionInside);
            pManager.AddNumberParameter("Injection Position", "InjPos",
                "Position of the injection pipe along the frame (0-1)", GH_ParamAccess.item, defaults.InjectionPosition);
            pManager.AddNumberParameter("Injection Rotation", "InjRot",
                "Injection pipe rotation (degrees)", GH_ParamAccess.item, defaults.InjectionRotation);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Meshes", "Meshes", "Frame, connections and injection pipe", GH_ParamAccess.list);
            // Returns the connected curve when one was given, and otherwise the generated
            // silhouette, so the silhouette can be inspected or reused.
            pManager.AddCurveParameter("Perimeter", "Perimeter", "The frame curve actually used", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // When the license check fails, the method returns before any output is set.
            if (!ArtisanLicense.Require(this)) return;
            bool enable = false;
            DA.GetData(0, ref enable);
            // Enable defaults to false, so a newly placed component produces nothing until it is
            // switched on.
            if (!enable) return;

            Mesh piece = null;
            // GetData returns false when nothing is connected; a null or invalid mesh also stops
            // the solve with a warning.
            if (!DA.GetData(1, ref piece) || piece == null || !piece.IsValid)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "A valid piece mesh is required.");
                return;
            }

            Curve perimeter = null;
            // The return value is ignored on purpose: a null curve here is the signal to build the
            // silhouette below.
            DA.GetData(2, ref perimeter);

            SprueCurve model = new SprueCurve();
            // These two locals are reused for every read. Each assignment is guarded by its
            // GetData result, so a failed read never copies the value left over from the previous
            // input into the model.
            double number = 0;
            int number2 = 0;
            if (DA.GetData(3, ref number)) model.Offset = number;
            if (DA.GetData(4, ref number2)) model.Smooth = number2;
            if (DA.GetData(5, ref number)) model.Width = number;
            if (DA.GetData(6, ref number)) model.Height = number;
            if (DA.GetData(7, ref number2)) model.ConnectionCount = number2;
            if (DA.GetData(8, ref number)) model.ConnectionObjectDiameter = number;
            if (DA.GetData(9, ref number)) model.ConnectionInside = number;
            string symmetry = null;
            // The null-conditional Trim handles a null string, and TryParse ignores case. For
            // example, " quad " becomes "quad" and parses when the enum has a member of that name.
            // Anything unparsable leaves Symmetry unchanged.
            if (DA.GetData(10, ref symmetry) && Enum.TryParse(symmetry?.Trim(), true, out SprueSymmetryMode mode)) model.Symmetry = mode;
            if (DA.GetData(11, ref number)) model.InjectionExternalDiameter = number;
            if (DA.GetData(12, ref number)) model.InjectionLength = number;
            if (DA.GetData(13, ref number)) model.InjectionInside = number;
            if (DA.GetData(14, ref number)) model.InjectionPosition = number;
            if (DA.GetData(15, ref number)) model.InjectionRotation = number;

            // The silhouette uses Offset, Smooth and Height from the model, so all model reads
            // must happen before this block.
            if (perimeter == null)
            {
                perimeter = SprueCurveObject.SilhouetteCurve(piece, model.Offset, model.Smooth, model.Height);
                if (perimeter == null)
                {
                    // When no silhouette can be built and no curve is connected, the solve has no
                    // frame to work with, so it stops here.
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Could not build the piece silhouette; connect a Perimeter curve.");
                    return;
                }
            }

            Mesh[] meshes;
            try
            {
                // The typed nulls match the constructor parameters of type IList<double> and
                // IList<Point3d>; nothing is supplied for either list.
                SprueCurveObject sprue = new SprueCurveObject(perimeter, piece, model, (IList<double>)null, (IList<Point3d>)null);
                // A false result and a null array are both treated as failure, so the outputs are
                // only set when there is a mesh array.
                if (!sprue.Compute(out meshes) || meshes == null)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Could not compute the curve sprue.");
                    return;
                }
            }
            catch (Exception exception)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, exception.Message);
                return;
            }

            // Writes the meshes first and then the perimeter, matching the output order registered
            // above.
            DA.SetDataList(0, meshes);
            DA.SetData(1, perimeter);
            Message = "Sprue Curve";
        }

        /// <summary>
        /// Secondary exposure places the component in the second group of its panel.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.secondary;
        protected override System.Drawing.Bitmap Icon => Resources.PRINTING_SPRUE_CURVE;
        /// <summary>
        /// Saved definitions find the component by this GUID, so changing it would break existing
        /// files.
        /// </summary>
        public override Guid ComponentGuid => new Guid("A3F0C6B2-7E14-4D58-9B2A-5C1E8F7D3A63");
    }

    /// <summary>
    /// Frames the combined bounding box of any number of pieces with a wire frame plus side and end
    /// connectors, and returns the meshes and the frame curve.
    /// </summary>
    public class SprueExternalFrameComponent : GH_Component
    {
        public SprueExternalFrameComponent()
          : base("Sprue External Frame", "Sprue External Frame", "Creates an external frame sprue around the pieces: a rounded wire frame grown from their bounding box, with connectors along the sides and at the ends",
              "Manufacturing", "Sprues")
        { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Used only to seed input defaults from the model's property values.
            SprueExternalFrame model = new SprueExternalFrame();
            pManager.AddBooleanParameter("Enable", "Enable", "Enable this sprue", GH_ParamAccess.item, false);
            // Takes any geometric goo, because only each item's bounding box is used.
            pManager.AddGeometryParameter("Pieces", "Pieces",
                "Pieces the frame goes around (meshes, breps or any geometry: their combined bounding box is framed)",
                GH_ParamAccess.list);
            pManager.AddNumberParameter("Margin", "Margin",
                "Distance from the pieces' bounding box to the frame", GH_ParamAccess.item, model.Margin);
            pManager.AddNumberParameter("Corner Radius", "Corner",
                "Radius of the frame corners", GH_ParamAccess.item, model.CornerRadius);
            pManager.AddNumberParameter("Frame Diameter", "FrameD",
                "Diameter of the frame wire", GH_ParamAccess.item, model.FrameDiameter);
            pManager.AddNumberParameter("Move Z", "MoveZ",
                "Vertical shift of the frame from the pieces' mid height", GH_ParamAccess.item, model.MoveZ);
            // The default is a literal 0 rather than a model value, because 0 is resolved in
            // SolveInstance to the number of valid pieces.
            pManager.AddIntegerParameter("Connector Count", "ConnN",
                "Connectors along each long side (0 = one per piece)", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Connector Separation", "ConnSep",
                "Distance between consecutive side connectors", GH_ParamAccess.item, model.ConnectorSeparation);
            pManager.AddNumberParameter("Connector Diameter", "ConnD",
                "Diameter of the connectors", GH_ParamAccess.item, model.ConnectorDiameter);
            pManager.AddNumberParameter("Connector Length", "ConnL",
                "Length of the side connectors from the frame into the pieces", GH_ParamAccess.item, model.ConnectorLength);
            pManager.AddNumberParameter("Side Offset A", "SideA",
                "Shift of the connectors along the first long side", GH_ParamAccess.item, model.SideOffsetA);
            pManager.AddNumberParameter("Side Offset B", "SideB",
                "Shift of the connectors along the second long side", GH_ParamAccess.item, model.SideOffsetB);
            pManager.AddBooleanParameter("End Connectors", "Ends",
                "Add a connector at each end of the frame", GH_ParamAccess.item, model.EndConnectors);
            pManager.AddNumberParameter("End Connector Length", "EndL",
                "Length of the end connectors", GH_ParamAccess.item, model.EndConnectorLength);
            pManager.AddNumberParameter("End Offset A", "EndA",
                "Shift of the connector at the first end", GH_ParamAccess.item, model.EndOffsetA);
            pManager.AddNumberParameter("End Offset B", "EndB",
                "Shift of the connector at the second end", GH_ParamAccess.item, model.EndOffsetB);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Meshes", "Meshes", "Frame and connector meshes", GH_ParamAccess.list);
            pManager.AddCurveParameter("Perimeter", "Perimeter", "The frame curve", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;
            bool enable = false;
            DA.GetData(0, ref enable);
            if (!enable) return;

            // The whole list is read, and items without usable bounds are filtered out in the loop
            // below.
            List<IGH_GeometricGoo> pieces = new List<IGH_GeometricGoo>();
            DA.GetDataList(1, pieces);
            // Starts from the invalid Empty box, so the first valid box that is unioned in defines
            // the extent.
            BoundingBox bounds = BoundingBox.Empty;
            int count = 0;
            foreach (IGH_GeometricGoo piece in pieces)
            {
                // A null item gets an Empty box, so it fails the validity test and is skipped like
                // any other invalid bounds.
                BoundingBox bounds2 = piece != null ? piece.Boundingbox : BoundingBox.Empty;
                if (!bounds2.IsValid) continue;
                bounds.Union(bounds2);
                // Counts only the pieces that contributed a valid box. For example, with three
                // items of which one is null, count ends at 2.
                count++;
            }
            // Covers both an empty list and a list where every item was skipped.
            if (count == 0 || !bounds.IsValid)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "At least one piece is required.");
                return;
            }

            SprueExternalFrame model = new SprueExternalFrame();
            double number = 0;
            int number2 = 0;
            // Holds the End Connectors boolean; the guarded read below keeps the model default
            // when the read fails.
            bool flag = false;
            if (DA.GetData(2, ref number)) model.Margin = number;
            if (DA.GetData(3, ref number)) model.CornerRadius = number;
            if (DA.GetData(4, ref number)) model.FrameDiameter = number;
            if (DA.GetData(5, ref number)) model.MoveZ = number;
            // A positive input wins; zero, a negative value or a failed read falls back to the
            // piece count. With 4 valid pieces, an input of 0 gives 4, an input of 3 gives 3, and
            // an input of -1 gives 4.
            model.ConnectorCount = DA.GetData(6, ref number2) && number2 > 0 ? number2 : count;
            if (DA.GetData(7, ref number)) model.ConnectorSeparation = number;
            if (DA.GetData(8, ref number)) model.ConnectorDiameter = number;
            if (DA.GetData(9, ref number)) model.ConnectorLength = number;
            if (DA.GetData(10, ref number)) model.SideOffsetA = number;
            if (DA.GetData(11, ref number)) model.SideOffsetB = number;
            if (DA.GetData(12, ref flag)) model.EndConnectors = flag;
            if (DA.GetData(13, ref number)) model.EndConnectorLength = number;
            if (DA.GetData(14, ref number)) model.EndOffsetA = number;
            if (DA.GetData(15, ref number)) model.EndOffsetB = number;

            Mesh[] meshes;
            // Declared outside the try block because its PerimeterCurve is read after the block.
            SprueExternalFrameObject sprue;
            try
            {
                sprue = new SprueExternalFrameObject(bounds, model);
                // An empty array is also rejected here, unlike the curve sprue, which only checks
                // for null.
                if (!sprue.Compute(out meshes) || meshes == null || meshes.Length == 0)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Could not compute the external frame. Check that the pieces span a valid box.");
                    return;
                }
            }
            catch (ArgumentException exception)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, exception.Message);
                return;
            }

            DA.SetDataList(0, meshes);
            // The frame curve comes from the computed object, so it reflects whatever outline
            // Compute built from the box and model.
            DA.SetData(1, sprue.PerimeterCurve);
            // Shows the mesh count on the component, for example "5 meshes".
            Message = $"{meshes.Length} meshes";
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;
        protected override System.Drawing.Bitmap Icon => Resources.PRINTING_EXTERNAL_FRAMES;
        public override Guid ComponentGuid => new Guid("6E2B9C41-8D3F-4A75-B1E6-2F7C0D5A9E18");
    }

    /// <summary>
    /// Grows a sprue tree from a base point to a list of contact points, using diameters and a
    /// height read from plain number inputs.
    /// </summary>
    public class SprueExternalTreeComponent : GH_Component
    {
        public SprueExternalTreeComponent()
          : base("Sprue External Tree", "Sprue External Tree", "Creates an external sprue tree from a base point and contact points",
              "Manufacturing", "Sprues")
        { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddBooleanParameter("Enable", "Enable", "Enable this sprue tree", GH_ParamAccess.item, false);
            // Enable is optional and defaults to false, so the component stays idle until it is
            // set.
            pManager[0].Optional = true;
            // Point3d.Unset is the default, so an unconnected base point can be recognised in
            // SolveInstance.
            pManager.AddPointParameter("Base Point", "Pt1", "Base point for the sprue tree", GH_ParamAccess.item, Point3d.Unset);
            pManager[1].Optional = true;
            // Contacts are required; SolveInstance also rejects an empty list.
            pManager.AddPointParameter("Contact Points", "Contacts", "Contact points for branches", GH_ParamAccess.list);
            // These literal defaults are repeated in the SolveInstance locals, so a change to one
            // set should be made in both places.
            pManager.AddNumberParameter("Height", "H", "Tree height", GH_ParamAccess.item, 20);
            pManager[3].Optional = true;
            pManager.AddNumberParameter("Top Diameter", "Top", "Top diameter", GH_ParamAccess.item, 3);
            pManager[4].Optional = true;
            pManager.AddNumberParameter("Bottom Diameter", "Bottom", "Bottom diameter", GH_ParamAccess.item, 5);
            pManager[5].Optional = true;
            pManager.AddNumberParameter("Branch Trunk Diameter", "Trunk", "Branch trunk diameter", GH_ParamAccess.item, 2);
            pManager[6].Optional = true;
            pManager.AddNumberParameter("Branch Contact Diameter", "Contact", "Branch contact diameter", GH_ParamAccess.item, 0.8);
            pManager[7].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Meshes", "Meshes", "Resulting meshes", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;
            bool enable = false;
            Point3d basePt = Point3d.Unset;
            List<Point3d> contacts = new List<Point3d>();

            // These initial values only remain in effect when the matching GetData call fails;
            // otherwise the input defaults registered above overwrite them.
            double number = 20;
            double number2 = 3;
            double number3 = 5;
            double number4 = 2;
            double number5 = 0.8;

            DA.GetData(0, ref enable);
            if (!enable) return;
            // The return value is ignored; when the read fails, basePt keeps Unset and the first
            // contact is used below.
            DA.GetData(1, ref basePt);

            if (!DA.GetDataList(2, contacts) || contacts.Count == 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "At least one contact point is required.");
                return;
            }

            // Return values are ignored, so a failed read keeps the local default instead of
            // leaving a property unset.
            DA.GetData(3, ref number);
            DA.GetData(4, ref number2);
            DA.GetData(5, ref number3);
            DA.GetData(6, ref number4);
            DA.GetData(7, ref number5);

            // Only these five properties are set from inputs; every other property keeps its model
            // default.
            SprueExternalTree model = new SprueExternalTree
            {
                Height = number,
                TopDiameter = number2,
                BottomDiameter = number3,
                BranchTrunkDiameter = number4,
                BranchContactDiameter = number5
            };

            // Uses the base point when one was given, and otherwise contacts[0]. With no base
            // point and contacts at (1,0,0) and (2,0,0), the center is (1,0,0).
            Point3d baseCenterPoint = basePt != Point3d.Unset ? basePt : contacts[0];
            // The base mesh holds only that single vertex and no faces.
            Mesh baseMesh = new Mesh();
            baseMesh.Vertices.Add(baseCenterPoint);

            // The original basePt is passed as well, so the object can still receive Point3d.Unset
            // alongside the one-vertex mesh.
            SprueExternalTreeObject sprue = new SprueExternalTreeObject(baseMesh, basePt, contacts.ToArray(), model);
            Mesh[] meshes;
            // There is no try block here, so an exception from Compute is not turned into a
            // component message by this method.
            if (!sprue.Compute(out meshes) || meshes == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Could not compute external sprue tree.");
                return;
            }

            DA.SetDataList(0, meshes);
            Message = $"{meshes.Length} meshes";
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;
        protected override System.Drawing.Bitmap Icon => Resources.PRINTING_EXTERNAL_BRANCHES;
        public override Guid ComponentGuid => new Guid("B2C3D4E5-F6A7-8901-BCDE-F12345678901");
    }

    /// <summary>
    /// Builds a helix casting tree on a base point and, when a piece mesh is given, places copies
    /// of it along the wire and reports how many of them collide.
    /// </summary>
    public class SprueHelixComponent : GH_Component
    {
        public SprueHelixComponent()
          : base("Sprue Helix", "Sprue Helix", "Creates a helix casting tree from a base point and hangs copies of a piece along the wire",
              "Manufacturing", "Sprues")
        { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Used only to seed input defaults from the model's property values.
            SprueHelix defaults = new SprueHelix();
            pManager.AddBooleanParameter("Enable", "Enable", "Enable this sprue", GH_ParamAccess.item, false);
            // The default is Origin rather than Unset, so the tree always has a base point.
            pManager.AddPointParameter("Base Point", "Pt", "Base point of the tree", GH_ParamAccess.item, Point3d.Origin);
            // Optional piece input: without it, element stays null and only the structure is
            // built.
            pManager.AddMeshParameter("Piece", "Piece", "Piece to hang along the helix (optional: without it only the structure is built)", GH_ParamAccess.item);
            pManager[2].Optional = true;
            pManager.AddNumberParameter("Base Width", "BaseW", "Base width", GH_ParamAccess.item, defaults.BaseWidth);
            pManager.AddNumberParameter("Base Height", "BaseH", "Base height", GH_ParamAccess.item, defaults.BaseHeight);
            pManager.AddNumberParameter("Trunk Diameter", "TrunkD", "Trunk diameter", GH_ParamAccess.item, defaults.TrunkDiameter);
            pManager.AddNumberParameter("Trunk Length", "TrunkL", "Trunk length", GH_ParamAccess.item, defaults.TrunkLength);
            pManager.AddNumberParameter("Helix Diameter", "HelixD", "Helix diameter", GH_ParamAccess.item, defaults.HelixDiameter);
            pManager.AddNumberParameter("Wire Diameter", "WireD", "Helix wire diameter", GH_ParamAccess.item, defaults.WireDiameter);
            pManager.AddIntegerParameter("Turns", "Turns", "Number of turns", GH_ParamAccess.item, defaults.Turns);
            pManager.AddIntegerParameter("Support Count", "Supports", "Number of support arms from the trunk to the helix", GH_ParamAccess.item, defaults.SupportCount);
            pManager.AddNumberParameter("Support Diameter", "SupportD", "Support arm diameter", GH_ParamAccess.item, defaults.SupportDiameter);
            pManager.AddIntegerParameter("Copies", "Copies", "Number of piece copies to hang", GH_ParamAccess.item, defaults.Copies);
            pManager.AddNumberParameter("Separation", "Sep", "Separation between copies along the wire", GH_ParamAccess.item, defaults.Separation);
            // The description ties this margin to the collision check whose result comes back in
            // InstanceCollisions.
            pManager.AddNumberParameter("Clearance Margin", "Margin", "Extra clearance used for the collision check", GH_ParamAccess.item, defaults.ClearanceMargin);
            pManager.AddNumberParameter("Connector Length", "ConnL", "Length of the connector from the wire to the piece", GH_ParamAccess.item, defaults.ConnectorLength);
            pManager.AddNumberParameter("Connector Diameter", "ConnD", "Connector diameter", GH_ParamAccess.item, defaults.ConnectorDiameter);
            pManager.AddNumberParameter("Connector Angle", "ConnA", "Connector angle (degrees)", GH_ParamAccess.item, defaults.ConnectorAngle);
            pManager.AddNumberParameter("Connector Rotation", "ConnR", "Connector rotation (degrees)", GH_ParamAccess.item, defaults.ConnectorRotation);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Structure", "Structure", "Base, trunk, helix, supports and connectors", GH_ParamAccess.list);
            pManager.AddMeshParameter("Pieces", "Pieces", "The piece copies, placed along the helix", GH_ParamAccess.list);
            // A single count, derived in SolveInstance from the per-copy collision flags.
            pManager.AddIntegerParameter("Collisions", "Collisions", "Number of placed copies that collide with a neighbour", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;
            bool enable = false;
            DA.GetData(0, ref enable);
            if (!enable) return;

            // Origin stays as the base point when the read fails.
            Point3d basePoint = Point3d.Origin;
            Mesh pieceMesh = null;
            DA.GetData(1, ref basePoint);
            // The read may leave pieceMesh null; the validity check below decides whether any
            // pieces are hung.
            DA.GetData(2, ref pieceMesh);

            SprueHelix model = new SprueHelix();
            double number = 0;
            int number2 = 0;
            if (DA.GetData(3, ref number)) model.BaseWidth = number;
            if (DA.GetData(4, ref number)) model.BaseHeight = number;
            if (DA.GetData(5, ref number)) model.TrunkDiameter = number;
            if (DA.GetData(6, ref number)) model.TrunkLength = number;
            if (DA.GetData(7, ref number)) model.HelixDiameter = number;
            if (DA.GetData(8, ref number)) model.WireDiameter = number;
            if (DA.GetData(9, ref number2)) model.Turns = number2;
            if (DA.GetData(10, ref number2)) model.SupportCount = number2;
            if (DA.GetData(11, ref number)) model.SupportDiameter = number;
            if (DA.GetData(12, ref number2)) model.Copies = number2;
            if (DA.GetData(13, ref number)) model.Separation = number;
            if (DA.GetData(14, ref number)) model.ClearanceMargin = number;
            if (DA.GetData(15, ref number)) model.ConnectorLength = number;
            if (DA.GetData(16, ref number)) model.ConnectorDiameter = number;
            if (DA.GetData(17, ref number)) model.ConnectorAngle = number;
            if (DA.GetData(18, ref number)) model.ConnectorRotation = number;

            // Null here means "structure only" when it is passed to SprueHelixObject.
            var element = (SprueHelixElement)null;
            if (pieceMesh != null && pieceMesh.IsValid)
            {
                // Works on a duplicate, so anything done to element.Mesh leaves the input mesh
                // untouched.
                element = new SprueHelixElement { Mesh = pieceMesh.DuplicateMesh() };
                // The collision mesh is derived from the duplicate and is set before the anchors.
                element.CollisionMesh = SprueHelixObject.BuildCollisionMesh(element.Mesh, 6000);
                // The anchors are computed by the element from its Mesh, so Mesh must be assigned
                // before these calls.
                element.AnchorBottom = element.BottomOrDefault();
                element.AnchorTop = element.TopOrDefault();
            }

            HelixResult result;
            try
            {
                SprueHelixObject sprue = new SprueHelixObject(basePoint, model, element);
                // Both a false return and a null result count as failure, and the outputs stay
                // unset.
                if (!sprue.Compute(out result) || result == null)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Could not compute the helix sprue.");
                    return;
                }
            }
            catch (Exception exception)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, exception.Message);
                return;
            }

            DA.SetDataList(0, result.Meshes);
            // Turns the result's sources and transforms into placed mesh copies through
            // SprueInstances.Place.
            DA.SetDataList(1, SprueInstances.Place(result.InstanceSources, result.InstanceXforms));
            // Counts the true flags; a null flag array gives zero collisions.
            int collisions = result.InstanceCollisions == null ? 0 : result.InstanceCollisions.Count(c => c);
            DA.SetData(2, collisions);
            // With 12 transforms and 2 true flags, the message reads "12 copies · 2 collide"; with
            // none colliding, it reads "12 copies".
            Message = collisions > 0 ? $"{result.InstanceXforms.Length} copies · {collisions} collide" : $"{result.InstanceXforms.Length} copies";
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;
        protected override System.Drawing.Bitmap Icon => Resources.PRINTING_SPRUE_HELIX;
        public override Guid ComponentGuid => new Guid("A3F0C6B2-7E14-4D58-9B2A-5C1E8F7D3A61");
    }

    /// <summary>
    /// Shared helper that turns parallel source and transform arrays into placed meshes; it is used
    /// by the helix component.
    /// </summary>
    internal static class SprueInstances
    {
        /// <summary>Copies a sprue's instance sources at their placement transforms.</summary>
        public static List<Mesh> Place(Mesh[] sources, Transform[] xforms)
        {
            var copies = new List<Mesh>();
            // A null array on either side yields an empty list, not an exception.
            if (sources == null || xforms == null) return copies;
            // Pairs sources and transforms by index and ignores the extras of the longer array.
            // For example, 5 sources and 3 transforms give at most 3 copies.
            int n = Math.Min(sources.Length, xforms.Length);
            for (int i = 0; i < n; i++)
            {
                // Null sources are skipped, so the output can be shorter than n and its positions
                // no longer line up with the transform indices.
                if (sources[i] == null) continue;
                // Transforms a duplicate, so the source meshes keep their original position and
                // can be placed again.
                var copy = sources[i].DuplicateMesh();
                copy.Transform(xforms[i]);
                copies.Add(copy);
            }
            return copies;
        }
    }
}
