/*
 * Decodes a byte array as UTF-8 text through a fresh UTF8Encoding instance.
 */
using System.Text;

namespace FenteDex.Library.Extensions;

public static class ByteArrayExtensions
{
    public static string UTF8ToString(this byte[] characters)
    {
        return new UTF8Encoding().GetString(characters);
    }
}
