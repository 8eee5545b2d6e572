using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Rhino.Geometry;
using ShapesKernel.Enums;
using ShapesKernel.Gems;
using Xunit;

using Artisan.Tests.Grasshopper;

namespace Artisan.Tests.Gems
{
  public class GemsTests
  {
    private static double Width(object geometry) => ((GeometryBase)geometry).GetBoundingBox(true).Diagonal.X;

    [Fact]
    public void Job1_GemByCarat_SizeMeshCurveDictionarySemantic_ShapeByIndexOrName()
    {
      var r = Gh.Solve(@"{ ""components"": [
        { ""id"": ""a"", ""type"": ""Gem by Carat"", ""inputs"": { ""Carat"": 1.0, ""Shape"": ""ROUND"", ""Plane"": { ""origin"": [0, 0, 5] } } },
        { ""id"": ""b"", ""type"": ""Gem by Carat"", ""inputs"": { ""Carat"": 1.0, ""Shape"": 1, ""Compound"": ""ruby"" } },
        { ""id"": ""c"", ""type"": ""Gem by Carat"", ""inputs"": { ""Shape"": ""blob"" } } ] }");
      var gem = (GemObject)r["a"]["Gem"].Single();
      Assert.InRange(gem.Gem.SizeX, 6.4, 6.5);
      Assert.Equal(gem.Gem.SizeX, Width(r["a"]["Gem Mesh"].Single()), 3);
      var box = ((Mesh)r["a"]["Gem Mesh"].Single()).GetBoundingBox(true);
      Assert.InRange(box.Min.Z, 1, 5);
      var curve = (Curve)r["a"]["Curve"].Single();
      Assert.InRange(curve.GetLength() / (Math.PI * gem.Gem.SizeX), 0.99, 1);
      Assert.Equal(5, curve.PointAt(0).Z, 9);
      Assert.Equal(gem.Gem.SizeX, ((Dictionary<string, object>)r["a"]["Dictionary"].Single())["size_x"]);
      Assert.Contains("6.45 mm x 6.45 mm", (string)r["a"]["Semantic"].Single());
      var oval = (GemObject)r["b"]["Gem"].Single();
      Assert.Equal((GemShape.Oval, GemCompound.Ruby), (oval.Gem.Shape, oval.Gem.Compound));
      Assert.True(oval.Gem.SizeY > oval.Gem.SizeX && oval.Gem.SizeX < gem.Gem.SizeX);
      Assert.Contains(r["c"].Messages, m => m.Key == GH_RuntimeMessageLevel.Warning && m.Value.Contains("blob"));
      Assert.Equal(GemShape.Round, ((GemObject)r["c"]["Gem"].Single()).Gem.Shape);
    }
  }
}
