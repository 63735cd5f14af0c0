/*
 * Converts an object into a dictionary that maps each public instance property name to its current
 * value, read through reflection on the runtime type.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace MELDADEX.APP.BO
{
  public static class borObjectExtension
  {
    public static Dictionary<String, object> ToFieldNameAndValueDictionary<B, D>(this B borobject) where B : borBase<D> where D : MELDADEX.APP.DB.dorObject
    {
      Dictionary<string, object> _dict = new Dictionary<string, object>();
      PropertyInfo[] properties = borobject.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);

      for (int i = 0; i < properties.Length; i++)
      {
        PropertyInfo entry = properties[i];

        // Only the first property returned under a name is kept, so a repeated name is skipped
        // instead of making Add throw.
        if (!_dict.ContainsKey(entry.Name))
        {
          // Each getter runs here; an exception from a getter propagates and no dictionary is
          // returned.
          _dict.Add(entry.Name, entry.GetValue(borobject));
        }
      }

      return _dict;
    }
    /// <summary>
    /// Performs the same walk over a recSysAppData record, using the record's runtime type.
    /// </summary>
    internal static Dictionary<String, object> ToSysAppDataDictionary<T>(MELDADEX.APP.DB.recSysAppData record)
    {
      Dictionary<string, object> _dict = new Dictionary<string, object>();
      PropertyInfo[] properties = record.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
            
      for (int i = 0; i < properties.Length; i++)
      {
        PropertyInfo entry = properties[i];

        if (!_dict.ContainsKey(entry.Name))
        {
          _dict.Add(entry.Name, entry.GetValue(record));
        }
      }

      return _dict;
    }
  }
}
