// Stands in for Grasshopper's GH_Group: a named set of document objects (drawn nowhere here).
using System;
using System.Collections.Generic;

namespace Grasshopper.Kernel.Special
{
  public partial class GH_Group : GH_DocumentObject
  {
    public GH_Group() : base("Group", "Group", "A group of objects", "Params", "Util") { }

    public override Guid ComponentGuid => new Guid("c552a431-af5b-46a9-a8a4-0fcbc27ef596");
    public List<Guid> ObjectIDs { get; } = new List<Guid>();
    public void AddObject(Guid id) { if (!ObjectIDs.Contains(id)) ObjectIDs.Add(id); }
    public void ExpireCaches() { }
  }
}
