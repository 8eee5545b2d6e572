// Stands in for SharpGLTF.Toolkit's MaterialBuilder (SharpGLTF.Materials): a name, double-sidedness,
// a metallic-roughness shader and a base colour, which SceneBuilder writes as a SharpGLTF.Core material.
using System.Numerics;

namespace SharpGLTF.Materials
{
  public enum KnownChannel { BaseColor }

  public enum KnownProperty { RGBA }

  public partial class MaterialBuilder
  {
    public string Name { get; set; }
    public bool DoubleSided { get; set; }
    public string ShaderStyle { get; private set; }
    public Vector4 BaseColor { get; private set; } = Vector4.One;

    public MaterialBuilder(string name = null) { Name = name; }

    public MaterialBuilder WithDoubleSide(bool enabled) { DoubleSided = enabled; return this; }
    public MaterialBuilder WithMetallicRoughnessShader() { ShaderStyle = "PBRMetallicRoughness"; return this; }

    public MaterialBuilder WithChannelParam(KnownChannel channel, KnownProperty property, Vector4 value)
    {
      if (channel == KnownChannel.BaseColor && property == KnownProperty.RGBA) BaseColor = value;
      return this;
    }
  }
}
