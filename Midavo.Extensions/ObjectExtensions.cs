using System;
using System.IO;
using System.Dynamic;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Runtime.CompilerServices;
using System.Linq;
using System.Text;
using System.Reflection;

namespace Midavo.Extensions
{
    /// <summary>
    /// Extensions methods culture enabled for any object.
    /// </summary>
    public static class ObjectExtensions
    {
        #region Objects
        /// <summary>
        ///     Clonar Objeto do Tipo T
        /// </summary>
        /// <typeparam name="T">Tipo do Objecto</typeparam>
        /// <param name="Source">Objecto</param>
        /// <returns></returns>
        public static T CloneObj<T>(this T Source)
        {
            return Clone(Source);
        }

        /// <summary>
        ///     Clonar Objeto do Tipo T
        /// </summary>
        /// <typeparam name="T">Tipo do Objecto</typeparam>
        /// <param name="Source">Objecto</param>
        /// <returns></returns>
        public static T Clone<T>(this T Source)
        {
            // Only types marked serializable are accepted, even though the copy is made through
            // XmlSerializer.
            if (!typeof(T).IsSerializable)
                throw new ArgumentException("O tipo não é serializável");

            // Don't serialize a null object, simply return the default for that object
            if (Source == null)
                return default(T);

            MemoryStream StreamResult = new MemoryStream();
            // The runtime type is used, so a derived instance passed as a base type T is copied as
            // its own type.
            XmlSerializer XmlSer = new XmlSerializer(Source.GetType());

            using (var XmlText = new XmlTextWriter(StreamResult, Encoding.UTF8))
            {

                XmlSer.Serialize(XmlText, Source);
                // The writer's base stream is the same MemoryStream, rewound so the deserializer
                // reads from the start.
                StreamResult = XmlText.BaseStream as MemoryStream;
                StreamResult.Position = 0;
                return (T)XmlSer.Deserialize(StreamResult);


            }

        }

        #endregion

        #region Expandos
        /// <summary>
        ///  Convert object to Expando
        /// </summary>
        /// <param name="Source"></param>
        /// <returns></returns>
        public static ExpandoObject ToExpando(this object Source)
        {
            if (Source == null)
                return null;
            // An object that is already an ExpandoObject is returned as is rather than copied.
            if (Source as ExpandoObject != null)
            {
                return Source as ExpandoObject;
            }
            ExpandoObject Expando = new ExpandoObject();
            IDictionary<string, object> Result = Expando; // work with the Expando as a Dictionary

            // Only public instance properties that can be read are copied, with null values kept
            // as null entries.
            foreach (var property in Source.GetType().GetProperties())
            {
                if (property.CanRead)
                {
                    object Value = property.GetValue(Source, null);
                    if (Value != null)
                    {
                        // Nested anonymous objects become nested expandos; other objects stay as
                        // they are.
                        if (IsAnonymousType(Value.GetType()))
                        {
                            Value = Value.ToExpando();
                        }
                    }
                    Result.Add(property.Name, Value);
                }
            }
            return Expando;
        }

        /// <summary>
        /// IsAnonymousType
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool IsAnonymousType(Type type)
        {
            // An anonymous type is recognised by both the compiler-generated attribute and
            // "AnonymousType" in its name.
            bool HasAnonymousAttribute = type.GetCustomAttributes(typeof(CompilerGeneratedAttribute), false).Any();
            bool NameContainsAnonymousType = type.FullName.Contains("AnonymousType");
            return HasAnonymousAttribute && NameContainsAnonymousType;
        }

        #endregion

        #region Conversions

        /// <summary>
        /// Obtém o valor de uma propriedade de um objeto dinâmico genérico
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="Data"></param>
        /// <param name="ItemName"></param>
        /// <returns></returns>
        public static T GetValue<T>(this object Data, string ItemName)
        {
            if (Data == null)
                return default(T);
            // The property is looked up on the runtime type by its exact name.
            PropertyInfo Item = Data.GetType().GetProperty(ItemName);
            return (T)Item.GetValue(Data, null);
        }

        /// <summary>
        /// Converts a type into type T 
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj">instance to convert</param>
        /// <returns>null if unsuccesful</returns>
        public static T As<T>(this object obj)
        {
            if (obj == null) return default(T);
            if (obj == DBNull.Value) return default(T);

            // A null, DBNull or value of another type gives default(T) instead of an exception.
            return (obj is T) ? (T)obj : default(T);
        }

        /// <summary>
        /// Serializa o objeto obj para XMl
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj">Obseeto a ser serializado</param>
        /// <returns></returns>
        public static string Serialize<T>(this T obj)
        {
            try
            {
                var memoryStream = new MemoryStream();
                var xmlSerializer = new XmlSerializer(typeof(T));
                var xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);

                xmlSerializer.Serialize(xmlTextWriter, obj);
                memoryStream = (MemoryStream)xmlTextWriter.BaseStream;
                // The first character is removed from the decoded text because the UTF-8 writer
                // emits a byte order mark first.
                return (new UTF8Encoding()).GetString(memoryStream.ToArray()).Remove(0, 1);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region LinQ extensions

        /// <summary>
        /// Possibilita inicializar imediatamente após instanciar utilizando with
        /// </summary>
        /// <typeparam name="T">Tipo do Objeto</typeparam>
        /// <param name="item"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        public static T With<T>(this T item, Action<T> action)
        {
            action(item);
            return item;
        }

        /// <summary>
        /// Executa a ação para cada elemento
        /// </summary>
        /// <typeparam name="T">Tipo do Objeto</typeparam>
        /// <param name="items"></param>
        /// <param name="action"></param>
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (T item in items)
                action(item);
        }

        #endregion

        #region Reflection

        /// <summary>
        /// Determina se um objeto contém um método
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="methodName"></param>
        /// <returns></returns>
        public static bool HasMethod(this object obj, string methodName)
        {
            try
            {
                // GetMethod finds public methods only; several overloads of one name count as
                // having the method.
                return obj.GetType().GetMethod(methodName) != null;
            }
            catch (AmbiguousMatchException)
            {
                // ambiguous means there is more than one result,
                // which means it has the method
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Determina se um objeto contém uma propriedade
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public static bool HasProperty(this object obj, string propertyName)
        {
            try
            {
                return obj.GetType().GetProperties().Any(Property => Property.Name == propertyName);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Modifica o valor de qualquer propriedade de um objeto
        /// </summary>
        /// <param name="this"></param>
        /// <param name="propertyName"></param>
        /// <param name="value"></param>
        public static void SetPropertyValue<T>(this T @this, string propertyName, object value)
        {
            // Public, non-public, static and instance properties are all searched on the runtime
            // type.
            PropertyInfo pi = @this.GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Instance);
            pi.SetValue(@this, value, null);
        }

        #endregion


    }
}
