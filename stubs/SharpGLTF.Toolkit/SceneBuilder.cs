// Stands in for SharpGLTF.Toolkit's scene builders (SharpGLTF.Scenes): a scene is a list of rigid mesh
// instances, each on its own node; ToGltf2 writes them through SharpGLTF.Core (one glTF mesh per mesh
// builder, one material per material builder, a node per instance, extras carried over).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Text.Json.Nodes;
using SharpGLTF.Geometry;
using SharpGLTF.Materials;
using SharpGLTF.Memory;
using SharpGLTF.Schema2;

namespace SharpGLTF.Scenes
{
  public partial class NodeBuilder
  {
    public string Name { get; set; }
    public Matrix4x4 LocalMatrix { get; set; } = Matrix4x4.Identity;
    public JsonNode Extras { get; set; }

    public NodeBuilder(string name = null) { Name = name; }
  }

  public partial class SceneBuilder : IConvertibleToGltf2
  {
    private readonly List<KeyValuePair<MeshBuilderBase, NodeBuilder>> _instances = new List<KeyValuePair<MeshBuilderBase, NodeBuilder>>();

    public JsonNode Extras { get; set; }

    /// <summary>
    /// Both overloads return nothing in this stub, unlike SharpGLTF, where each returns the
    /// InstanceBuilder of the instance just added.
    /// </summary>
    public void AddRigidMesh(MeshBuilderBase mesh, Matrix4x4 transform) =>
      AddRigidMesh(mesh, new NodeBuilder(mesh?.Name) { LocalMatrix = transform });

    public void AddRigidMesh(MeshBuilderBase mesh, NodeBuilder node) =>
      _instances.Add(new KeyValuePair<MeshBuilderBase, NodeBuilder>(mesh, node));

    public ModelRoot ToGltf2()
    {
      var model = ModelRoot.CreateModel();
      var scene = model.UseScene(0);
      scene.Extras = Extras?.DeepClone();
      var meshes = new Dictionary<MeshBuilderBase, Schema2.Mesh>();
      var materials = new Dictionary<MaterialBuilder, Material>();

      foreach (var instance in _instances)
      {
        var node = scene.CreateNode(instance.Value.Name);
        node.LocalMatrix = instance.Value.LocalMatrix;
        node.Extras = instance.Value.Extras?.DeepClone();
        if (!meshes.TryGetValue(instance.Key, out var mesh)) meshes[instance.Key] = mesh = WriteMesh(model, instance.Key, materials);
        if (mesh != null) node.Mesh = mesh;
      }
      return model;
    }

    /// <summary>Null when the builder holds no triangle (glTF has no empty meshes).</summary>
    private static Schema2.Mesh WriteMesh(ModelRoot model, MeshBuilderBase builder, Dictionary<MaterialBuilder, Material> materials)
    {
      var filled = builder.Primitives.Where(p => p.Positions.Count >= 3).ToList();
      if (filled.Count == 0) return null;
      var mesh = model.CreateMesh(builder.Name);
      mesh.Extras = builder.Extras?.DeepClone();
      foreach (var p in filled)
      {
        var primitive = mesh.CreatePrimitive();
        var position = Vertices(model, p.Positions.SelectMany(v => new[] { v.X, v.Y, v.Z }), 3);
        position.UpdateBounds();
        primitive.SetVertexAccessor("POSITION", position);
        if (p.Normals.Count == p.Positions.Count)
          primitive.SetVertexAccessor("NORMAL", Vertices(model, p.Normals.SelectMany(v => new[] { v.X, v.Y, v.Z }), 3));
        if (p.TexCoords.Count == p.Positions.Count)
          primitive.SetVertexAccessor("TEXCOORD_0", Vertices(model, p.TexCoords.SelectMany(v => new[] { v.X, v.Y }), 2));

        // Every triangle corner is written as its own vertex, so the index list is simply 0 to n-1
        // and no vertex is shared; SharpGLTF's toolkit instead merges equal vertices and indexes
        // the shared ones.
        var indices = Enumerable.Range(0, p.Positions.Count).Select(i => (uint)i).ToArray();
        var indexBytes = new byte[indices.Length * 4];
        System.Buffer.BlockCopy(indices, 0, indexBytes, 0, indexBytes.Length);
        var indexAccessor = model.CreateAccessor(null);
        indexAccessor.SetIndexData(model.UseBufferView(indexBytes, 0, null, 0, BufferMode.ELEMENT_ARRAY_BUFFER), 0, indices.Length, IndexEncodingType.UNSIGNED_INT);
        primitive.SetIndexAccessor(indexAccessor);

        if (p.Material != null)
        {
          if (!materials.TryGetValue(p.Material, out var material)) materials[p.Material] = material = WriteMaterial(model, p.Material);
          primitive.Material = material;
        }
      }
      return mesh;
    }

    private static Accessor Vertices(ModelRoot model, IEnumerable<float> values, int dimensions)
    {
      var data = values.ToArray();
      var bytes = new byte[data.Length * 4];
      System.Buffer.BlockCopy(data, 0, bytes, 0, bytes.Length);
      var accessor = model.CreateAccessor(null);
      accessor.SetVertexData(model.UseBufferView(bytes, 0, null, 0, BufferMode.ARRAY_BUFFER), 0, data.Length / dimensions, dimensions == 3 ? AttributeFormat.Float3 : AttributeFormat.Float2);
      return accessor;
    }

    private static Material WriteMaterial(ModelRoot model, MaterialBuilder builder)
    {
      var material = model.CreateMaterial(builder.Name);
      material.InitializePBRMetallicRoughness();
      material.DoubleSided = builder.DoubleSided;
      var baseColor = material.FindChannel("BaseColor");
      if (baseColor.HasValue)
      {
        var channel = baseColor.Value;
        channel.Color = builder.BaseColor;
      }
      return material;
    }
  }
}
