using System;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.IO;
using System.Collections.Concurrent;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Midavo.Extensions
{
    public static class SerializeExtensions
    {
        #region JSON Methods

        #region Serialize

        /// <summary>
        /// Converte Objeto para Json String
        /// </summary>
        /// <typeparam name="T">Tipo de Dados do Objeto</typeparam>
        /// <param name="Data">Objeto de dados</param>
        /// <returns></returns>
        public static string ToJSON<T>(this T Data)
        {
            // Nulls are left out, dates are written as ISO 8601 and enums by name; FromJson uses
            // the same settings so the round trip matches.
            var JsonSettings = new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore };
            JsonSettings.Converters.Add(new IsoDateTimeConverter());
            JsonSettings.Converters.Add(new StringEnumConverter());
            return Data.ToJSON(JsonSettings);
        }
        /// <summary>
        /// Converte Objeto para Json String
        /// </summary>
        /// <typeparam name="T">Tipo de Dados do Objeto</typeparam>
        /// <param name="Data">Objeto de dados</param>
        /// <param name="settings">Definições de Serialização do Json</param>
        /// <returns></returns>
        public static string ToJSON<T>(this T Data, JsonSerializerSettings settings)
        {
            // The output is always indented, whatever the settings ask for.
            var Result = JsonConvert.SerializeObject(Data, Newtonsoft.Json.Formatting.Indented, settings);
            return Result;
        }

        #endregion

        #region Deserializer Json
        /// <summary>
        /// Converte String Json para Objeto
        /// </summary>
        /// <typeparam name="T">Tipo de Dados do Objeto</typeparam>
        /// <param name="Data">Objeto em Json</param>
        /// <returns></returns>
        public static T FromJson<T>(this string Data)
        {
            var JsonDeserializeSettings = new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore };
            JsonDeserializeSettings.Converters.Add(new IsoDateTimeConverter());
            JsonDeserializeSettings.Converters.Add(new StringEnumConverter());
            return JsonConvert.DeserializeObject<T>(Data, JsonDeserializeSettings);
        }
        /// <summary>
        /// Converte Stream Json para Objeto
        /// </summary>
        /// <typeparam name="T">Tipo de Dados do Objeto</typeparam>
        /// <param name="Data">Stream com o Json</param>
        /// <returns></returns>
        public static T FromJson<T>(this Stream Data)
        {
            // Disposing the readers also closes the stream passed in by the caller.
            using (var StreamText = new StreamReader(Data))
            using (var Reader = new JsonTextReader(StreamText))
            {
                var serializer = new JsonSerializer();
                serializer.Converters.Add(new IsoDateTimeConverter());
                serializer.Converters.Add(new StringEnumConverter());
                serializer.NullValueHandling = NullValueHandling.Ignore;
                return serializer.Deserialize<T>(Reader);
            }
        }

        #endregion

        #endregion

        #region Xml Methods

        #region Serializer Xml

        /// <summary>
        /// Serializador de objeto tipado em XML
        /// </summary>
        /// <typeparam name="T">Tipo de Dados do Objeto</typeparam>
        /// <param name="Data">Dados do Objeto</param>
        /// <returns></returns>
        public static string ToXML<T>(this T Data)
        {
            return Data.ToXML(Encoding.UTF8);
        }

        /// <summary>
        /// Serializador de objeto tipado em XML
        /// </summary>
        /// <typeparam name="T">Tipo de Dados do Objeto</typeparam>
        /// <param name="Data">Dados do Objeto</param>
        /// <param name="Encoding">Definição do enconding do XML</param>
        /// <returns></returns>
        public static string ToXML<T>(this T Data, Encoding Encoding)
        {
            return Data.ToXML(Encoding, string.Empty);
        }

        /// <summary>
        /// Serializador de objeto tipado em XML
        /// </summary>
        /// <typeparam name="T">Tipo de Dados do Objeto</typeparam>
        /// <param name="Data">Dados do Objeto</param>
        /// <param name="Encoding">Definição do enconding do XML</param>
        /// <param name="RootAttribute">Define o nome do atributo Raiz</param>
        /// <returns></returns>
        public static string ToXML<T>(this T Data, Encoding Encoding, string RootAttribute)
        {
            return Data.ToXML(Encoding, RootAttribute, false);
        }

        /// <summary>
        /// Serializador de objeto tipado em XML
        /// </summary>
        /// <typeparam name="T">Tipo de Dados do Objeto</typeparam>
        /// <param name="Data">Dados do Objeto</param>
        /// <param name="Encoding">Definição do enconding do XML</param>
        /// <param name="RootAttribute">Define o nome do atributo Raiz</param>
        /// <param name="OmitXmlDeclaration">Omite a opção de enconding do arquivo gerado</param>
        /// <returns></returns>
        public static string ToXML<T>(this T Data, Encoding Encoding, string RootAttribute, bool OmitXmlDeclaration)
        {
            return Data.ToXML(Encoding, RootAttribute, OmitXmlDeclaration, true);
        }

        /// <summary>
        /// Serializador de objeto tipado em XML
        /// </summary>
        /// <typeparam name="T">Tipo de Dados do Objeto</typeparam>
        /// <param name="Data">Dados do Objeto</param>
        /// <param name="Encoding">Definição do enconding do XML</param>
        /// <param name="RootAttribute">Define o nome do atributo Raiz</param>
        /// <param name="OmitXmlDeclaration">Omite a opção de enconding do arquivo gerado</param>
        /// <param name="Indent">Usa identação no arquivo XML Gerado</param>
        /// <returns></returns>
        public static string ToXML<T>(this T Data, Encoding Encoding, string RootAttribute, bool OmitXmlDeclaration, bool Indent)
        {
            return Data.ToXML(Encoding, RootAttribute, OmitXmlDeclaration, Indent, false);
        }

        /// <summary>
        /// Serializador de objeto tipado em XML
        /// </summary>
        /// <typeparam name="T">Tipo de Dados do Objeto</typeparam>
        /// <param name="Data">Dados do Objeto</param>
        /// <param name="Encoding">Definição do enconding do XML</param>
        /// <param name="RootAttribute">Define o nome do atributo Raiz</param>
        /// <param name="OmitXmlDeclaration">Omite a opção de enconding do arquivo gerado</param>
        /// <param name="Indent">Usa identação no arquivo XML Gerado</param>
        /// <param name="EmptyNamespaces">Usa atributos de Namespaces definidos como vazios</param>
        /// <returns></returns>
        public static string ToXML<T>(this T Data, Encoding Encoding, string RootAttribute, bool OmitXmlDeclaration, bool Indent, bool EmptyNamespaces)
        {
            return Data.ToXML(Encoding, RootAttribute, OmitXmlDeclaration, Indent, EmptyNamespaces, null);
        }

        private static readonly ConcurrentDictionary<Tuple<Type, string>, XmlSerializer> RootSerializers = new ConcurrentDictionary<Tuple<Type, string>, XmlSerializer>();

        private class EncodedStringWriter : StringWriter
        {
            private readonly Encoding _Encoding;
            public EncodedStringWriter(Encoding Encoding) { _Encoding = Encoding; }
            public override Encoding Encoding => _Encoding;
        }

        /// <summary>
        /// Serializador de objeto tipado em XML
        /// </summary>
        /// <typeparam name="T">Tipo de Dados do Objeto</typeparam>
        /// <param name="Data">Dados do Objeto</param>
        /// <param name="Encoding">Definição do enconding do XML</param>
        /// <param name="RootAttribute">Define o nome do atributo Raiz</param>
        /// <param name="OmitXmlDeclaration">Omite a opção de enconding do arquivo gerado</param>
        /// <param name="Indent">Usa identação no arquivo XML Gerado</param>
        /// <param name="EmptyNamespaces">Usa atributos de Namespaces definidos como vazios</param>
        /// <param name="Namespaces">Definido os atributos de Namespaces</param>
        /// <returns></returns>
        public static string ToXML<T>(this T Data, Encoding Encoding, string RootAttribute, bool OmitXmlDeclaration, bool Indent, bool EmptyNamespaces, XmlSerializerNamespaces Namespaces)
        {
            // Without given namespaces an empty set is used, so the serializer adds its default
            // xsi and xsd declarations.
            XmlSerializer XmlSerialize = null; XmlSerializerNamespaces XmlDefaultNamespaces = Namespaces == null ? new XmlSerializerNamespaces() : Namespaces;
            XmlWriterSettings XmlSettings = new XmlWriterSettings()
            {
                Encoding = Encoding,
                Indent = Indent,
                OmitXmlDeclaration = OmitXmlDeclaration,
            };
            // An empty root name keeps the root element from the type or its XmlRoot attribute.
            if (!string.IsNullOrEmpty(RootAttribute))
            {
                // The serializer made for a root name is kept: each one builds an assembly that is never unloaded.
                XmlSerialize = RootSerializers.GetOrAdd(Tuple.Create(typeof(T), RootAttribute), Key => new XmlSerializer(Key.Item1, new XmlRootAttribute(Key.Item2)));
            }
            else
            {
                XmlSerialize = new XmlSerializer(typeof(T));
            }

            // This replaces any given namespaces with a single empty prefix mapping, which keeps
            // xmlns attributes off the root.
            if (EmptyNamespaces)
            {
                XmlDefaultNamespaces = new XmlSerializerNamespaces();
                XmlDefaultNamespaces.Add("", "");
            }
            // The writer reports the given Encoding, so the declaration names it.
            using (var XmlSerializerStringWriter = new EncodedStringWriter(Encoding))
            {
                // The writer must be disposed before ToString so that all buffered output reaches
                // the string.
                using (var XmlWriter = System.Xml.XmlWriter.Create(XmlSerializerStringWriter, XmlSettings))
                {
                    XmlSerialize.Serialize(XmlWriter, Data, XmlDefaultNamespaces);
                }
                return XmlSerializerStringWriter.ToString();
            }
        }

        #endregion

        #region Deserializer Xml
        /// <summary>
        /// Deserializa xml passe o tipo do objeto passado
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="Data"></param>
        /// <returns></returns>
        public static T FromXML<T>(this string Data)
        {
            // Parsing uses the type's own root name; XML written with a custom RootAttribute will
            // not read back through this method.
            using (var XmlSerializeStringReader = new StringReader(Data))
            {
                var XmlDeserialize = new XmlSerializer(typeof(T));
                return (T)XmlDeserialize.Deserialize(XmlSerializeStringReader);
            }
        }
        /// <summary>
        /// Deserializa xml passe o tipo do objeto passado
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="Data"></param>
        /// <returns></returns>
        public static T FromXML<T>(this Stream Data)
        {
            // The stream is left open and is read from its current position.
            XmlSerializer Serializer = new XmlSerializer(typeof(T));
            return (T)Serializer.Deserialize(Data);
        }

        /// <summary>
        /// Deserializa xml passe o tipo do objeto passado
        /// </summary>
        /// <typeparam name="T">Tipo de Dados do Objeto</typeparam>
        /// <param name="Data">Dados em XML</param>
        /// <returns>Entidade desserializada ou Lança a exceção Errada</returns>
        public static T FromXML<T>(this XmlNode Data)
        {
            // The node is read in place without first being turned back into text.
            using (var reader = new XmlNodeReader(Data))
            {
                var serializer = new XmlSerializer(typeof(T));
                return (T)serializer.Deserialize(reader);
            }
        }

        #endregion

        #endregion
    }
}
