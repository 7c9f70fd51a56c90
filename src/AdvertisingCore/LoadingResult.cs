/*
 * Load outcome: loaded, no connected provider, or no ad from any provider.
 */
namespace Cyvatix.AdvertisingCore
{
   public enum LoadingResult
   {
      Success,
      NoConnection,
      NoAdvertising
   }
}
