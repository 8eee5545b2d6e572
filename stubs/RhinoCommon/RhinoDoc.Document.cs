// Stands in for Rhino.RhinoDoc's document side: headless documents kept in memory with their objects,
// layers, strings and block definitions; Write3dmFile/OpenHeadless use a plain text format of the
// stand-in's own behind the real "3D Geometry File Format " signature, read back only by this stand-in.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.Geometry;

namespace Rhino
{
  public enum UnitSystem { None = 0, Microns = 1, Millimeters = 2, Centimeters = 3, Meters = 4, Inches = 8, Feet = 9 }

  public partial class RhinoDoc : IDisposable
  {
    private static uint _serials;
    internal const string Signature = "3D Geometry File Format ";

    /// <summary>The document a command runs on; none until a host opens one.</summary>
    public static RhinoDoc ActiveDoc { get; internal set; }
    public uint RuntimeSerialNumber { get; } = ++_serials;
    public ObjectTable Objects { get; }
    public LayerTable Layers { get; } = new LayerTable();
    public StringTable Strings { get; } = new StringTable();
    public InstanceDefinitionTable InstanceDefinitions { get; } = new InstanceDefinitionTable();
    public UnitSystem ModelUnitSystem { get; set; } = UnitSystem.Millimeters;
    public double ModelAbsoluteTolerance { get; set; } = 0.001;

    internal RhinoDoc() { Objects = new ObjectTable(this); }

    /// <summary>A document with no window; the template is not read (the stand-in has none).</summary>
    public static RhinoDoc CreateHeadless(string file3dmTemplatePath) => new RhinoDoc();

    /// <summary>
    /// Dispose does nothing here, so the document stays usable afterwards; RhinoCommon's Dispose
    /// closes the document.
    /// </summary>
    public void Dispose() { }

    /// <summary>Changes the unit system; with scale, every object is scaled about the origin to keep its real size.</summary>
    public bool AdjustModelUnitSystem(UnitSystem newUnitSystem, bool scale)
    {
      if (scale)
      {
        var xform = Transform.Scale(Point3d.Origin, Metres(ModelUnitSystem) / Metres(newUnitSystem));
        foreach (var o in Objects.All.Concat(InstanceDefinitions.SelectMany(d => d.Objects))) o.Geometry?.Transform(xform);
      }
      ModelUnitSystem = newUnitSystem;
      return true;
    }

    private static double Metres(UnitSystem u) => u switch
    {
      UnitSystem.Microns => 1e-6, UnitSystem.Centimeters => 0.01, UnitSystem.Meters => 1, UnitSystem.Inches => 0.0254, UnitSystem.Feet => 0.3048, _ => 0.001,
    };

    // ---- the file: one record a line, fields separated by spaces, text escaped ----

    public bool Write3dmFile(string path, FileIO.FileWriteOptions options)
    {
      // The write options are not read, and only units, layer names, document strings, block
      // definitions and objects go into the text, not the binary content of a real .3dm file.
      var w = new StringWriter(CultureInfo.InvariantCulture) { NewLine = "\n" };
      w.WriteLine(Signature + "      80");
      w.WriteLine("units " + ModelUnitSystem);
      foreach (var layer in Layers) w.WriteLine("layer " + E(layer.Name));
      foreach (var s in Strings.Entries) w.WriteLine("string " + E(s.Key.Item1) + " " + E(s.Key.Item2) + " " + E(s.Value));
      for (int d = 0; d < InstanceDefinitions.Count; d++)
      {
        w.WriteLine("idef " + E(InstanceDefinitions[d].Name));
        foreach (var o in InstanceDefinitions[d].Objects) WriteObject(w, o);
      }
      w.WriteLine("model");
      foreach (var o in Objects.All) WriteObject(w, o);
      File.WriteAllText(path, w.ToString());
      return true;
    }

    /// <summary>Null when the file is not one this stand-in wrote.</summary>
    public static RhinoDoc OpenHeadless(string path)
    {
      var lines = File.ReadAllLines(path);
      if (lines.Length == 0 || !lines[0].StartsWith(Signature)) return null;
      var doc = new RhinoDoc();
      InstanceDefinition idef = null;
      RhinoObject current = null;
      foreach (var line in lines.Skip(1))
      {
        var f = line.Split(' ');
        switch (f[0])
        {
          case "units": doc.ModelUnitSystem = (UnitSystem)Enum.Parse(typeof(UnitSystem), f[1]); break;
          // Layer colours are not written, so each layer read back is black; a real .3dm file
          // keeps the colour.
          case "layer": doc.Layers.Add(U(f[1]), System.Drawing.Color.Black); break;
          case "string": doc.Strings.SetString(U(f[1]), U(f[2]), U(f[3])); break;
          case "idef": idef = new InstanceDefinition(doc.InstanceDefinitions.Count, U(f[1])); doc.InstanceDefinitions.Items.Add(idef); break;
          case "model": idef = null; break;
          case "object":
            // Object ids are not written, so objects read back get new ids, while a real .3dm file
            // keeps each object's id.
            var attributes = new ObjectAttributes { LayerIndex = int.Parse(f[2]), Name = U(f[3]), Visible = f[4] == "1", Locked = f[5] == "1" };
            if (f[1] == "InstanceReference")
              current = new InstanceObject(doc.InstanceDefinitions[int.Parse(f[6])], Transform.FromArray(f.Skip(7).Select(D).ToArray())) { Attributes = attributes };
            else
            {
              GeometryBase g = f[1] == "Mesh" ? new Mesh() : f[1] == "Brep" ? new Brep() : f[1] == "Extrusion" ? new Extrusion() : (GeometryBase)new SubD();
              current = new RhinoObject { Geometry = g, Attributes = attributes };
            }
            if (idef != null) { current.IsInstanceDefinitionGeometry = true; idef.Objects.Add(current); }
            else doc.Objects.Insert(current);
            break;
          case "v": MeshOf(current.Geometry).Vertices.Add(D(f[1]), D(f[2]), D(f[3])); break;
          case "f": MeshOf(current.Geometry).Faces.AddFace(int.Parse(f[1]), int.Parse(f[2]), int.Parse(f[3]), int.Parse(f[4])); break;
          case "ds": current.Geometry.UserDictionary.Set(U(f[1]), U(f[2])); break;
          case "dp":
            var n = f.Skip(2).Select(D).ToArray();
            current.Geometry.UserDictionary.Set(U(f[1]), new Plane(new Point3d(n[0], n[1], n[2]), new Vector3d(n[3], n[4], n[5]), new Vector3d(n[6], n[7], n[8])));
            break;
        }
      }
      return doc;
    }

    private static void WriteObject(TextWriter w, RhinoObject o)
    {
      var a = o.Attributes;
      string head = $"object {o.Geometry?.GetType().Name ?? "InstanceReference"} {a.LayerIndex} {E(a.Name)} {(a.Visible ? 1 : 0)} {(a.Locked ? 1 : 0)}";
      if (o is InstanceObject i) { w.WriteLine(head + " " + i.InstanceDefinition.Index + " " + string.Join(" ", i.InstanceXform.ToArray().Select(N))); return; }
      w.WriteLine(head);
      // Only the vertices and faces that MeshOf gives are written for a geometry object, with its
      // type name; on reading, a name other than Mesh, Brep or Extrusion makes a SubD. A real .3dm
      // file stores the full geometry.
      var mesh = MeshOf(o.Geometry);
      foreach (var v in mesh.Vertices) w.WriteLine($"v {N(v.X)} {N(v.Y)} {N(v.Z)}");
      foreach (var f in mesh.Faces) w.WriteLine($"f {f.A} {f.B} {f.C} {f.D}");
      // User dictionary entries are written only when the value is a string or a Plane, and other
      // values are dropped, whereas a real .3dm file keeps the other value types a RhinoCommon
      // ArchivableDictionary holds.
      foreach (var e in o.Geometry.UserDictionary.Values)
        if (e.Value is string s) w.WriteLine("ds " + E(e.Key) + " " + E(s));
        else if (e.Value is Plane p)
          w.WriteLine("dp " + E(e.Key) + " " + string.Join(" ", new[] { p.Origin.X, p.Origin.Y, p.Origin.Z, p.XAxis.X, p.XAxis.Y, p.XAxis.Z, p.YAxis.X, p.YAxis.Y, p.YAxis.Z }.Select(N)));
    }

    internal static Mesh MeshOf(GeometryBase g) => g as Mesh ?? (g as Brep)?.Mesh ?? (g as Extrusion)?.Mesh ?? (g as SubD)?.Mesh ?? new Mesh();
    private static string E(string s) => Uri.EscapeDataString(s ?? string.Empty);
    private static string U(string s) => Uri.UnescapeDataString(s);
    private static string N(double d) => d.ToString("R", CultureInfo.InvariantCulture);
    private static double D(string s) => double.Parse(s, CultureInfo.InvariantCulture);
  }

  namespace FileIO
  {
    public partial class FileWriteOptions { }
  }
}

namespace Rhino.DocObjects
{
  [Flags]
  public enum ObjectType : uint { None = 0, Point = 1, Curve = 4, Surface = 8, Brep = 16, Mesh = 32, InstanceReference = 4096, Extrusion = 1073741824, SubD = 262144, AnyObject = 4294967295 }

  public partial class ObjectAttributes
  {
    public int LayerIndex { get; set; }
    public string Name { get; set; } = string.Empty;
    public bool Visible { get; set; } = true;
    public bool Locked { get; set; }
    public ObjectAttributes Duplicate() => (ObjectAttributes)MemberwiseClone();
  }

  public partial class RhinoObject
  {
    public Guid Id { get; internal set; } = Guid.NewGuid();
    public GeometryBase Geometry { get; internal set; }
    public ObjectAttributes Attributes { get; set; } = new ObjectAttributes();
    public bool Visible => Attributes.Visible;
    public bool IsLocked => Attributes.Locked;
    public bool IsInstanceDefinitionGeometry { get; internal set; }

    internal ObjectType Type => Geometry switch
    {
      null => ObjectType.InstanceReference, Mesh _ => ObjectType.Mesh, Brep _ => ObjectType.Brep, Extrusion _ => ObjectType.Extrusion, SubD _ => ObjectType.SubD, _ => ObjectType.None,
    };
  }

  /// <summary>A placed block: its definition and where it is put.</summary>
  public partial class InstanceObject : RhinoObject
  {
    public InstanceDefinition InstanceDefinition { get; }
    public Transform InstanceXform { get; }
    public InstanceObject(InstanceDefinition definition, Transform xform) { InstanceDefinition = definition; InstanceXform = xform; }
  }

  public partial class InstanceDefinition
  {
    public int Index { get; }
    public string Name { get; }
    internal readonly List<RhinoObject> Objects = new List<RhinoObject>();
    internal InstanceDefinition(int index, string name) { Index = index; Name = name; }
  }

  public partial class Layer
  {
    public string Name { get; set; }
    public System.Drawing.Color Color { get; set; }
    public int Index { get; internal set; }
  }

  public partial class ObjectEnumeratorSettings
  {
    public bool HiddenObjects { get; set; }
    public bool LockedObjects { get; set; } = true;
    public ObjectType ObjectTypeFilter { get; set; } = ObjectType.AnyObject;
  }
}

namespace Rhino.DocObjects.Tables
{
  public partial class ObjectTable
  {
    private readonly RhinoDoc _doc;
    internal readonly List<RhinoObject> All = new List<RhinoObject>();
    internal ObjectTable(RhinoDoc doc) { _doc = doc; }

    public int Count => All.Count;
    internal Guid Insert(RhinoObject o) { All.Add(o); return o.Id; }

    public Guid Add(GeometryBase geometry, ObjectAttributes attributes = null) =>
      Insert(new RhinoObject { Geometry = geometry, Attributes = attributes?.Duplicate() ?? new ObjectAttributes() });

    public RhinoObject FindId(Guid id) => All.FirstOrDefault(o => o.Id == id);
    public bool Delete(Guid id, bool quiet) => All.RemoveAll(o => o.Id == id) > 0;

    /// <summary>Visible and unlocked objects of the type.</summary>
    public IEnumerable<RhinoObject> GetObjectList(ObjectType typeFilter) =>
      GetObjectList(new ObjectEnumeratorSettings { ObjectTypeFilter = typeFilter, LockedObjects = false });

    public IEnumerable<RhinoObject> GetObjectList(ObjectEnumeratorSettings settings) =>
      All.Where(o => (o.Type & settings.ObjectTypeFilter) != 0 && (settings.HiddenObjects || o.Visible) && (settings.LockedObjects || !o.IsLocked)).ToList();

    /// <summary>Adds the block's pieces placed by its transform (nested blocks exploded too when asked), each on its own layer; the block is removed when asked.</summary>
    public Guid[] AddExplodedInstancePieces(InstanceObject instance, bool explodeNestedInstances, bool deleteInstance)
    {
      var ids = new List<Guid>();
      foreach (var piece in instance.InstanceDefinition.Objects)
      {
        if (piece is InstanceObject nested)
        {
          var placed = new InstanceObject(nested.InstanceDefinition, instance.InstanceXform * nested.InstanceXform) { Attributes = nested.Attributes.Duplicate() };
          if (explodeNestedInstances) ids.AddRange(AddExplodedInstancePieces(placed, true, false));
          else ids.Add(Insert(placed));
          continue;
        }
        var g = piece.Geometry.Duplicate();
        foreach (var e in piece.Geometry.UserDictionary.Values) g.UserDictionary.Values[e.Key] = e.Value;
        g.Transform(instance.InstanceXform);
        ids.Add(Add(g, piece.Attributes));
      }
      if (deleteInstance) All.Remove(instance);
      return ids.ToArray();
    }
  }

  public partial class LayerTable : List<Layer>
  {
    public new Layer this[int index] => index >= 0 && index < Count ? base[index] : null;
    public int Add(string name, System.Drawing.Color color) { Add(new Layer { Name = name, Color = color, Index = Count }); return Count - 1; }
    public int FindByFullPath(string name, int notFoundReturnValue) => FindIndex(l => l.Name == name) is int i && i >= 0 ? i : notFoundReturnValue;
  }

  public partial class StringTable
  {
    internal readonly Dictionary<Tuple<string, string>, string> Entries = new Dictionary<Tuple<string, string>, string>();
    public string GetValue(string section, string entry) => Entries.TryGetValue(Tuple.Create(section, entry), out string v) ? v : null;
    public string SetString(string section, string entry, string value) { Entries[Tuple.Create(section, entry)] = value; return value; }
  }

  public partial class InstanceDefinitionTable : IEnumerable<InstanceDefinition>
  {
    internal readonly List<InstanceDefinition> Items = new List<InstanceDefinition>();
    public int Count => Items.Count;
    public InstanceDefinition this[int index] => Items[index];

    public IEnumerator<InstanceDefinition> GetEnumerator() => Items.GetEnumerator();
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
  }
}
