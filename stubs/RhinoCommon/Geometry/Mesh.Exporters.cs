// Stands in for the Rhino.Geometry.Mesh members the exporters call: texture coordinates, welding,
// meshing an extrusion (the stand-in's extrusion carries its mesh) and the meshing settings.
using System.Collections.Generic;

namespace Rhino.Geometry
{
  public partial struct Point2f
  {
    public float X, Y;
    public Point2f(float x, float y) { X = x; Y = y; }
  }

  public partial class MeshTextureCoordinateList : List<Point2f> { }

  public partial class MeshingParameters
  {
    public bool RefineGrid { get; set; } = true;
    public bool SimplePlanes { get; set; }
    public bool JaggedSeams { get; set; }
    public double Tolerance { get; set; }
    public double RelativeTolerance { get; set; }
    public double MinimumTolerance { get; set; }
    public double GridAngle { get; set; }
    public double RefineAngle { get; set; }
    public double GridAspectRatio { get; set; }
    public int GridMinCount { get; set; }
    public int GridMaxCount { get; set; }
    public double MinimumEdgeLength { get; set; }
    public double MaximumEdgeLength { get; set; }
  }

  public partial class Mesh
  {
    private MeshTextureCoordinateList _textureCoordinates;
    public MeshTextureCoordinateList TextureCoordinates => _textureCoordinates ??= new MeshTextureCoordinateList();

    public static Mesh CreateFromExtrusion(Extrusion extrusion, MeshingParameters meshingParameters) => extrusion?.Mesh?.DuplicateMesh();

    /// <summary>Joins corners at the same position; the angle is not looked at (every shared edge is welded).
    /// Normals and texture coordinates of the old corners are dropped.</summary>
    public void Weld(double angleToleranceRadians)
    {
      Vertices.CombineIdentical(true, true);
      Normals.Clear();
      TextureCoordinates.Clear();
    }
  }
}
