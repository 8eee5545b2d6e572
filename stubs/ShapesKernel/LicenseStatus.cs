// Stands in for ShapesKernel.LicenseStatus: it only holds the flag that the licence gate sets.
namespace ShapesKernel
{
  public partial class LicenseStatus
  {
    public static LicenseStatus Instance { get; } = new LicenseStatus();
    public bool IsValid { get; set; }
  }
}
