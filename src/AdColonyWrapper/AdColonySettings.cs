using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cyvatix.AdColonyWrapper
{
   /// <summary>
   /// Serialized so the app id and the video zones can be set in the Unity inspector.
   /// </summary>
   [Serializable]
   public class AdColonySettings
   {
      [SerializeField] private string m_appId;
      [SerializeField] private List<Video> m_videos;

      public AdColonySettings(string appId, List<Video> videos)
      {
         m_appId = appId;
         m_videos = videos;
      }

      public string AppID { get { return m_appId; } }

      public List<Video> Videos { get { return m_videos; } }

      /// <summary>
      /// One video placement: the alias the game asks for and the AdColony zone behind it.
      /// </summary>
      [Serializable]
      public class Video
      {
         [SerializeField] private string m_alias;
         [SerializeField] private string m_zoneId;
         [SerializeField] private bool m_rewarded;

         public Video(string alias, string zoneId, bool rewarded)
         {
            m_alias = alias;
            m_zoneId = zoneId;
            m_rewarded = rewarded;
         }

         public string Alias { get { return m_alias; } }

         public string ZoneId { get { return m_zoneId; } }

         public bool Rewarded { get { return m_rewarded; } }
      }
   }
}
