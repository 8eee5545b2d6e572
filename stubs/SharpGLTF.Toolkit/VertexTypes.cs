// Stands in for SharpGLTF.Toolkit's vertex types (SharpGLTF.Geometry.VertexTypes): a position with its
// normal, one texture coordinate set, and no skinning.
using System.Numerics;

namespace SharpGLTF.Geometry.VertexTypes
{
  /// <summary>What a vertex places: its position and, when it has one, its normal.</summary>
  public interface IVertexGeometry
  {
    Vector3 GetPosition();
    bool TryGetNormal(out Vector3 normal);
  }

  /// <summary>What a vertex carries for the material: its texture coordinate sets.</summary>
  public interface IVertexMaterial
  {
    int MaxTextCoords { get; }
    Vector2 GetTexCoord(int set);
  }

  /// <summary>What a vertex carries for skinning (nothing here).</summary>
  public interface IVertexSkinning { }

  public partial struct VertexPositionNormal : IVertexGeometry
  {
    public Vector3 Position;
    public Vector3 Normal;

    public VertexPositionNormal(ref Vector3 position, ref Vector3 normal) { Position = position; Normal = normal; }

    public Vector3 GetPosition() => Position;
    public bool TryGetNormal(out Vector3 normal) { normal = Normal; return true; }
  }

  public partial struct VertexTexture1 : IVertexMaterial
  {
    public Vector2 TexCoord;

    public VertexTexture1(Vector2 uv) { TexCoord = uv; }

    public int MaxTextCoords => 1;
    public Vector2 GetTexCoord(int set) => TexCoord;
  }

  public partial struct VertexEmpty : IVertexMaterial, IVertexSkinning
  {
    public int MaxTextCoords => 0;
    public Vector2 GetTexCoord(int set) => Vector2.Zero;
  }
}
