// Stands in for the maker's jewelry geometry kernel (no registry serves it): a catalog asset, its 2D profile as points.
namespace ShapesKernel.Models
{
    public partial class Point2DShape
    {
        public double X { get; set; }
        public double Y { get; set; }
    }

    public partial class Asset
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Semantic { get; set; }
        public string Type { get; set; }
        public bool Standard { get; set; }
        public bool IsDefault { get; set; }
        public string Preview { get; set; }
        public int Version { get; set; }
        // The profile's left half (or whole closed outline); ParametersRight is an optional other half.
        public Point2DShape[] Parameters { get; set; } = new Point2DShape[0];
        public Point2DShape[] ParametersRight { get; set; }

        public Point2DShape[] RightHalfPoints() => ParametersRight != null && ParametersRight.Length > 0 ? ParametersRight : null;
    }

    public partial class FingerSize
    {
        public FingerSize() { }
        public FingerSize(FingerSize other) { RegionId = other.RegionId; Size = other.Size; Diameter = other.Diameter; Length = other.Length; }

        public string RegionId { get; set; } = "CUSTOM";
        public string Size { get; set; } = "16.92";
        public double Diameter { get; set; } = 16.92;
        public double Length { get; set; } = 16.92 * System.Math.PI;
    }
}
