// Stands in for the maker's jewelry geometry kernel (no registry serves it): gem objects. A gem is
// built in world XY with its girdle on z = 0, the crown and table above, the pavilion down to the
// culet below; its outline follows the shape, its sizes the Gem, and GemTransform places it.
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using ShapesKernel.Enums;
using ShapesKernel.Serializers.Backend;

namespace ShapesKernel.Gems
{
    /// <summary>How a shape is cut: its outline, the table as a part of the width and the crown as a part of the depth.</summary>
    public partial class GemTemplate
    {
        public GemShape Shape { get; set; }
        public double Table { get; set; } = 0.57;
        public double Crown { get; set; } = 0.25;
        internal OutlineKind Outline { get; set; }

        public static GemTemplate For(GemShape shape)
        {
            var t = new GemTemplate { Shape = shape };
            switch (shape)
            {
                case GemShape.Pear: t.Outline = OutlineKind.Pear; break;
                case GemShape.Marquise: t.Outline = OutlineKind.Marquise; break;
                case GemShape.Heart: case GemShape.HeartBaguette: t.Outline = OutlineKind.Heart; break;
                case GemShape.Cushion: case GemShape.CushionBrilliant: t.Outline = OutlineKind.Cushion; break;
                case GemShape.Princess: t.Outline = OutlineKind.Rectangle; break;
                case GemShape.Trillion: case GemShape.Triangle: t.Outline = OutlineKind.Triangle; break;
                case GemShape.TrapezoidBrilliant: t.Outline = OutlineKind.Trapezoid; break;
                case GemShape.Coffin: t.Outline = OutlineKind.Hexagon; break;
                case GemShape.Calf: t.Outline = OutlineKind.Pentagon; break;
                // Step cuts: a wider table.
                case GemShape.Emerald: case GemShape.SquareEmerald: case GemShape.Asscher: case GemShape.Radiant:
                    t.Outline = OutlineKind.Octagon; t.Table = 0.65; break;
                case GemShape.Baguette: t.Outline = OutlineKind.Rectangle; t.Table = 0.65; break;
                case GemShape.BaguetteTapered: t.Outline = OutlineKind.Trapezoid; t.Table = 0.65; break;
                default: t.Outline = OutlineKind.Ellipse; break;
            }
            return t;
        }
    }

    public partial class GemObject
    {
        public GemObject(GemTemplate template, Gem gem)
        {
            Gem = gem;
            GemTemplate = template ?? GemTemplate.For(gem.Shape);
        }

        public GemTemplate GemTemplate { get; }
        public Gem Gem { get; }
        public Plane Plane { get; set; } = Plane.WorldXY;
        /// <summary>Maps the gem from world XY to where it is placed; GetMesh applies it, GetCurve does not.</summary>
        public Transform GemTransform { get; set; } = Transform.Identity;

        private List<Point3d> Girdle() => MeshShapes.Outline(GemTemplate.Outline, Gem.SizeX, Gem.SizeY);

        /// <summary>The placed gem: culet, girdle, table and its centre lofted.</summary>
        public Mesh GetMesh()
        {
            var girdle = Girdle();
            double crown = Gem.SizeZ * GemTemplate.Crown;
            var table = MeshShapes.Scale(girdle, GemTemplate.Table, GemTemplate.Table, crown);
            var mesh = MeshShapes.Loft(new IList<Point3d>[]
            {
                new[] { new Point3d(0, 0, crown - Gem.SizeZ) }, girdle, table, new[] { new Point3d(0, 0, crown) },
            });
            mesh.Transform(GemTransform);
            return mesh;
        }

        /// <summary>The girdle outline in world XY (closed).</summary>
        public Curve GetCurve()
        {
            var girdle = Girdle();
            girdle.Add(girdle[0]);
            return new PolylineCurve(girdle);
        }
    }

    public partial class GemGenerator
    {
        public GemObject GetGemObject(Gem gem) => new GemObject(GemTemplate.For(gem.Shape), gem);
        public GemObject GetGemObject(GemShape shape, GemCompound compound, double x) => GetGemObject(Gem.GetGemProportionByX(shape, compound, x));
        public GemObject GetGemObject(GemShape shape, GemCompound compound, double x, double y, double z) =>
            GetGemObject(Gem.GetGemProportionByXYZ(shape, compound, x, y, z));
        public GemObject GetGemObjectByCarats(GemShape shape, GemCompound compound, double carats) =>
            GetGemObject(Gem.GetGemProportionByCt(shape, compound, carats));
    }

    public static partial class GemObjectSerializer
    {
        /// <summary>The gem's values: shape, compound, size_x, size_y, size_z, carat.</summary>
        public static Dictionary<string, object> ToDictionary(GemObject gemObject) => ModelRecord.Flatten(gemObject?.Gem, string.Empty);
    }
}

namespace ShapesKernel.CustomObjects
{
    /// <summary>A baked gem: its mesh in the document, the gem and its plane kept with it.</summary>
    public partial class GemstoneUnlistedCustomObject : Rhino.DocObjects.Custom.CustomMeshObject
    {
        public GemstoneUnlistedCustomObject() { }
        public GemstoneUnlistedCustomObject(Gems.GemObject gemObject, Mesh mesh, Plane plane) : base(mesh)
        {
            GemObject = gemObject;
            Plane = plane;
        }

        public Gems.GemObject GemObject { get; }
        public Plane Plane { get; }
    }
}
