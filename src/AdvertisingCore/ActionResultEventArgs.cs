namespace Cyvatix.AdvertisingCore
{
   /// <summary>
   /// Load or show outcome for the placement named by Alias.
   /// </summary>
   public class ActionResultEventArgs : ResultEventArgs
   {
      public ActionResultEventArgs(bool success, string alias, string message) : base(success, message)
      {
         Alias = alias;
      }

      public string Alias { get; private set; }
   }
}
