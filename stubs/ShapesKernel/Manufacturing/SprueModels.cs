// Stands in for the maker's jewelry geometry kernel (no registry serves it): sprue models (plain data),
// defaults from the components' descriptions.
using Rhino.Geometry;

namespace ShapesKernel.Models
{
    // NONE keeps the contacts as given; X and Y mirror them across the base point; QUAD does both.
    public enum SprueSymmetryMode { NONE, X, Y, QUAD }

    public partial class SprueSingle
    {
        public double Height { get; set; } = 2.0;
        public double TopX { get; set; } = 1.5;
        public double TopY { get; set; } = 1.5;
        public double BottomX { get; set; } = 1.5;
        public double BottomY { get; set; } = 1.5;
        public double InsideRing { get; set; } = 0.2;
    }

    // A trunk from the base and one branch to each contact point.
    public partial class SprueBranching
    {
        public double Height { get; set; } = 10;
        public double TopDiameter { get; set; } = 3;
        public double BottomDiameter { get; set; } = 5;
        public double BranchTrunkDiameter { get; set; } = 2;
        public double BranchContactDiameter { get; set; } = 0.8;
        public SprueSymmetryMode Symmetry { get; set; } = SprueSymmetryMode.NONE;
    }

    public partial class SprueInnerTree : SprueBranching { }
    public partial class SprueInnerBranches : SprueBranching { }
    public partial class SprueExternalTree : SprueBranching { public SprueExternalTree() { Height = 20; } }
    public partial class SprueMultipleCopies : SprueBranching { }

    public partial class SprueCurve
    {
        public double Offset { get; set; } = 2;
        public int Smooth { get; set; } = 2;
        public double Width { get; set; } = 1.5;
        public double Height { get; set; } = 1.5;
        public int ConnectionCount { get; set; } = 4;
        public double ConnectionObjectDiameter { get; set; } = 1;
        public double ConnectionInside { get; set; } = 0.3;
        public SprueSymmetryMode Symmetry { get; set; } = SprueSymmetryMode.NONE;
        public double InjectionExternalDiameter { get; set; } = 4;
        public double InjectionLength { get; set; } = 10;
        public double InjectionInside { get; set; } = 0.5;
        public double InjectionPosition { get; set; } = 0;
        public double InjectionRotation { get; set; } = 0;
    }

    public partial class SprueExternalFrame
    {
        public double Margin { get; set; } = 3;
        public double CornerRadius { get; set; } = 2;
        public double FrameDiameter { get; set; } = 2;
        public double MoveZ { get; set; } = 0;
        public int ConnectorCount { get; set; } = 1;
        public double ConnectorSeparation { get; set; } = 5;
        public double ConnectorDiameter { get; set; } = 1;
        public double ConnectorLength { get; set; } = 3;
        public double SideOffsetA { get; set; } = 0;
        public double SideOffsetB { get; set; } = 0;
        public bool EndConnectors { get; set; } = true;
        public double EndConnectorLength { get; set; } = 3;
        public double EndOffsetA { get; set; } = 0;
        public double EndOffsetB { get; set; } = 0;
    }

    // The connector chain from a tree's wire to each hung copy, and the collision clearance.
    public partial class SprueConnectors
    {
        public int Copies { get; set; } = 10;
        public double Separation { get; set; } = 8;
        public double ClearanceMargin { get; set; } = 0.5;
        public double ConnectorLength { get; set; } = 4;
        public double ConnectorDiameter { get; set; } = 1;
        public double ConnectorAngle { get; set; } = 30;
        public double ConnectorRotation { get; set; } = 0;
    }

    public partial class SprueHelix : SprueConnectors
    {
        public double BaseWidth { get; set; } = 30;
        public double BaseHeight { get; set; } = 3;
        public double TrunkDiameter { get; set; } = 6;
        public double TrunkLength { get; set; } = 60;
        public double HelixDiameter { get; set; } = 40;
        public double WireDiameter { get; set; } = 2.5;
        public int Turns { get; set; } = 3;
        public int SupportCount { get; set; } = 4;
        public double SupportDiameter { get; set; } = 2;
    }

    public partial class SprueSpiral : SprueConnectors
    {
        public double MaxDiameter { get; set; } = 80;
        public double InnerDiameter { get; set; } = 20;
        public double TurnSpacing { get; set; } = 12;
        public double Turns { get; set; } = 2.5;
        public double WireDiameter { get; set; } = 2.5;
        public double Height { get; set; } = 10;
        public double CentreDiameter { get; set; } = 8;
        public int SpokeCount { get; set; } = 4;
        public double LegDiameter { get; set; } = 2.5;
        public double LegSeparation { get; set; } = 20;
        public bool ShowBase { get; set; }
        public double BaseCellSize { get; set; } = 6;
        public double BaseWallThickness { get; set; } = 1;
        public double BaseThickness { get; set; } = 2;
    }

    public partial class SprueClusterTree
    {
        public double Diameter { get; set; } = 50;
        public double Height { get; set; } = 60;
        public int CellsAround { get; set; } = 6;
        public int Rows { get; set; } = 4;
        public double WireDiameter { get; set; } = 2;
        public double CentralDiameter { get; set; } = 6;
        public double BaseHeight { get; set; } = 3;
        public double WireOffsetZ { get; set; } = 5;
        public double LegDiameter { get; set; } = 2.5;
        public int LegCount { get; set; } = 4;
        public double LegSeparation { get; set; } = 20;
        public bool ShowRings { get; set; } = true;
        public double ConnectorDiameter { get; set; } = 1;
        public double ConnectorLength { get; set; } = 4;
        public double ConnectorAngle { get; set; } = 0;
        public double ConnectorRotation { get; set; } = 0;
        public double SecuringConnectorDiameter { get; set; } = 0.8;
    }

    public partial class SprueTree
    {
        public double Height { get; set; } = 60;
        public double BottomDiameter { get; set; } = 8;
        public double TopDiameter { get; set; } = 5;
        public double BaseDiameter { get; set; } = 40;
        public double BaseHeight { get; set; } = 3;
        public int Floors { get; set; } = 4;
        public int PerFloor { get; set; } = 6;
        public double FloorStagger { get; set; } = 30;
        public double HeightStagger { get; set; } = 0;
        public double VerticalSeparation { get; set; } = 0;
        public double ConnectorDiameter { get; set; } = 1.5;
        public double ClearanceMargin { get; set; } = 0.5;
    }

    // A piece to hang: its mesh, reduced meshes for preview and collisions, and where it is held.
    public partial class SpruePieceElement
    {
        public Mesh Mesh { get; set; }
        public Mesh PreviewMesh { get; set; }
        public Mesh CollisionMesh { get; set; }
        public Point3d Anchor { get; set; } = Point3d.Unset;
        public int Copies { get; set; } = 10;
        public double ClearanceMargin { get; set; } = 0.5;
        public double ConnectorDiameter { get; set; } = 1;
        public double ConnectorLength { get; set; } = 4;
        public double ConnectorAngle { get; set; } = 30;
        public double ConnectorRotation { get; set; } = 0;
        public double ConnectorInside { get; set; } = 0.3;
        public double SecuringConnectorDiameter { get; set; } = 0.8;

        private BoundingBox Box => (CollisionMesh ?? Mesh)?.GetBoundingBox(true) ?? BoundingBox.Empty;
        public Point3d AnchorOrDefault() => Anchor.IsValid ? Anchor : BottomOrDefault();
        public Point3d BottomOrDefault() => Anchor.IsValid ? Anchor : new Point3d(Box.Center.X, Box.Center.Y, Box.Min.Z);
        public Point3d TopOrDefault() => new Point3d(Box.Center.X, Box.Center.Y, Box.Max.Z);
    }

    public partial class SprueHelixElement : SpruePieceElement
    {
        public Point3d AnchorBottom { get; set; } = Point3d.Unset;
        public Point3d AnchorTop { get; set; } = Point3d.Unset;
    }

    public partial class SprueSpiralElement : SpruePieceElement { }
    public partial class SprueClusterElement : SpruePieceElement { }
    public partial class SprueTreeElement : SpruePieceElement { }
}
