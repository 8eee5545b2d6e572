// Does Grasshopper's solving part for a definition (format in shared/DESIGN.md): builds a
// GH_Document from the JSON, solves it, runs its scheduled solutions, and returns per component
// its runtime messages and each output's values.
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using Newtonsoft.Json.Linq;
using Rhino.Geometry;

namespace GrasshopperHost
{
  public class ComponentResult
  {
    public string Id, Type, Message;
    public List<KeyValuePair<GH_RuntimeMessageLevel, string>> Messages = new List<KeyValuePair<GH_RuntimeMessageLevel, string>>();
    public List<KeyValuePair<string, List<object>>> Outputs = new List<KeyValuePair<string, List<object>>>();
    public List<object> this[string output] => Outputs.First(o => o.Key == output).Value;
  }

  public class DefinitionSolver
  {
    private readonly GhaLoader _loader;
    public DefinitionSolver(GhaLoader loader) { _loader = loader; }
    public int MaxScheduledSolutions { get; set; } = 100;

    public List<ComponentResult> Solve(string json, string filePath = null)
    {
      var doc = new GH_Document { FilePath = filePath };
      var items = ((JArray)JObject.Parse(json)["components"]).Cast<JObject>().ToList();
      var byId = new Dictionary<string, GH_DocumentObject>();
      foreach (var c in items)
      {
        var obj = _loader.Create((string)c["type"]);
        doc.AddObject(obj, false);
        byId.Add((string)c["id"], obj);
      }

      foreach (var c in items)
      {
        var obj = byId[(string)c["id"]];
        if (obj is GH_ValueList list && c["value"] != null)
        {
          int index = list.ListItems.FindIndex(i => i.Name == (string)c["value"]);
          if (index < 0) throw new ArgumentException($"{c["id"]}: no item '{c["value"]}'");
          list.SelectItem(index);
        }
        if (obj is GH_NumberSlider slider)
        {
          slider.Slider.Minimum = (decimal?)c["min"] ?? slider.Slider.Minimum;
          slider.Slider.Maximum = (decimal?)c["max"] ?? slider.Slider.Maximum;
          slider.SetSliderValue((decimal?)c["value"] ?? slider.Slider.Value);
        }
        if (obj is GH_BooleanToggle toggle) toggle.Value = (bool?)c["value"] ?? toggle.Value;
        if (obj is GH_Panel panel) panel.UserText = (string)c["value"] ?? panel.UserText;
        foreach (var input in (c["inputs"] as JObject)?.Properties() ?? Enumerable.Empty<JProperty>())
        {
          var param = obj as IGH_Param ?? Input((GH_Component)obj, input.Name) ?? throw new ArgumentException($"{c["id"]}: no input '{input.Name}'");
          var values = input.Value is JArray a ? a.ToList() : new List<JToken> { input.Value };
          var wires = values.Where(v => v.Type == JTokenType.String && ((string)v).StartsWith("@")).ToList();
          foreach (var w in wires) param.AddSource(Output(byId, ((string)w).Substring(1)));
          if (wires.Count == 0) param.SetPersistentData(values.Select(ToObject).ToArray());
        }
      }

      doc.NewSolution(true);
      // Here scheduled solutions run back to back, with no wait. Grasshopper instead waits out
      // each one's delay. The loop ends when RunScheduledSolution returns false or after
      // MaxScheduledSolutions rounds (100 unless set), so a component that reschedules every time
      // stops being solved there.
      for (int i = 0; i < MaxScheduledSolutions && doc.RunScheduledSolution(); i++) { }

      return items.Select(c => Result((string)c["id"], (string)c["type"], byId[(string)c["id"]])).ToList();
    }

    /// <summary>The input with this name; a variable-parameter component grows inputs to reach it.</summary>
    private static IGH_Param Input(GH_Component c, string name)
    {
      IGH_Param Find() => c.Params.Input.FirstOrDefault(p => p.Name == name || p.NickName == name);
      while (Find() == null && c is IGH_VariableParameterComponent v && c.Params.Input.Count < 64
             && v.CanInsertParameter(GH_ParameterSide.Input, c.Params.Input.Count))
      {
        c.Params.RegisterInputParam(v.CreateParameter(GH_ParameterSide.Input, c.Params.Input.Count));
        v.VariableParameterMaintenance();
      }
      return Find();
    }

    /// <summary>"id.Output": an output of a component; a free-standing parameter is its own output.</summary>
    private static IGH_Param Output(Dictionary<string, GH_DocumentObject> byId, string wire)
    {
      var parts = wire.Split(new[] { '.' }, 2);
      if (!byId.TryGetValue(parts[0], out var obj)) throw new ArgumentException($"Wire to unknown id '{parts[0]}'");
      if (obj is IGH_Param p) return p;
      var name = parts.Length > 1 ? parts[1] : "";
      return ((GH_Component)obj).Params.Output.FirstOrDefault(o => o.Name == name || o.NickName == name)
        ?? throw new ArgumentException($"{parts[0]} has no output '{name}'");
    }

    /// <summary>A JSON literal as data: {"box":[min,max]} a box mesh, {"mesh":[points],"faces":[[i,j,k(,l)]]} a mesh, {"polyline":[p,..]} a curve, {"surface":[[p,..],..]} a surface through rows of points, {"origin":..,"xaxis":..,"yaxis":..}
    /// a plane, another object a Dictionary, an array a list.</summary>
    public static object ToObject(JToken t)
    {
      switch (t)
      {
        case JObject o when o["box"] != null: return BoxMesh(Point(o["box"][0]), Point(o["box"][1]));
        case JObject o when o["polyline"] != null: return new PolylineCurve(o["polyline"].Select(Point));
        case JObject o when o["surface"] != null:
          return NurbsSurface.CreateFromPoints(o["surface"].SelectMany(row => row.Select(Point)), o["surface"].Count(), o["surface"][0].Count(), 1, 1);
        case JObject o when o["mesh"] != null:
          var mesh = new Mesh();
          foreach (var p in o["mesh"]) mesh.Vertices.Add(Point(p));
          foreach (var f in o["faces"]) mesh.Faces.AddFace((int)f[0], (int)f[1], (int)f[2], (int)f[f.Count() - 1]);
          return mesh;
        case JObject o when o["origin"] != null:
          return new Plane(Point(o["origin"]), Vector(o["xaxis"] ?? new JArray(1, 0, 0)), Vector(o["yaxis"] ?? new JArray(0, 1, 0)));
        case JObject o: return o.Properties().ToDictionary(p => p.Name, p => ToObject(p.Value));
        case JArray a: return a.Select(ToObject).ToList();
        default: return ((JValue)t).Value;
      }
    }

    private static Point3d Point(JToken t) => new Point3d((double)t[0], (double)t[1], (double)t[2]);
    private static Vector3d Vector(JToken t) => new Vector3d((double)t[0], (double)t[1], (double)t[2]);

    private static Mesh BoxMesh(Point3d a, Point3d b)
    {
      var m = new Mesh();
      foreach (var p in new BoundingBox(a, b).GetCorners()) m.Vertices.Add(p);
      int[][] faces = { new[] { 0, 2, 3, 1 }, new[] { 4, 5, 7, 6 }, new[] { 0, 1, 5, 4 }, new[] { 2, 6, 7, 3 }, new[] { 0, 4, 6, 2 }, new[] { 1, 3, 7, 5 } };
      foreach (var f in faces) m.Faces.AddFace(f[0], f[1], f[2], f[3]);
      return m;
    }

    private static ComponentResult Result(string id, string type, GH_DocumentObject obj)
    {
      var r = new ComponentResult { Id = id, Type = type, Message = (obj as GH_Component)?.Message };
      if (obj is GH_ActiveObject active)
        foreach (GH_RuntimeMessageLevel level in new[] { GH_RuntimeMessageLevel.Error, GH_RuntimeMessageLevel.Warning, GH_RuntimeMessageLevel.Remark })
          r.Messages.AddRange(active.RuntimeMessages(level).Select(m => new KeyValuePair<GH_RuntimeMessageLevel, string>(level, m)));
      var outputs = obj is GH_Component c ? c.Params.Output : new List<IGH_Param> { (IGH_Param)obj };
      foreach (var p in outputs)
        r.Outputs.Add(new KeyValuePair<string, List<object>>(p.Name, p.VolatileData.AllData(true).Select(g => g.ScriptVariable()).ToList()));
      return r;
    }
  }
}
