/*
 * Serializable pairing of an ad kind and an alias string; the constructor sets only the kind, and
 * the value comes from serialized data.
 */
using System;
using UnityEngine;

namespace Cyvatix.AdvertisingCore
{
   [Serializable]
   public class AdsAlias
   {
      [SerializeField] private AdsType m_type;
      [SerializeField] private string m_value;

      public AdsAlias(AdsType type)
      {
         m_type = type;
      }

      public AdsType Type { get { return m_type; } }

      public string Value { get { return m_value; } }
   }
}
