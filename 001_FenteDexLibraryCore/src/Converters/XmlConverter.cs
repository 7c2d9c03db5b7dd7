/*
 * String extension methods that read and write XML with XmlSerializer, returning default or an
 * empty string when anything throws.
 */
using System.Xml;
using System.Xml.Serialization;

namespace FenteDex.Library.Converters;

public static class Xml
{
    public static T DeserializeXml<T>(this string values)
    {
        try
        {
            // Reads as the declared type T; a root element that does not fit T throws, and the
            // method returns default.
            var serializer = new XmlSerializer(typeof(T));
            var reader = new StringReader(values);
            return (T)serializer.Deserialize(reader);
        }
        catch (Exception)
        {
            return default;
        }
    }

    /// <summary>
    /// convert to xml
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="values"></param>
    /// <returns></returns>
    public static string SerializeXml<T>(this T values)
    {
        try
        {
            // Uses the runtime type, so a derived instance passed as its base type is written with
            // its own members; a null input throws here, and the method returns an empty string.
            var xmlserializer = new XmlSerializer(values.GetType());

            using var stringWriter = new StringWriter();
            // An XmlWriter over a StringWriter declares utf-16 encoding in the XML header.
            using var writer = XmlWriter.Create(stringWriter);
            xmlserializer.Serialize(writer, values);
            return stringWriter.ToString();
        }
        catch (Exception)
        {
            return string.Empty;
        }
    }
}
