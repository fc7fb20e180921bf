/*
 * Converts objects to and from XML strings with DataContractSerializer. The overloads all lead
 * into the two Type-based methods. knownTypes may be null, but serializing through a base type
 * requires the derived types to be listed there.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using VALDETEC.Toolkit.Sys;
using VALDETEC.Toolkit.Utility;

namespace VALDETEC.Toolkit.Data
{
   /// <summary>
   /// 是一个序列化的工具方法类
   /// </summary>
   public static class WcfUtil
   {
      /// <summary>
      /// 将字符串反序列化为对象
      /// </summary>
      /// <param name="type">要反序列化的类型</param>
      /// <param name="data">字符串数据</param>
      /// <param name="knownTypes">限定只能反序列化存在这些集合的类型</param>
      /// <returns>返回反序列化出来的对象</returns>
      public static Object Deserialize(Type type, String data, IEnumerable<Type> knownTypes)
      {
         TkDebug.AssertArgumentNull(type, "type", null);
         TkDebug.AssertArgumentNullOrEmpty(data, "data", null);

         // Only the given type and knownTypes may appear in the data; the reader uses the shared
         // XmlUtil.ReaderSetting.
         DataContractSerializer contractSerializer = new DataContractSerializer(type, knownTypes);
         using (XmlReader reader = XmlReader.Create(new StringReader(data), XmlUtil.ReaderSetting))
         {
            return contractSerializer.ReadObject(reader);
         }
      }

      public static Object Deserialize(Type type, String data)
      {
         return Deserialize(type, data, null);
      }

      public static T Deserialize<T>(String data) where T : class
      {
         return Deserialize<T>(data, null);
      }

      public static T Deserialize<T>(String data, IEnumerable<Type> knownTypes) where T : class
      {
         return Deserialize(typeof(T), data, knownTypes).Convert<T>();
      }

      public static String Serialize(Type type, Object obj, IEnumerable<Type> knownTypes)
      {
         TkDebug.AssertArgumentNull(type, "type", null);
         TkDebug.AssertArgumentNull(obj, "obj", null);

         DataContractSerializer contractSerializer = new DataContractSerializer(type, knownTypes);
         StringBuilder sb = new StringBuilder();
         // The writer is disposed before ToString so all of its buffered output reaches the
         // StringBuilder.
         using (XmlWriter writer = XmlWriter.Create(sb))
         {
            contractSerializer.WriteObject(writer, obj);
         }
         return sb.ToString();
      }

      public static String Serialize(Type type, Object obj)
      {
         return Serialize(type, obj, null);
      }

      public static String Serialize<T>(T obj) where T : class
      {
         // Serializes as the static type T, not the runtime type of obj.
         return Serialize(typeof(T), obj);
      }

      public static String Serialize<T>(T obj, IEnumerable<Type> knownTypes) where T : class
      {
         return Serialize(typeof(T), obj, knownTypes);
      }
   }
}
