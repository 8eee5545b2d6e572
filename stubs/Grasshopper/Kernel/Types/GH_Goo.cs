// Stands in for Grasshopper's goo types (the wrappers data travels in between parameters) and
// GH_Convert. Casting goes through the wrapped value: same type, or an IConvertible conversion;
// geometry is wrapped in its own goo, and a mesh parameter meshes a Brep, Extrusion or SubD.
using System;
using System.Globalization;
using Rhino.Geometry;

namespace Grasshopper.Kernel.Types
{
  public interface IGH_Goo
  {
    bool IsValid { get; }
    string TypeName { get; }
    IGH_Goo Duplicate();
    bool CastFrom(object source);
    bool CastTo<Q>(out Q target);
    object ScriptVariable();
  }

  public abstract partial class GH_Goo<T> : IGH_Goo
  {
    protected GH_Goo() { }
    protected GH_Goo(T value) { Value = value; }
    public T Value { get; set; }
    public virtual bool IsValid => Value != null;
    public virtual string TypeName => typeof(T).Name;
    /// <summary>
    /// The copy shares any reference-type Value with the original, such as a mesh. Grasshopper's
    /// geometry goo duplicates its geometry when it is duplicated.
    /// </summary>
    public virtual IGH_Goo Duplicate() => (IGH_Goo)MemberwiseClone();
    public virtual object ScriptVariable() => Value;

    public virtual bool CastFrom(object source)
    {
      if (source is IGH_Goo goo) source = goo.ScriptVariable();
      if (source is T t) { Value = t; return true; }
      if (!(Convert(source, typeof(T)) is T c)) return false;
      Value = c;
      return true;
    }

    bool IGH_Goo.CastTo<Q>(out Q target) { target = default; return CastTo(ref target); }

    public virtual bool CastTo<Q>(ref Q target)
    {
      object v = Convert(Value, typeof(Q));
      if (v is Q q) target = q;
      return v is Q;
    }

    public virtual string TypeDescription => TypeName;

    internal static object Convert(object v, Type to)
    {
      if (v == null) return null;
      if (to.IsInstanceOfType(v)) return v;
      if (!(v is IConvertible) || !typeof(IConvertible).IsAssignableFrom(to)) return null;
      try { return System.Convert.ChangeType(v, to, CultureInfo.InvariantCulture); }
      catch (Exception) { return null; }
    }

    public override string ToString() => System.Convert.ToString(Value, CultureInfo.InvariantCulture) ?? "<null>";
  }

  public partial class GH_Integer : GH_Goo<int> { public GH_Integer() { } public GH_Integer(int v) : base(v) { } }
  public partial class GH_Number : GH_Goo<double> { public GH_Number() { } public GH_Number(double v) : base(v) { } }
  public partial class GH_String : GH_Goo<string> { public GH_String() { } public GH_String(string v) : base(v) { } }
  public partial class GH_Boolean : GH_Goo<bool> { public GH_Boolean() { } public GH_Boolean(bool v) : base(v) { } }
  public partial class GH_Plane : GH_Goo<Plane> { public GH_Plane() { } public GH_Plane(Plane v) : base(v) { } }
  public partial class GH_Transform : GH_Goo<Transform> { public GH_Transform() { } public GH_Transform(Transform v) : base(v) { } }

  /// <summary>Carries any object through generic parameters unchanged.</summary>
  public partial class GH_ObjectWrapper : GH_Goo<object>
  {
    public GH_ObjectWrapper() { }
    public GH_ObjectWrapper(object value) : base(value) { }
  }

  public interface IGH_GeometricGoo : IGH_Goo
  {
    BoundingBox Boundingbox { get; }
    IGH_GeometricGoo DuplicateGeometry();
    IGH_GeometricGoo Transform(Transform xform);
  }

  /// <summary>Geometry goo; T is Rhino geometry or a plug-in's own placed type (which overrides these).</summary>
  public abstract partial class GH_GeometricGoo<T> : GH_Goo<T>, IGH_GeometricGoo
  {
    protected GH_GeometricGoo() { }
    protected GH_GeometricGoo(T value) : base(value) { }
    public virtual BoundingBox Boundingbox => (Value as GeometryBase)?.GetBoundingBox(true) ?? BoundingBox.Empty;

    public virtual IGH_GeometricGoo DuplicateGeometry()
    {
      var copy = (GH_GeometricGoo<T>)MemberwiseClone();
      if (Value is GeometryBase g) copy.Value = (T)(object)g.Duplicate();
      return copy;
    }

    public virtual IGH_GeometricGoo Transform(Transform xform)
    {
      (Value as GeometryBase)?.Transform(xform);
      return this;
    }

    public override string ToString() => $"{Value} box {Boundingbox}";
  }

  public partial class GH_Mesh : GH_GeometricGoo<Mesh>
  {
    public GH_Mesh() { }
    public GH_Mesh(Mesh m) : base(m) { }

    /// <summary>Meshes a Brep, Extrusion or SubD that flows into a mesh parameter, as Grasshopper does.</summary>
    public override bool CastFrom(object source)
    {
      // Mesh.CreateFromBrep returns one mesh per brep face, and only the first is kept here. A
      // many-faced brep, such as a box, therefore becomes one face's mesh, whereas Grasshopper
      // joins all the face meshes into one.
      var mesh = GH_Convert.ToGeometryBase(source) switch
      {
        Brep b => Mesh.CreateFromBrep(b, MeshingParameters.Default)?[0],
        Extrusion e => Mesh.CreateFromExtrusion(e, MeshingParameters.Default),
        SubD s => Mesh.CreateFromSubD(s, 0),
        _ => null,
      };
      if (mesh == null) return base.CastFrom(source);
      Value = mesh;
      return true;
    }
  }
  public partial class GH_Curve : GH_GeometricGoo<Curve> { public GH_Curve() { } public GH_Curve(Curve c) : base(c) { } }
}

namespace Grasshopper.Kernel
{
  using Grasshopper.Kernel.Types;

  public static partial class GH_Convert
  {
    public static GeometryBase ToGeometryBase(object data) =>
      (data is IGH_Goo goo ? goo.ScriptVariable() : data) as GeometryBase;

    public static IGH_GeometricGoo ToGeometricGoo(object data)
    {
      if (data is IGH_GeometricGoo goo) return goo;
      return ToGeometryBase(data) switch
      {
        Mesh m => new GH_Mesh(m),
        Brep b => new GH_Brep(b),
        Extrusion e => new GH_Brep(e.ToBrep()),
        SubD s => new GH_SubD(s),
        Curve c => new GH_Curve(c),
        Surface s => new GH_Surface(s),
        _ => null,
      };
    }
  }
}
