namespace ArtisanGrasshopper
{
  using Grasshopper.Kernel;
  using Grasshopper.Kernel.Types;
  using Rhino.Geometry;
  using ShapesKernel.Gems;
  using System;
  using System.Collections.Generic;

  /// <summary>
  /// Grasshopper data type for Part — the piece layer of the jewel.
  /// A Part isn't geometry itself, but it wraps it for the components that
  /// assemble a piece, and it even draws it in the view so it can be seen.
  /// </summary>
  public class GH_Part : GH_Goo<Part>, IGH_PreviewData
  {
    #region constructors
    public GH_Part() : base() { }

    public GH_Part(Part value) : base(value) { }

    public override IGH_Goo Duplicate() => new GH_Part(Value);

    /// <summary>
    /// A part with an empty path counts as invalid even when its value is set.
    /// </summary>
    public override bool IsValid => Value != null && !String.IsNullOrEmpty(Value.Path);

    public override string TypeName => "Part";
    public override string TypeDescription => "A named part of the jewel for the web exporters: record prefix, geometry and material.";

    public override string ToString() => Value != null ? Value.ToString() : "Null Part";
    #endregion

    /// <summary>
    /// Scripts receive the Part itself rather than this wrapper.
    /// </summary>
    public override object ScriptVariable() => Value;

    /// <summary>
    /// Accepts a Part or another GH_Part.
    /// </summary>
    public override bool CastFrom(object source)
    {
      switch (source)
      {
        case Part part:
          Value = part; return true;
        case GH_Part ghPart:
          Value = ghPart.Value; return true;
      }
      return false;
    }
    public override bool CastTo<Q>(ref Q target)
    {
      if (Value != null && typeof(Q).IsAssignableFrom(typeof(Part)))
      {
        target = (Q)(object)Value;
        return true;
      }
      return false;
    }

    public BoundingBox ClippingBox
    {
      get
      {
        BoundingBox result = BoundingBox.Empty;
        if (Value == null) return result;
        // Metal entries are looked at one by one, because the metal list can hold nulls that the
        // part itself never filters out.
        foreach (GeometryBase geo in Value.Metal)
          if (geo != null) result.Union(geo.GetBoundingBox(false));
        // Mesh metal would be counted twice here, once above and once in Meshes; a union of the
        // same box leaves the result unchanged.
        foreach (Mesh mesh in Meshes())
          result.Union(mesh.GetBoundingBox(false));
        return result;
      }
    }
    /// <summary>
    /// Only brep-like metal is yielded here: extrusions and SubDs are converted to breps each time
    /// this is enumerated, and meshes, curves and other types are left to other paths.
    /// </summary>
    private IEnumerable<Brep> MetalBreps()
    {
      if (Value == null) yield break;
      foreach (GeometryBase geo in Value.Metal)
      {
        switch (geo)
        {
          case Brep brep:
            yield return brep;
            break;
          case Extrusion extrusion:
            if (extrusion.ToBrep() is Brep fromExtrusion) yield return fromExtrusion;
            break;
          case SubD subd:
            if (subd.ToBrep() is Brep fromSubD) yield return fromSubD;
            break;
          default:
            break;
        }
      }
    }
    /// <summary>
    /// Mesh metal comes first, then the gem meshes; gems with no mesh are skipped.
    /// </summary>
    private IEnumerable<Mesh> Meshes()
    {
      if (Value == null) yield break;
      foreach (GeometryBase geo in Value.Metal)
        if (geo is Mesh mesh) yield return mesh;
      foreach (GemObject gem in Value.Gems)
      {
        Mesh mesh = gem?.GetMesh();
        if (mesh != null) yield return mesh;
      }
    }

    /// <summary>
    /// Previews the part: its metal breps (extrusions and SubDs as breps), its
    /// metal meshes and its gem meshes, all in the preview's color.
    /// </summary>
    public void DrawViewportWires(GH_PreviewWireArgs args)
    {
      foreach(Brep brep in MetalBreps())
      {
        // -1 keeps the pipeline's default wire density.
        args.Pipeline.DrawBrepWires(brep, args.Color, -1);
      }
      foreach (Mesh mesh in Meshes())
        args.Pipeline.DrawMeshWires(mesh, args.Color);
    }

    public void DrawViewportMeshes(GH_PreviewMeshArgs args)
    {
      foreach (Brep brep in MetalBreps())
        args.Pipeline.DrawBrepShaded(brep, args.Material);
      foreach (Mesh mesh in Meshes())
        args.Pipeline.DrawMeshShaded(mesh, args.Material);
    }
  }
}
