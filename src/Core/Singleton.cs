namespace Cyvatix.Core
{
   /// <summary>
   /// Holds one instance of T, made on first access.
   /// </summary>
   public static class Singleton<T> where T : class, new()
   {
      #region Fields

      private static T m_instance;

      #endregion

      #region Properties

      public static T Instance { get { return m_instance ?? (m_instance = new T()); } }

      #endregion
   }
}
