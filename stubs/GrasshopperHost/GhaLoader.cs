// Does Grasshopper's loading part: reads a .gha's assembly info, runs its priorities, and keeps
// one proxy per object by ComponentGuid (a later duplicate is refused, as Grasshopper does).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;

namespace GrasshopperHost
{
  public class ComponentProxy
  {
    public Guid Guid;
    public Type Type;
    public string Name, Category, SubCategory;
    public GH_Exposure Exposure;
    public bool BuiltIn;
  }

  public class GhaLoader
  {
    public List<string> Log { get; } = new List<string>();
    public List<ComponentProxy> Proxies { get; } = new List<ComponentProxy>();
    public GH_AssemblyInfo Info { get; private set; }
    public int IconCount { get; private set; }

    public GhaLoader()
    {
      // Grasshopper runs inside Rhino, which always has a document open.
      Rhino.RhinoDoc.ActiveDoc ??= Rhino.RhinoDoc.CreateHeadless(null);
      // Only these four objects are built in here, and they are registered before any plug-in
      // loads. A definition naming any other standard Grasshopper component therefore fails in
      // Create, and a plug-in object reusing one of these four GUIDs is refused. Grasshopper
      // itself loads its full library.
      foreach (var t in new[] { typeof(GH_ValueList), typeof(GH_NumberSlider), typeof(GH_BooleanToggle), typeof(GH_Panel) }) Register(t, true);
    }

    /// <summary>ArtisanGrasshopper.gha beside this program, else in the plug-in's build folder.</summary>
    public static string FindGha()
    {
      var here = AppDomain.CurrentDomain.BaseDirectory;
      var beside = Path.Combine(here, "ArtisanGrasshopper.gha");
      return File.Exists(beside) ? beside
        : Path.GetFullPath(Path.Combine(here, "../../../../001_ArtisanGrasshopperComponents/bin/Debug/ArtisanGrasshopper.gha"));
    }

    public void Load(string path)
    {
      var dir = Path.GetDirectoryName(Path.GetFullPath(path));
      AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
      {
        var file = Path.Combine(dir, new AssemblyName(e.Name).Name + ".dll");
        return File.Exists(file) ? Assembly.LoadFrom(file) : null;
      };
      var asm = Assembly.LoadFrom(path);
      var types = asm.GetExportedTypes().Where(t => !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null).ToList();

      var infoType = types.FirstOrDefault(t => typeof(GH_AssemblyInfo).IsAssignableFrom(t));
      if (infoType == null) throw new InvalidOperationException($"{path} has no GH_AssemblyInfo");
      Info = (GH_AssemblyInfo)Activator.CreateInstance(infoType);
      Log.Add($"Loaded {Info.Name} {Info.AssemblyVersion} by {Info.AuthorName} ({Info.Id})");

      foreach (var t in types.Where(t => typeof(GH_AssemblyPriority).IsAssignableFrom(t)))
      {
        var result = ((GH_AssemblyPriority)Activator.CreateInstance(t)).PriorityLoad();
        Log.Add($"PriorityLoad {t.Name}: {result}");
        if (result == GH_LoadingInstruction.Abort) return;
      }

      foreach (var t in types.Where(t => typeof(GH_DocumentObject).IsAssignableFrom(t))) Register(t, false);
      Log.Add($"{Proxies.Count(p => !p.BuiltIn)} objects loaded, {IconCount} icons read");
    }

    private void Register(Type type, bool builtIn)
    {
      var obj = (GH_DocumentObject)Activator.CreateInstance(type);
      var taken = Proxies.FirstOrDefault(p => p.Guid == obj.ComponentGuid);
      if (taken != null)
      {
        Log.Add($"Refused {type.FullName}: ComponentGuid {obj.ComponentGuid} is taken by {taken.Type.FullName}");
        return;
      }
      if (obj.Icon_24x24 != null) IconCount++;
      Proxies.Add(new ComponentProxy
      {
        Guid = obj.ComponentGuid, Type = type, Name = obj.Name, Category = obj.Category,
        SubCategory = obj.SubCategory, Exposure = obj.Exposure, BuiltIn = builtIn,
      });
    }

    /// <summary>The ribbon's tabs: Grasshopper's own categories first, then the plug-in's ones.</summary>
    public List<string> Tabs() => Proxies.Where(p => p.Exposure != GH_Exposure.hidden)
      .OrderBy(p => !p.BuiltIn).ThenBy(p => p.Category, StringComparer.Ordinal)
      .Select(p => p.Category).Distinct().ToList();

    /// <summary>A new object of the type with this Name or class name.</summary>
    public GH_DocumentObject Create(string type)
    {
      var proxy = Proxies.FirstOrDefault(p => p.Name == type) ?? Proxies.FirstOrDefault(p => p.Type.Name == type)
        ?? throw new ArgumentException($"No loaded component is called '{type}'");
      return (GH_DocumentObject)Activator.CreateInstance(proxy.Type);
    }
  }
}
