/*
 * Builds a cluster casting tree from one SprueClusterTree model and a list of pieces. Each piece
 * becomes a SprueClusterElement holding its copy count, its connector settings, two derived meshes
 * and an anchor at its base. Input defaults come from a fresh model and element. SolveInstance
 * overwrites only the inputs that deliver data, and it must do so before the elements are built,
 * because each element copies the tree's connector values. SprueClusterTreeObject then computes
 * the structure meshes, the copy transforms and the per-copy collision flags, and
 * SprueInstances.Place turns the sources plus transforms into the placed copies.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using Rhino.Geometry;
using ShapesKernel.Models;
using ShapesKernel.Objects;

namespace ArtisanGrasshopper.Components.Manufacturing;

/// <summary>
/// Casting tree with a wire lattice of cells around a trunk: the pieces are
/// handed over as a list, one per wax pattern, and copies of them are placed
/// in the cells, each piece with its own connector settings.
/// </summary>
public class SprueClusterTreeComponent : GH_Component
{
    public SprueClusterTreeComponent()
      : base("Sprue Cluster Tree", "Sprue Cluster",
             "Creates a cluster casting tree (wire lattice of cells around a trunk) and places copies of the pieces in its cells",
             "Manufacturing", "Sprues")
    {
    }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        // These instances are read only for defaults; the Connector Inside and Clearance Margin
        // defaults come from the element because those values are set per piece.
        var tree = new SprueClusterTree();
        var element = new SprueClusterElement();

        pManager.AddBooleanParameter("Enable", "Enable", "Enable this sprue", GH_ParamAccess.item, false);
        pManager.AddPointParameter("Base Point", "Pt", "Base point of the tree", GH_ParamAccess.item, Point3d.Origin);
        pManager.AddMeshParameter("Pieces", "Pieces", "Pieces to place in the cells (one mesh each)", GH_ParamAccess.list);
        // Because Pieces is optional, an empty list still reaches the tree object, as an empty
        // element array.
        pManager[2].Optional = true;
        // The single default value of 10 applies to every piece through the last-value rule in
        // SolveInstance.
        pManager.AddIntegerParameter("Copies", "Copies", "Copies of each piece: one value per piece, or a single value for all", GH_ParamAccess.list, new[] { 10 });

        pManager.AddNumberParameter("Diameter", "D", "Lattice diameter", GH_ParamAccess.item, tree.Diameter);
        pManager.AddNumberParameter("Height", "H", "Lattice height", GH_ParamAccess.item, tree.Height);
        pManager.AddIntegerParameter("Cells Around", "Cells", "Cells around the trunk per row", GH_ParamAccess.item, tree.CellsAround);
        pManager.AddIntegerParameter("Rows", "Rows", "Number of rows of cells", GH_ParamAccess.item, tree.Rows);
        pManager.AddNumberParameter("Wire Diameter", "WireD", "Lattice wire diameter", GH_ParamAccess.item, tree.WireDiameter);
        pManager.AddNumberParameter("Central Diameter", "CentralD", "Central trunk diameter", GH_ParamAccess.item, tree.CentralDiameter);
        pManager.AddNumberParameter("Base Height", "BaseH", "Base height", GH_ParamAccess.item, tree.BaseHeight);
        pManager.AddNumberParameter("Wire Offset Z", "WireZ", "Height of the first wire row over the base", GH_ParamAccess.item, tree.WireOffsetZ);
        pManager.AddNumberParameter("Leg Diameter", "LegD", "Leg diameter", GH_ParamAccess.item, tree.LegDiameter);
        pManager.AddIntegerParameter("Leg Count", "Legs", "Number of legs", GH_ParamAccess.item, tree.LegCount);
        pManager.AddNumberParameter("Leg Separation", "LegSep", "Separation between legs", GH_ParamAccess.item, tree.LegSeparation);
        pManager.AddBooleanParameter("Show Rings", "Rings", "Build the horizontal rings of the lattice", GH_ParamAccess.item, tree.ShowRings);
        pManager.AddNumberParameter("Connector Diameter", "ConnD", "Connector diameter from the wire to the piece", GH_ParamAccess.item, tree.ConnectorDiameter);
        pManager.AddNumberParameter("Connector Length", "ConnL", "Connector length", GH_ParamAccess.item, tree.ConnectorLength);
        pManager.AddNumberParameter("Connector Angle", "ConnA", "Connector angle (degrees)", GH_ParamAccess.item, tree.ConnectorAngle);
        pManager.AddNumberParameter("Connector Rotation", "ConnR", "Connector rotation (degrees)", GH_ParamAccess.item, tree.ConnectorRotation);
        pManager.AddNumberParameter("Connector Inside", "ConnIn", "How far the connector enters the piece", GH_ParamAccess.item, element.ConnectorInside);
        pManager.AddNumberParameter("Securing Diameter", "SecureD", "Diameter of the securing connectors", GH_ParamAccess.item, tree.SecuringConnectorDiameter);
        pManager.AddNumberParameter("Clearance Margin", "Margin", "Minimum clearance between pieces before flagging a collision", GH_ParamAccess.item, element.ClearanceMargin);
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddMeshParameter("Structure", "Structure", "Base, trunk, lattice, legs and connectors", GH_ParamAccess.list);
        pManager.AddMeshParameter("Pieces", "Pieces", "The piece copies, placed in the cells", GH_ParamAccess.list);
        pManager.AddIntegerParameter("Collisions", "Collisions", "Number of placed copies that collide with a neighbour", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        if (!ArtisanLicense.Require(this)) return;

        bool enable = false;
        DA.GetData(0, ref enable);
        // A disabled component returns before any work, leaving all outputs empty.
        if (!enable) return;

        var basePoint = Point3d.Origin;
        var source = new List<Mesh>();
        var copies = new List<int>();
        DA.GetData(1, ref basePoint);
        DA.GetDataList(2, source);
        DA.GetDataList(3, copies);

        var model = new SprueClusterTree();
        double number = 0;
        int integer = 0;
        bool flag = false;

        if (DA.GetData(4, ref number)) model.Diameter = number;
        if (DA.GetData(5, ref number)) model.Height = number;
        if (DA.GetData(6, ref integer)) model.CellsAround = integer;
        if (DA.GetData(7, ref integer)) model.Rows = integer;
        if (DA.GetData(8, ref number)) model.WireDiameter = number;
        if (DA.GetData(9, ref number)) model.CentralDiameter = number;
        if (DA.GetData(10, ref number)) model.BaseHeight = number;
        if (DA.GetData(11, ref number)) model.WireOffsetZ = number;
        if (DA.GetData(12, ref number)) model.LegDiameter = number;
        if (DA.GetData(13, ref integer)) model.LegCount = integer;
        if (DA.GetData(14, ref number)) model.LegSeparation = number;
        if (DA.GetData(15, ref flag)) model.ShowRings = flag;
        if (DA.GetData(16, ref number)) model.ConnectorDiameter = number;
        if (DA.GetData(17, ref number)) model.ConnectorLength = number;
        if (DA.GetData(18, ref number)) model.ConnectorAngle = number;
        if (DA.GetData(19, ref number)) model.ConnectorRotation = number;

        // Connector Inside and Clearance Margin stay local rather than going on the tree model,
        // and are copied into each element below.
        double connectorInside = new SprueClusterElement().ConnectorInside;
        if (DA.GetData(20, ref number)) connectorInside = number;

        if (DA.GetData(21, ref number)) model.SecuringConnectorDiameter = number;

        double clearance = new SprueClusterElement().ClearanceMargin;
        if (DA.GetData(22, ref number)) clearance = number;

        // One element per piece, carrying the tree's connector settings.
        var elements = new List<SprueClusterElement>();
        // The index i runs over the source list, so an invalid piece is skipped but still uses up
        // its slot in the Copies list.
        for (int i = 0; i < source.Count; i++)
        {
            Mesh piece = source[i];
            if (piece == null || !piece.IsValid) continue;

            // A single count in the list applies to every piece.
            int copyCount = copies.Count == 0 ? 10 : copies[Math.Min(i, copies.Count - 1)];
            // A zero or negative count drops the piece entirely, so it gets no element.
            if (copyCount <= 0) continue;

            // Each element holds its own copy of the mesh and a snapshot of the connector values
            // as they stand after the reads above, so those reads must stay before this loop.
            var element = new SprueClusterElement
            {
                Mesh = piece.DuplicateMesh(),
                Copies = copyCount,
                ClearanceMargin = clearance,
                ConnectorDiameter = model.ConnectorDiameter,
                ConnectorLength = model.ConnectorLength,
                ConnectorAngle = model.ConnectorAngle,
                ConnectorRotation = model.ConnectorRotation,
                ConnectorInside = connectorInside,
                SecuringConnectorDiameter = model.SecuringConnectorDiameter,
            };

            element.PreviewMesh = SprueClusterTreeObject.BuildCollisionMesh(element.Mesh, 6000);
            // The collision mesh is derived from the preview mesh rather than from the original,
            // so these two calls must run in this order.
            element.CollisionMesh = SprueClusterTreeObject.BuildCollisionMesh(element.PreviewMesh, 600);

            // The connector meets the piece at its base: centre in X and Y,
            // lowest point in Z.
            BoundingBox bbox = element.Mesh.GetBoundingBox(true);
            // For example, a box X 0..4, Y -1..1, Z 2..6 gives the anchor (2, 0, 2).
            element.Anchor = new Point3d(bbox.Center.X, bbox.Center.Y, bbox.Min.Z);

            elements.Add(element);
        }

        ClusterResult result;
        try
        {
            var obj = new SprueClusterTreeObject(elements.ToArray(), basePoint, model);
            // A false result or a null result gives a warning and leaves all outputs empty.
            if (!obj.Compute(out result) || result == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Could not compute the cluster tree.");
                return;
            }
        }
        catch (Exception ex)
        {
            // Any exception from building or computing the tree becomes an error message, and
            // nothing is output.
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, ex.Message);
            return;
        }

        DA.SetDataList(0, result.Meshes);
        // The placed copies are produced by pairing the source meshes with the transforms from the
        // result.
        DA.SetDataList(1, SprueInstances.Place(result.InstanceSources, result.InstanceXforms));

        // Counts the true flags in InstanceCollisions; a missing array counts as zero collisions.
        int collisions = result.InstanceCollisions == null ? 0 : System.Linq.Enumerable.Count(result.InstanceCollisions, c => c);
        DA.SetData(2, collisions);
        // Shows the number of copies, taken from the transform array, and adds the collision count
        // only when it is above zero.
        Message = collisions > 0 ? $"{result.InstanceXforms.Length} copies · {collisions} collide" : $"{result.InstanceXforms.Length} copies";
    }

    public override GH_Exposure Exposure => GH_Exposure.primary;
    protected override Bitmap Icon => Properties.Resources.PRINTING_SPRUE_CLUSTER;
    public override Guid ComponentGuid => new("A3F0C6B2-7E14-4D58-9B2A-5C1E8F7D3A65");
}
