// Example host that does Rhino's part: loads a plug-in (.rhp) or a skin (.rhs) as Rhino does,
// then runs the command names typed on standard input, one a line.
//   mono RhinoHost.exe PLUGIN.rhp|SKIN.rhs
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Rhino;
using Rhino.ApplicationSettings;
using Rhino.Commands;
using Rhino.PlugIns;
using Rhino.Runtime;

namespace RhinoHost
{
  public static class Program
  {
    public static int Main(string[] args)
    {
      if (args.Length != 1)
      {
        Console.Error.WriteLine("RhinoHost PLUGIN.rhp|SKIN.rhs");
        return 2;
      }

      // Like Rhino, resolve what the plug-in references from the plug-in's own folder, whatever the version asked.
      string folder = Path.GetDirectoryName(Path.GetFullPath(args[0]));
      AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
      {
        string path = Path.Combine(folder, new AssemblyName(e.Name).Name + ".dll");
        return File.Exists(path) ? Assembly.LoadFrom(path) : null;
      };
      Assembly assembly = Assembly.LoadFrom(Path.GetFullPath(args[0]));
      Type[] types = assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract).ToArray();
      var commands = new Dictionary<string, Command>(StringComparer.OrdinalIgnoreCase);

      if (args[0].EndsWith(".rhs", StringComparison.OrdinalIgnoreCase))
      {
        // Start-up with a skin: name and icon first, then the main window, then the skin hears of it.
        var skin = (Skin)Activator.CreateInstance(types.Single(t => typeof(Skin).IsAssignableFrom(t)));
        Console.WriteLine("Application name: " + skin.Name);
        var icon = skin.Icon;
        Console.WriteLine("Main icon: " + (icon == null ? "none" : icon.Width + "x" + icon.Height + " bitmap"));
        Console.WriteLine("Main frame window created");
        skin.MainFrameWindowCreated();
        Console.WriteLine("Menu visible: " + AppearanceSettings.MenuVisible);
      }
      else
      {
        var plugIn = (PlugIn)Activator.CreateInstance(types.Single(t => typeof(PlugIn).IsAssignableFrom(t)));
        string error = string.Empty;
        if (plugIn.Load(ref error) != LoadReturnCode.Success)
        {
          Console.WriteLine("Unable to load " + Path.GetFileName(args[0]) + ": " + error);
          return 1;
        }
        foreach (Type type in types.Where(t => typeof(Command).IsAssignableFrom(t)))
        {
          var command = (Command)Activator.CreateInstance(type);
          commands[command.EnglishName] = command;
        }
        Console.WriteLine("Loaded " + Path.GetFileName(args[0]) + ", commands: " + string.Join(", ", commands.Keys));
      }

      var doc = new RhinoDoc();
      string line;
      while ((line = Console.In.ReadLine()) != null)
      {
        // Rhino's prefixes: _ for the English name, ! to cancel a running command.
        string name = line.Trim().TrimStart('!', '_', ' ');
        if (name.Length == 0)
          continue;
        if (!commands.TryGetValue(name, out Command command))
        {
          Console.WriteLine("Unknown command: " + name);
          continue;
        }
        Console.WriteLine("Command: " + command.EnglishName);
        Console.WriteLine(command.EnglishName + " result: " + command.Run(doc, RunMode.Interactive));
      }
      return 0;
    }
  }
}
