/*
 * A Grasshopper component that builds a casting tree, made of a trunk with floors of branches, and
 * hangs copies of one or more piece meshes on it. Tree inputs take their defaults from a fresh
 * SprueTree and connector inputs from a fresh SprueTreeElement. At solve time, supplied values
 * override them by input index. Each valid piece with a positive copy count becomes a
 * SprueTreeElement that carries its copy count, the one shared set of connector values, a preview
 * and collision mesh, and an anchor. SprueTreeObject computes the tree from the element array, and
 * its result fills the three outputs and the message.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ArtisanGrasshopper.Objects;
using Grasshopper.Kernel;
using Rhino.Geometry;
using ShapesKernel.Models;
using ShapesKernel.Objects;

namespace ArtisanGrasshopper.Components.Manufacturing
{
    /// <summary>
    /// A casting tree: a trunk with floors of branches, one piece hung at the end of each branch.
    /// </summary>
    public class SprueTreeComponent : GH_Component
    {
        public SprueTreeComponent()
          : base("Sprue Tree", "Sprue Tree",
                "Creates a casting tree (trunk with floors of branches) and hangs copies of the pieces on it",
                "Manufacturing", "Sprues")
        {
        }

        // ---------- INPUTS ----------

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // d supplies the tree defaults and e the connector defaults. The registration order
            // sets the indices 0 to 19 that SolveInstance reads.
            var d = new SprueTree();
            var e = new SprueTreeElement();

            pManager.AddBooleanParameter("Enable", "Enable", "Enable this sprue", GH_ParamAccess.item, false);
            pManager.AddPointParameter("Base Point", "Pt", "Base point of the tree", GH_ParamAccess.item, Point3d.Origin);
            pManager.AddMeshParameter("Pieces", "Pieces", "Pieces to hang on the tree (one mesh each)", GH_ParamAccess.list);
            // Index 2, Pieces, is optional, so the component still solves with no pieces
            // connected.
            pManager[2].Optional = true;
            // Copies is a list with a default of {10}. SolveInstance pairs it with the pieces by
            // index and repeats the last value for any extra pieces.
            pManager.AddIntegerParameter("Copies", "Copies", "Copies of each piece: one value per piece, or a single value for all",
                GH_ParamAccess.list, new List<int> { 10 });

            // --- Tree ---
            pManager.AddNumberParameter("Height", "H", "Trunk height", GH_ParamAccess.item, d.Height);
            pManager.AddNumberParameter("Bottom Diameter", "BottomD", "Trunk diameter at the base", GH_ParamAccess.item, d.BottomDiameter);
            pManager.AddNumberParameter("Top Diameter", "TopD", "Trunk diameter at the top", GH_ParamAccess.item, d.TopDiameter);
            pManager.AddNumberParameter("Base Diameter", "BaseD", "Base diameter", GH_ParamAccess.item, d.BaseDiameter);
            pManager.AddNumberParameter("Base Height", "BaseH", "Base height", GH_ParamAccess.item, d.BaseHeight);
            pManager.AddIntegerParameter("Floors", "Floors", "Number of floors of branches", GH_ParamAccess.item, d.Floors);
            pManager.AddIntegerParameter("Per Floor", "PerFloor", "Branches per floor", GH_ParamAccess.item, d.PerFloor);
            pManager.AddNumberParameter("Floor Stagger", "Stagger", "Rotation offset between consecutive floors (degrees)", GH_ParamAccess.item, d.FloorStagger);
            pManager.AddNumberParameter("Height Stagger", "HStagger", "Height offset between consecutive floors (0-1 of the floor spacing)", GH_ParamAccess.item, d.HeightStagger);
            pManager.AddNumberParameter("Vertical Separation", "VSep", "Distance between floors (0 = spread along the trunk height)", GH_ParamAccess.item, d.VerticalSeparation);
            pManager.AddNumberParameter("Connector Diameter", "ConnD", "Branch diameter", GH_ParamAccess.item, d.ConnectorDiameter);

            // --- Connectors (chain from the tree to each piece) ---
            pManager.AddNumberParameter("Connector Length", "ConnL", "Branch length from the trunk to the piece", GH_ParamAccess.item, e.ConnectorLength);
            pManager.AddNumberParameter("Connector Angle", "ConnA", "Branch angle (degrees)", GH_ParamAccess.item, e.ConnectorAngle);
            pManager.AddNumberParameter("Connector Rotation", "ConnR", "Branch rotation (degrees)", GH_ParamAccess.item, e.ConnectorRotation);
            pManager.AddNumberParameter("Connector Inside", "ConnIn", "How far the branch enters the piece", GH_ParamAccess.item, e.ConnectorInside);
            pManager.AddNumberParameter("Clearance Margin", "Margin", "Minimum clearance between any two pieces before flagging a collision", GH_ParamAccess.item, d.ClearanceMargin);
        }

        // ---------- OUTPUTS ----------

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Structure", "Structure", "Base, trunk and branches", GH_ParamAccess.list);
            pManager.AddMeshParameter("Pieces", "Pieces", "The piece copies, placed on the tree", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Collisions", "Collisions", "Number of placed copies that collide with a neighbour", GH_ParamAccess.item);
        }

        // ---------- SOLVE ----------

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // The license check comes first. If it fails, the solve returns with empty outputs.
            if (!ArtisanLicense.Require(this)) return;
            bool enable = false;
            DA.GetData(0, ref enable);
            // A disabled component returns before reading any other input.
            if (!enable) return;

            Point3d basePoint = Point3d.Origin;

            DA.GetData(1, ref basePoint);

            var pieces = new List<Mesh>();
            var counts = new List<int>();
            // The return values are ignored. An unconnected pieces input leaves the list empty, so
            // the loop below builds no elements.
            DA.GetDataList(2, pieces);
            DA.GetDataList(3, counts);

            var settings = new SprueTree();
            double temp = 0.0;
            int tempInt = 0;

            // Each tree setting is replaced only when its input supplies a value, and integer
            // inputs go through tempInt.
            if (DA.GetData(4, ref temp)) settings.Height = temp;
            if (DA.GetData(5, ref temp)) settings.BottomDiameter = temp;
            if (DA.GetData(6, ref temp)) settings.TopDiameter = temp;
            if (DA.GetData(7, ref temp)) settings.BaseDiameter = temp;
            if (DA.GetData(8, ref temp)) settings.BaseHeight = temp;
            if (DA.GetData(9, ref tempInt)) settings.Floors = tempInt;
            if (DA.GetData(10, ref tempInt)) settings.PerFloor = tempInt;
            if (DA.GetData(11, ref temp)) settings.FloorStagger = temp;
            if (DA.GetData(12, ref temp)) settings.HeightStagger = temp;
            if (DA.GetData(13, ref temp)) settings.VerticalSeparation = temp;
            if (DA.GetData(14, ref temp)) settings.ConnectorDiameter = temp;

            // One set of connector values, applied to every piece.
            double connLength = new SprueTreeElement().ConnectorLength;
            // Length and angle start from SprueTreeElement's values. Rotation and inside start at
            // 0.0. Each of the four is replaced when its input yields a value, and the resulting
            // values are shared by every piece.
            double connAngle = new SprueTreeElement().ConnectorAngle;
            double connRotation = 0.0;
            double connInside = 0.0;

            if (DA.GetData(15, ref temp)) connLength = temp;
            if (DA.GetData(16, ref temp)) connAngle = temp;
            if (DA.GetData(17, ref temp)) connRotation = temp;
            if (DA.GetData(18, ref temp)) connInside = temp;
            // The clearance margin belongs to the tree settings, not to the elements, because it
            // applies between any two pieces.
            if (DA.GetData(19, ref temp)) settings.ClearanceMargin = temp;

            var elements = new List<SprueTreeElement>();
            for (int i = 0; i < pieces.Count; i++)
            {
                // Null or invalid pieces are skipped. Copy counts are still matched by the
                // original index i, so skipping a piece does not shift the counts of later pieces.
                if (pieces[i] == null || !pieces[i].IsValid) continue;

                // With no counts the default is 10. Otherwise the index is clamped to the last
                // count; for example, three pieces with counts [4, 7] get 4, 7 and 7.
                int copies = counts.Count == 0 ? 10 : counts[Math.Min(i, counts.Count - 1)];
                // A zero or negative count leaves that piece out of the tree entirely.
                if (copies <= 0) continue;

                var element = new SprueTreeElement
                {
                    Mesh = pieces[i].DuplicateMesh(),
                    Copies = copies,
                    ConnectorLength = connLength,
                    ConnectorAngle = connAngle,
                    ConnectorRotation = connRotation,
                    ConnectorInside = connInside
                };
                // The preview is built from the full mesh, and the collision mesh from the
                // preview, with a smaller second argument (6000 then 600).
                element.PreviewMesh = SprueTreeObject.BuildCollisionMesh(element.Mesh, 6000);
                element.CollisionMesh = SprueTreeObject.BuildCollisionMesh(element.PreviewMesh, 600);
                // The anchor is the bounding-box centre in X and Y at the lowest Z. For example, a
                // box from (0,0,2) to (4,6,5) gives an anchor of (2,3,2).
                var pieceBBox = element.Mesh.GetBoundingBox(true);
                element.Anchor = new Point3d(pieceBBox.Center.X, pieceBBox.Center.Y, pieceBBox.Min.Z);
                elements.Add(element);
            }

            TreeResult result;
            try
            {
                // Only the elements that survived the filters above reach the tree object, in
                // their input order.
                var obj = new SprueTreeObject(elements.ToArray(), basePoint, settings);
                // A false return or a null result produces a warning and leaves the outputs empty.
                if (!obj.Compute(out result) || result == null)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Could not compute the sprue tree.");
                    return;
                }
            }
            catch (Exception ex)
            {
                // Any exception during construction or computation becomes an error message
                // carrying its text.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, ex.Message);
                return;
            }

            // Output 0 receives the base, trunk and branch meshes.
            DA.SetDataList(0, result.Meshes);

            // The copies are built by pairing each source mesh with its matching transform from
            // the result.
            var pieceMeshes = SprueInstances.Place(result.InstanceSources, result.InstanceXforms);
            DA.SetDataList(1, pieceMeshes);

            // A null collision array gives 0. Otherwise each true flag adds one.
            int collisions = result.InstanceCollisions == null
                ? 0
                : result.InstanceCollisions.Count(c => c);
            DA.SetData(2, collisions);

            // The copy count here comes from the number of transforms in the result, for example
            // "12 copies · 1 collide".
            Message = collisions > 0
                ? $"{result.InstanceXforms.Length} copies · {collisions} collide"
                : $"{result.InstanceXforms.Length} copies";
        }

        // ---------- EXPOSURE ----------

        public override GH_Exposure Exposure => GH_Exposure.primary;

        // ---------- ICON / ID ----------

        protected override Bitmap Icon => Properties.Resources.PRINTING_SPRUE_TREE;

        /// <summary>
        /// This fixed GUID identifies the component in saved definitions and must not change.
        /// </summary>
        public override Guid ComponentGuid
            => new Guid("A3F0C6B2-7E14-4D58-9B2A-5C1E8F7D3A64");
    }
}
