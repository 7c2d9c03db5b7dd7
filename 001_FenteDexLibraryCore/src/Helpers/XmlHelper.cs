/*
 * Converts objects to compact XML strings with XmlSerializer over a UTF-8 memory stream, and
 * parses XML strings back into objects of a given type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using FenteDex.Library.Extensions;

namespace FenteDex.Library.Helpers;

public static class XmlHelper
{
    /// <summary>
    /// Each key/value pair becomes a prefix/namespace declaration in the serialized output.
    /// </summary>
    public static string DoSerializer(object objectclass, IList<KeyValuePair<string, string>> namespaces)
    {
        using (var ms = new MemoryStream())
        using (var writer = new XmlTextWriter(ms, Encoding.UTF8))
        {
            var serializer = new XmlSerializer(objectclass.GetType());
            var ns = new XmlSerializerNamespaces();

            writer.Formatting = Formatting.None;
            foreach (var namespaceitem in namespaces)
            {
                ns.Add(namespaceitem.Key, namespaceitem.Value);
            }
            serializer.Serialize(writer, objectclass, ns);
            var result = ms.ToArray().UTF8ToString();
            // Encoding.UTF8 writes a byte-order mark, which decodes to a leading U+FEFF character.
            // Dropping any first character other than "<" removes it.
            return result.Substring(0, 1) != "<" ? result.Substring(1) : result;
        }
    }
    public static string DoSerializer(object objectclass, string Namespace)
    {
        var ms = new MemoryStream();
        var serializer = new XmlSerializer(objectclass.GetType(), Namespace);
        var writer = new XmlTextWriter(ms, Encoding.UTF8);
        var ns = new XmlSerializerNamespaces();

        writer.Formatting = Formatting.None;
        // The empty prefix makes Namespace the default namespace, so the serialized elements carry
        // no prefix.
        ns.Add(string.Empty, Namespace);
        serializer.Serialize(writer, objectclass, ns);
        string result = ms.ToArray().UTF8ToString();
        return result.Substring(0, 1) != "<" ? result.Substring(1) : result;
    }

    public static XName GetXName(this string value, string Namespace)
    {
        return XName.Get(value.Trim(), Namespace);
    }
    public static T UnSerializer<T>(string xml) where T : class
    {
        var xs = new XmlSerializer(typeof(T));

        using (MemoryStream memoryStream = new MemoryStream(xml.ToUtf8ByteArray()))
        {
            // Malformed XML, or a root element that does not match T, makes Deserialize throw
            // InvalidOperationException.
            return xs.Deserialize(memoryStream) as T;
        }
    }

    public static object UnSerializer(string xml, Type typeobject)
    {
        var xs = new XmlSerializer(typeobject);

        using (MemoryStream memoryStream = new MemoryStream(xml.ToUtf8ByteArray()))
        {
            return xs.Deserialize(memoryStream);
        }
    }
}
