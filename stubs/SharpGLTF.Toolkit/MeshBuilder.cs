// Stands in for SharpGLTF.Toolkit's mesh builders (SharpGLTF.Geometry): a mesh is a list of primitives,
// one per material, each a plain list of triangle corners; SceneBuilder writes them through SharpGLTF.Core.
using System.Collections.Generic;
using System.Numerics;
using System.Text.Json.Nodes;
using SharpGLTF.Geometry.VertexTypes;
using SharpGLTF.Materials;

namespace SharpGLTF.Geometry
{
  public partial struct VertexBuilder<TvG, TvM, TvS>
    where TvG : struct, IVertexGeometry
    where TvM : struct, IVertexMaterial
    where TvS : struct, IVertexSkinning
  {
    public TvG Geometry;
    public TvM Material;
    public TvS Skinning;

    public VertexBuilder(ref TvG geometry, ref TvM material) { Geometry = geometry; Material = material; Skinning = default; }
  }

  /// <summary>The corners of one primitive's triangles, three by three, and its material.</summary>
  public partial class PrimitiveBuilder
  {
    public MaterialBuilder Material { get; }
    internal readonly List<Vector3> Positions = new List<Vector3>();
    internal readonly List<Vector3> Normals = new List<Vector3>();
    internal readonly List<Vector2> TexCoords = new List<Vector2>();

    internal PrimitiveBuilder(MaterialBuilder material) { Material = material; }
  }

  public partial class PrimitiveBuilder<TvG, TvM, TvS> : PrimitiveBuilder
    where TvG : struct, IVertexGeometry
    where TvM : struct, IVertexMaterial
    where TvS : struct, IVertexSkinning
  {
    internal PrimitiveBuilder(MaterialBuilder material) : base(material) { }

    public void AddTriangle(VertexBuilder<TvG, TvM, TvS> a, VertexBuilder<TvG, TvM, TvS> b, VertexBuilder<TvG, TvM, TvS> c)
    {
      foreach (var v in new[] { a, b, c })
      {
        Positions.Add(v.Geometry.GetPosition());
        if (v.Geometry.TryGetNormal(out Vector3 n)) Normals.Add(n);
        if (v.Material.MaxTextCoords > 0) TexCoords.Add(v.Material.GetTexCoord(0));
      }
    }
  }

  /// <summary>What a scene reads from any mesh builder.</summary>
  public abstract partial class MeshBuilderBase
  {
    public string Name { get; set; }
    public JsonNode Extras { get; set; }
    internal readonly List<PrimitiveBuilder> Primitives = new List<PrimitiveBuilder>();
  }

  public partial class MeshBuilder<TvG, TvM, TvS> : MeshBuilderBase
    where TvG : struct, IVertexGeometry
    where TvM : struct, IVertexMaterial
    where TvS : struct, IVertexSkinning
  {
    public MeshBuilder(string name = null) { Name = name; }

    /// <summary>The primitive of the material, made on first use.</summary>
    public PrimitiveBuilder<TvG, TvM, TvS> UsePrimitive(MaterialBuilder material)
    {
      foreach (var p in Primitives)
        if (p.Material == material) return (PrimitiveBuilder<TvG, TvM, TvS>)p;
      var primitive = new PrimitiveBuilder<TvG, TvM, TvS>(material);
      Primitives.Add(primitive);
      return primitive;
    }
  }
}
