/*
 * Registers GH_GemObject as a Grasshopper parameter under Artisan > Params, hidden from the
 * toolbar. Its fixed ComponentGuid identifies it when definitions are saved and reopened.
 */
namespace ArtisanGrasshopper
{
  using Grasshopper.Kernel;
  using System;

  /// <summary>
  /// Provides a Grasshopper Param interface to a GemObject.
  /// </summary>
  public class Param_GemObject : GH_Param<GH_GemObject>
  {
    #region constructors

    public Param_GemObject()
      : base(new GH_InstanceDescription("Gem Object", "Gem", "A Gem object with proportions and measures",
        "Artisan", "Params"))
    { }

    public override GH_Exposure Exposure => GH_Exposure.hidden;

    public override Guid ComponentGuid => new Guid("7f5e0f2b-b83f-4f9f-8f34-9f1a7b789abc");
    #endregion constructors
  }
}
