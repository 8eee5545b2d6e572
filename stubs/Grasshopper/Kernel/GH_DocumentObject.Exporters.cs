// Stands in for GH_DocumentObject.AddedToDocument: called once the object is in a document.
namespace Grasshopper.Kernel
{
  public abstract partial class GH_DocumentObject
  {
    public virtual void AddedToDocument(GH_Document document) { }
  }
}
