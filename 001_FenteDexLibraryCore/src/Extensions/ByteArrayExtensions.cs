using System.Text;

namespace FenteDex.Library.Extensions;

public static class ByteArrayExtensions
{
    public static string UTF8ToString(this byte[] characters)
    {
        UTF8Encoding encoder = new UTF8Encoding();
        return encoder.GetString(characters);
    }
}
