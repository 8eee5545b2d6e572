// Stand-in for Rhino's command-line option prompt (RhinoCommon Rhino.Input.Custom.GetOption):
// the prompt goes to standard output, the answer comes from standard input.
// An empty line is Enter, "Name" or "Name=Value" sets an option, "Cancel" or end of input cancels.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Input.Custom
{
  public partial class GetOption
  {
    private readonly List<KeyValuePair<string, OptionToggle>> _toggles = new List<KeyValuePair<string, OptionToggle>>();
    private string _prompt = string.Empty;
    private bool _acceptNothing;

    public void SetCommandPrompt(string prompt) { _prompt = prompt; }

    public int AddOptionToggle(string englishName, ref OptionToggle toggleValue)
    {
      _toggles.Add(new KeyValuePair<string, OptionToggle>(englishName, toggleValue));
      return _toggles.Count;
    }

    public void AcceptNothing(bool enable) { _acceptNothing = enable; }

    public GetResult Get()
    {
      while (true)
      {
        string options = string.Join(" ", _toggles.Select(t => t.Key + "=" + t.Value.Text));
        Console.WriteLine(_prompt + (options.Length > 0 ? " ( " + options + " )" : string.Empty) + ":");
        string line = Console.In.ReadLine();
        if (line == null || line.Trim().Equals("Cancel", StringComparison.OrdinalIgnoreCase))
          return GetResult.Cancel;
        line = line.Trim();
        if (line.Length == 0)
        {
          if (_acceptNothing)
            return GetResult.Nothing;
          continue;
        }

        string name = line.Split('=')[0].Trim();
        string value = line.Contains("=") ? line.Substring(line.IndexOf('=') + 1).Trim() : null;
        // Only the whole option name matches, ignoring case; Rhino's command line also accepts an
        // abbreviation of it.
        OptionToggle toggle = _toggles.FirstOrDefault(t => t.Key.Equals(name, StringComparison.OrdinalIgnoreCase)).Value;
        if (toggle == null)
        {
          Console.WriteLine("Unknown command option \"" + line + "\".");
          continue;
        }
        if (value == null)
          toggle.CurrentValue = !toggle.CurrentValue;
        else if (value.Equals(toggle.OnValue, StringComparison.OrdinalIgnoreCase) || value.Equals(toggle.OffValue, StringComparison.OrdinalIgnoreCase))
          toggle.CurrentValue = value.Equals(toggle.OnValue, StringComparison.OrdinalIgnoreCase);
        else
        {
          Console.WriteLine("Unknown value \"" + value + "\" for " + name + ".");
          continue;
        }
        return GetResult.Option;
      }
    }
  }
}
