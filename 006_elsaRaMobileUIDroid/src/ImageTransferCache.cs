/*
 * Holds one process-wide JSON image string in a static, settable property.
 */
namespace elsaRa.Mobile.UI.Droid
{
  public static class ImageTransferCache
  {
    public static string JsonImages { get; set; }

  }
}
