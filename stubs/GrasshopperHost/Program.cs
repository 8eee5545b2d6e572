// The Grasshopper host's start: loads ArtisanGrasshopper.gha as Grasshopper does. With no argument
// it lists the loaded components by category and opens the editor's canvas (a display is needed);
// with a definition it solves it and prints each component's messages and outputs.
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Grasshopper.GUI;
using Grasshopper.GUI.Ribbon;

namespace GrasshopperHost
{
  public static class Program
  {
    public static int Main(string[] args)
    {
      var loader = new GhaLoader();
      loader.Load(GhaLoader.FindGha());
      loader.Log.ForEach(Console.WriteLine);
      if (args.Length == 0)
      {
        foreach (var cat in loader.Proxies.Where(p => !p.BuiltIn).GroupBy(p => p.Category).OrderBy(g => g.Key, StringComparer.Ordinal))
        {
          Console.WriteLine(cat.Key);
          foreach (var sub in cat.GroupBy(p => p.SubCategory).OrderBy(g => g.Key, StringComparer.Ordinal))
            Console.WriteLine($"  {sub.Key}: {string.Join(", ", sub.Select(p => p.Name).OrderBy(n => n, StringComparer.Ordinal))}");
        }
        try { OpenCanvas(loader); }
        catch (Exception e) { Console.WriteLine("No canvas: " + (e.InnerException ?? e).Message); }
        return 0;
      }

      foreach (var r in new DefinitionSolver(loader).Solve(File.ReadAllText(args[0]), Path.GetFullPath(args[0])))
      {
        Console.WriteLine($"{r.Id} ({r.Type})");
        foreach (var m in r.Messages) Console.WriteLine($"  {m.Key}: {m.Value}");
        if (!string.IsNullOrEmpty(r.Message)) Console.WriteLine($"  Message: {r.Message}");
        foreach (var o in r.Outputs) Console.WriteLine($"  {o.Key}: {string.Join(" | ", o.Value)}");
      }
      return 0;
    }

    /// <summary>Creates the editor (which announces its canvas), lets queued UI work run, and
    /// prints the ribbon's tabs.</summary>
    private static void OpenCanvas(GhaLoader loader)
    {
      using (var editor = new GH_DocumentEditor(loader.Tabs()))
      {
        var handle = editor.Handle;
        Application.DoEvents();
        var ribbon = editor.Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>()).OfType<GH_Ribbon>().First();
        Console.WriteLine("Ribbon tabs: " + string.Join(", ", ribbon.Tabs.Select(t => t.NameFull)));
      }
    }
  }
}
