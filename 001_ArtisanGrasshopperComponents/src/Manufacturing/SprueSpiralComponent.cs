/*
 * A Grasshopper component that builds a flat spiral casting tree around a base point and, when a
 * valid piece mesh is given, places copies of that piece along the wire. Input defaults come from
 * a fresh SprueSpiral settings object. At solve time, each input that supplies a value overrides
 * the matching setting, selected by input index. A valid piece is duplicated and turned into a
 * preview mesh and a collision mesh derived from that preview. SprueSpiralObject then computes the
 * result, which fills the structure, placed-copy and collision-count outputs and the component
 * message.
 */
using System;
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
    /// A flat spiral casting tree around a base point, carrying copies of a piece along the wire. The piece input
    /// is optional: without it the component builds only the structure.
    /// </summary>
    public class SprueSpiralComponent : GH_Component
    {
        public SprueSpiralComponent()
          : base("Sprue Spiral", "Sprue Spiral",
                "Creates a flat spiral casting tree from a base point and places copies of a piece along the wire",
                "Manufacturing", "Sprues")
        {
        }

        // ---------- INPUTS ----------

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // The defaults shown in the UI come from a new SprueSpiral, so they start from the
            // same values SolveInstance uses. The registration order fixes the indices 0 to 23
            // that SolveInstance reads, so inserting or reordering a parameter means renumbering
            // every GetData call.
            var d = new SprueSpiral();

            // Enable defaults to false, so a newly placed component outputs nothing until it is
            // switched on.
            pManager.AddBooleanParameter("Enable", "Enable", "Enable this sprue", GH_ParamAccess.item, false);
            pManager.AddPointParameter("Base Point", "Pt", "Base point of the tree", GH_ParamAccess.item, Point3d.Origin);
            pManager.AddMeshParameter("Piece", "Piece", "Piece to place along the spiral (optional: without it only the structure is built)", GH_ParamAccess.item);
            // Index 2 is the piece input. Marking it optional lets the component solve without a
            // piece instead of stopping on a missing input.
            pManager[2].Optional = true;

            // --- Spiral ---
            pManager.AddNumberParameter("Max Diameter", "MaxD", "Outer diameter of the spiral", GH_ParamAccess.item, d.MaxDiameter);
            pManager.AddNumberParameter("Inner Diameter", "InnerD", "Inner diameter of the spiral", GH_ParamAccess.item, d.InnerDiameter);
            pManager.AddNumberParameter("Turn Spacing", "Spacing", "Radial spacing between turns", GH_ParamAccess.item, d.TurnSpacing);
            pManager.AddNumberParameter("Turns", "Turns", "Number of turns", GH_ParamAccess.item, d.Turns);
            pManager.AddNumberParameter("Wire Diameter", "WireD", "Spiral wire diameter", GH_ParamAccess.item, d.WireDiameter);
            pManager.AddNumberParameter("Height", "H", "Height of the spiral over the base", GH_ParamAccess.item, d.Height);

            // --- Structure ---
            pManager.AddNumberParameter("Centre Diameter", "CentreD", "Diameter of the central hub", GH_ParamAccess.item, d.CentreDiameter);
            pManager.AddIntegerParameter("Spoke Count", "Spokes", "Number of spokes from the hub to the spiral", GH_ParamAccess.item, d.SpokeCount);
            pManager.AddNumberParameter("Leg Diameter", "LegD", "Leg diameter", GH_ParamAccess.item, d.LegDiameter);
            pManager.AddNumberParameter("Leg Separation", "LegSep", "Separation between legs", GH_ParamAccess.item, d.LegSeparation);

            // --- Base ---
            pManager.AddBooleanParameter("Show Base", "Base", "Build the honeycomb base (slow: enable at the end)", GH_ParamAccess.item, d.ShowBase);
            pManager.AddNumberParameter("Base Cell Size", "CellSize", "Honeycomb cell size", GH_ParamAccess.item, d.BaseCellSize);
            pManager.AddNumberParameter("Base Wall Thickness", "WallT", "Honeycomb wall thickness", GH_ParamAccess.item, d.BaseWallThickness);
            pManager.AddNumberParameter("Base Thickness", "BaseT", "Base plate thickness", GH_ParamAccess.item, d.BaseThickness);

            // --- Connectors (chain from the wire to each piece) ---
            pManager.AddIntegerParameter("Copies", "Copies", "Number of piece copies to place", GH_ParamAccess.item, d.Copies);
            pManager.AddNumberParameter("Separation", "Sep", "Separation between copies along the wire", GH_ParamAccess.item, d.Separation);
            pManager.AddNumberParameter("Clearance Margin", "Margin", "Extra clearance used for the collision check", GH_ParamAccess.item, d.ClearanceMargin);
            pManager.AddNumberParameter("Connector Length", "ConnL", "Length of the connector from the wire to the piece", GH_ParamAccess.item, d.ConnectorLength);
            pManager.AddNumberParameter("Connector Diameter", "ConnD", "Connector diameter", GH_ParamAccess.item, d.ConnectorDiameter);
            pManager.AddNumberParameter("Connector Angle", "ConnA", "Connector angle (degrees)", GH_ParamAccess.item, d.ConnectorAngle);
            pManager.AddNumberParameter("Connector Rotation", "ConnR", "Connector rotation (degrees)", GH_ParamAccess.item, d.ConnectorRotation);
        }

        // ---------- OUTPUTS ----------

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // Structure and Pieces are lists of meshes, while Collisions is a single integer
            // count.
            pManager.AddMeshParameter("Structure", "Structure", "Spiral, spokes, legs, base and connectors", GH_ParamAccess.list);
            pManager.AddMeshParameter("Pieces", "Pieces", "The piece copies, placed along the spiral", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Collisions", "Collisions", "Number of placed copies that collide with a neighbour", GH_ParamAccess.item);
        }

        // ---------- SOLVE ----------

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // The license check runs before anything else. If it fails, the solve ends with every
            // output left empty.
            if (!ArtisanLicense.Require(this)) return;
            bool enable = false;
            DA.GetData(0, ref enable);
            // When the component is disabled it returns before reading any other input, so all
            // outputs stay empty.
            if (!enable) return;

            Point3d basePoint = Point3d.Origin;
            Mesh piece = null;

            // The return values of these two calls are ignored. If nothing arrives, basePoint
            // keeps Origin and piece stays null, which leads to a structure-only build.
            DA.GetData(1, ref basePoint);
            DA.GetData(2, ref piece);

            // Settings start from SprueSpiral's defaults. The temporaries are reused across all
            // reads, one temporary per data type.
            var settings = new SprueSpiral();
            double temp = 0.0;
            int tempInt = 0;
            bool tempBool = false;

            // A setting is overwritten only when GetData returns true. The value left in temp from
            // an earlier read is never used on failure, because the assignment sits inside the if.
            if (DA.GetData(3, ref temp)) settings.MaxDiameter = temp;
            if (DA.GetData(4, ref temp)) settings.InnerDiameter = temp;
            if (DA.GetData(5, ref temp)) settings.TurnSpacing = temp;
            if (DA.GetData(6, ref temp)) settings.Turns = temp;
            if (DA.GetData(7, ref temp)) settings.WireDiameter = temp;
            if (DA.GetData(8, ref temp)) settings.Height = temp;
            if (DA.GetData(9, ref temp)) settings.CentreDiameter = temp;
            // SpokeCount and Copies (index 17) are integer inputs, so they are read through
            // tempInt rather than the double temp.
            if (DA.GetData(10, ref tempInt)) settings.SpokeCount = tempInt;
            if (DA.GetData(11, ref temp)) settings.LegDiameter = temp;
            if (DA.GetData(12, ref temp)) settings.LegSeparation = temp;
            // Show Base is the only boolean setting. Turning it on builds the honeycomb base,
            // which is the slow part of the build.
            if (DA.GetData(13, ref tempBool)) settings.ShowBase = tempBool;
            if (DA.GetData(14, ref temp)) settings.BaseCellSize = temp;
            if (DA.GetData(15, ref temp)) settings.BaseWallThickness = temp;
            if (DA.GetData(16, ref temp)) settings.BaseThickness = temp;
            if (DA.GetData(17, ref tempInt)) settings.Copies = tempInt;
            if (DA.GetData(18, ref temp)) settings.Separation = temp;
            if (DA.GetData(19, ref temp)) settings.ClearanceMargin = temp;
            if (DA.GetData(20, ref temp)) settings.ConnectorLength = temp;
            if (DA.GetData(21, ref temp)) settings.ConnectorDiameter = temp;
            if (DA.GetData(22, ref temp)) settings.ConnectorAngle = temp;
            if (DA.GetData(23, ref temp)) settings.ConnectorRotation = temp;

            SprueSpiralElement pieceElement = null;

            // The piece is optional: without it the object builds the structure only.
            if (piece != null && piece.IsValid)
            {
                // The element holds its own duplicate rather than the mesh instance that came from
                // upstream.
                pieceElement = new SprueSpiralElement { Mesh = piece.DuplicateMesh() };
                // The preview mesh is built from the full piece, and the collision mesh is built
                // from that preview, not from the original. Its second argument is smaller than
                // the one used for the preview.
                pieceElement.PreviewMesh = SprueSpiralObject.BuildCollisionMesh(pieceElement.Mesh, 3000);
                pieceElement.CollisionMesh = SprueSpiralObject.BuildCollisionMesh(pieceElement.PreviewMesh, 1200);
                // The anchor is set after Mesh and its derived meshes are in place.
                pieceElement.Anchor = pieceElement.AnchorOrDefault();
            }

            // result is declared outside the try so that the output code after the try/catch can
            // use it.
            SpiralResult result;
            try
            {
                var obj = new SprueSpiralObject(basePoint, settings, pieceElement);
                // If Compute returns false, the short-circuit ensures the null check never
                // inspects a result from a failed call. Either failure yields a warning and empty
                // outputs.
                if (!obj.Compute(out result) || result == null)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Could not compute the spiral sprue.");
                    return;
                }
            }
            catch (Exception ex)
            {
                // Any exception from construction or Compute is reported as an error carrying its
                // message, and the outputs stay empty.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, ex.Message);
                return;
            }

            // Output 0 receives the structure meshes: the spiral, spokes, legs, base and
            // connectors.
            DA.SetDataList(0, result.Meshes);

            // The piece copies are built from the result's source meshes and their matching
            // transforms. Without a piece, these sources come from a result computed with a null
            // element.
            var pieceMeshes = SprueInstances.Place(result.InstanceSources, result.InstanceXforms);
            DA.SetDataList(1, pieceMeshes);

            // A null collision array counts as zero. Otherwise the true flags are counted; for
            // example, [false, true, true] gives 2.
            int collisions = result.InstanceCollisions == null
                ? 0
                : result.InstanceCollisions.Count(c => c);
            DA.SetData(2, collisions);

            // The message shows the copies placed and adds the collision count only when there is
            // at least one, for example "8 copies · 2 collide".
            Message = collisions > 0
                ? $"{result.Placed} copies · {collisions} collide"
                : $"{result.Placed} copies";
        }

        // ---------- EXPOSURE ----------

        public override GH_Exposure Exposure => GH_Exposure.primary;

        // ---------- ICON / ID ----------

        protected override Bitmap Icon => Properties.Resources.PRINTING_SPRUE_SPIRAL;

        /// <summary>
        /// This fixed GUID identifies the component in saved definitions and must not change.
        /// </summary>
        public override Guid ComponentGuid
            => new Guid("A3F0C6B2-7E14-4D58-9B2A-5C1E8F7D3A62");
    }
}
