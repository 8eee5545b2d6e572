/*
 * Wraps a GemObject so Grasshopper can pass it between components, preview it and bake it. Bounds,
 * the mesh cast and drawing all use the gem's GetMesh, which is called afresh on each access. A
 * transform leaves the wrapped gem untouched and builds a new GemObject from the same template and
 * gem on a moved plane. Baking adds the gem, its mesh and its plane to the Rhino document as one
 * custom object.
 */
namespace ArtisanGrasshopper
{
  using Grasshopper.Kernel;
  using Grasshopper.Kernel.Types;
  using Rhino;
  using Rhino.DocObjects;
  using Rhino.DocObjects.Custom;
  using Rhino.Geometry;
  using ShapesKernel.CustomObjects;
  using ShapesKernel.Gems;
  using System;


  /// <summary>
  /// Grasshopper goo wrapper for GemObject that supports preview display and baking.
  /// Displays the gem mesh in the viewport without text overlays.
  /// Bakes as a GemstoneUnlistedCustomObject.
  /// </summary>
  public class GH_GemObject : GH_GeometricGoo<GemObject>, IGH_BakeAwareData, IGH_PreviewData
  {
    #region constructors

    public GH_GemObject() : base() { }

    public GH_GemObject(GemObject value) : base(value) { }

    #endregion constructors

    #region IGH_Goo members

    public override IGH_GeometricGoo DuplicateGeometry()
    {
      return new GH_GemObject(Value);
    }

    public override string ToString()
    {
      // The W figure is the gem's SizeY.
      return Value != null
          ? $"GemObject: {Value.Gem.Shape}, W={Value.Gem.SizeY}"
          : "Null GemObject";
    }

    public override bool IsValid
    {
      get { return Value != null; }
    }

    public override string TypeName
    {
      get { return "GemObject"; }
    }

    public override string TypeDescription
    {
      get { return "A gem object"; }
    }

    /// <summary>
    /// Returns the world bounding box of the gem mesh.
    /// </summary>
    public override BoundingBox Boundingbox
    {
      get
      {
        if (Value == null) return BoundingBox.Empty;
        // GetBoundingBox(false) asks for the fast box, which may be looser than the mesh's exact
        // extents.
        var mesh = Value.GetMesh();
        return mesh != null ? mesh.GetBoundingBox(false) : BoundingBox.Empty;
      }
    }

    public override BoundingBox GetBoundingBox(Transform xform)
    {
      if (Value == null) return BoundingBox.Empty;
      var mesh = Value.GetMesh();
      if (mesh == null) return BoundingBox.Empty;
      var bbox = mesh.GetBoundingBox(false);
      // BoundingBox.Transform moves the eight corners and encloses them in a new axis-aligned box,
      // so a rotated gem gets a box larger than its mesh.
      bbox.Transform(xform);
      return bbox;
    }

    public override IGH_GeometricGoo Transform(Transform xform)
    {
      // A null gem gives an empty wrapper rather than null.
      if (Value == null) return new GH_GemObject();
      // Plane is a struct, so this is a copy, and transforming it leaves Value.Plane unchanged.
      var newPlane = Value.Plane;
      newPlane.Transform(xform);
      var newGem = new GemObject(Value.GemTemplate, Value.Gem);
      newGem.Plane = newPlane;
      // GemTransform is rebuilt from WorldXY to the moved plane rather than composed with xform,
      // so only the plane's position and orientation carry over.
      newGem.GemTransform = Rhino.Geometry.Transform.PlaneToPlane(Plane.WorldXY, newPlane);
      return new GH_GemObject(newGem);
    }

    public override IGH_GeometricGoo Morph(SpaceMorph xmorph)
    {
      // The morph is not applied; the gem comes back as it was.
      return DuplicateGeometry();
    }
    #endregion IGH_Goo members

    #region casting methods

    public override bool CastTo<Q>(ref Q target)
    {
      // This matches GemObject and any of its base types, object included, and it succeeds even
      // when Value is null.
      if (typeof(Q).IsAssignableFrom(typeof(GemObject)))
      {
        target = (Q)(object)Value;
        return true;
      }

      if (typeof(Q) == typeof(Grasshopper.Kernel.Types.GH_Plane) && Value != null)
      {
        target = (Q)(object)new GH_Plane(Value.Plane);
        return true;
      }

      if (typeof(Q) == typeof(Grasshopper.Kernel.Types.GH_Mesh))
      {
        // The cast fails when there is no gem or no mesh, and control falls through to false.
        var mesh = Value?.GetMesh();
        if (mesh != null)
        {
          target = (Q)(object)new GH_Mesh(mesh);
          return true;
        }
      }

      return false;
    }

    public override bool CastFrom(object source)
    {
      if (source == null) return false;

      if (source is GemObject gemObj)
      {
        Value = gemObj;
        return true;
      }

      if (source is GH_GemObject gHGemObj)
      {
        Value = gHGemObj.Value;
        return true;
      }

      return false;
    }
    #endregion casting methods

    #region IGH_BakeAwareData implementation

    /// <summary>
    /// Bake the gem object as a GemstoneUnlistedCustomObject that carries the gem,
    /// its mesh and its plane.
    /// </summary>
    public bool BakeGeometry(RhinoDoc doc, ObjectAttributes att, out Guid id)
    {
      // The out id has to be set on every return path, so it starts empty.
      id = Guid.Empty;
      if (Value == null) return false;

      var mesh = Value.GetMesh();
      if (mesh == null) return false;

      var gemObj = new GemstoneUnlistedCustomObject(Value, mesh, Value.Plane);
      doc.Objects.AddRhinoObject(gemObj);
      // The attributes are applied only after the object is in the document; quiet mode shows no
      // message if the change fails.
      if (att != null)
        doc.Objects.ModifyAttributes(gemObj, att, true);
      id = gemObj.Id;
      // Success is judged by whether the document gave the object a non-empty Id.
      return id != Guid.Empty;
    }

    #endregion IGH_BakeAwareData implementation

    #region IGH_PreviewData implementation

    /// <summary>
    /// This is the same box as Boundingbox, so each call builds the mesh again.
    /// </summary>
    public BoundingBox ClippingBox => Boundingbox;

    public void DrawViewportWires(GH_PreviewWireArgs args)
    {
      // Nothing is drawn when the gem or its mesh is missing.
      var mesh = Value?.GetMesh();
      if (mesh != null)
        args.Pipeline.DrawMeshWires(mesh, args.Color);
    }

    public void DrawViewportMeshes(GH_PreviewMeshArgs args)
    {
      var mesh = Value?.GetMesh();
      if (mesh != null)
        args.Pipeline.DrawMeshShaded(mesh, args.Material);
    }

    #endregion IGH_PreviewData implementation
  }
}
