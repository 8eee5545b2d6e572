// Stands in for Rhino.Collections.ArchivableDictionary: the user dictionary kept on geometry, values by key.
using System.Collections.Generic;
using Rhino.Geometry;

namespace Rhino.Collections
{
  public partial class ArchivableDictionary
  {
    internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

    public int Count => Values.Count;
    public bool Set(string key, string value) { Values[key] = value; return true; }
    public bool Set(string key, Plane value) { Values[key] = value; return true; }
    public bool TryGetString(string key, out string value) => TryGet(key, out value);
    public bool TryGetPlane(string key, out Plane value) => TryGet(key, out value);

    private bool TryGet<T>(string key, out T value)
    {
      bool found = Values.TryGetValue(key, out object v) && v is T;
      value = found ? (T)v : default;
      return found;
    }
  }
}

namespace Rhino.Geometry
{
  public abstract partial class GeometryBase
  {
    private Rhino.Collections.ArchivableDictionary _userDictionary;
    public Rhino.Collections.ArchivableDictionary UserDictionary => _userDictionary ??= new Rhino.Collections.ArchivableDictionary();
  }
}
