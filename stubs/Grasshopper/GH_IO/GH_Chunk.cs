// Stands in for Grasshopper's GH_IO archive: a chunk of named strings and numbered child chunks,
// kept in memory, so that what Write sets Read finds.
using System.Collections.Generic;

namespace GH_IO.Serialization
{
  public interface GH_IWriter
  {
    void SetString(string name, string value);
  }

  public interface GH_IReader
  {
    bool TryGetString(string name, ref string value);
    GH_IReader FindChunk(string name, int index);
  }

  public partial class GH_Chunk : GH_IWriter, GH_IReader
  {
    private readonly Dictionary<string, string> _strings = new Dictionary<string, string>();
    private readonly Dictionary<(string, int), GH_Chunk> _chunks = new Dictionary<(string, int), GH_Chunk>();

    public void SetString(string name, string value) => _strings[name] = value;

    public bool TryGetString(string name, ref string value)
    {
      if (!_strings.TryGetValue(name, out var v)) return false;
      value = v;
      return true;
    }

    public GH_IReader FindChunk(string name, int index) => _chunks.TryGetValue((name, index), out var c) ? c : null;
  }
}
