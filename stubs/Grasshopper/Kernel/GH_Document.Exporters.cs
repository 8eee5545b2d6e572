// Stands in for GH_Document.FindObject and AddObject at a place in the object list.
using System;
using System.Linq;

namespace Grasshopper.Kernel
{
  public partial class GH_Document
  {
    public GH_DocumentObject FindObject(Guid id, bool topLevelOnly) => Objects.FirstOrDefault(o => o.InstanceGuid == id);

    /// <summary>An index past the end puts the object last.</summary>
    public bool AddObject(GH_DocumentObject obj, bool update, int index)
    {
      if (Objects.Contains(obj)) return false;
      obj.Document = this;
      Objects.Insert(Math.Max(0, Math.Min(index, Objects.Count)), obj);
      obj.AddedToDocument(this);
      return true;
    }
  }
}
