/*
 * SQLite row keeping an object as Newtonsoft JSON under an identifier, made through GetAData,
 * which also records T's full type name.
 */
using System;
using elsaRa.Mobile.CommonData.Models;
using Newtonsoft.Json;
using SQLite;

namespace elsaRa.Mobile.AppBusinessServices.Models
{
  public class SerializedData : ModelBase
  {
    public static SerializedData GetAData<T>(string identifier, T data)
    {
      return new SerializedData {Identifier = identifier, Data = JsonConvert.SerializeObject(data), Type = typeof(T).FullName};
    }

    public void UpdateData<T>(T newData)
    {
      // Type is not rewritten here, so it keeps the type given to GetAData.
      Data = JsonConvert.SerializeObject(newData);
    }
    
    
    public string Identifier { get; set; }

    public string Data { get; set; }
    
    public string Type { get; set; }
  }
}
