using System.Text;
using System.Text.RegularExpressions;

namespace FenteDex.Library.Extensions;

public static class StringExtensions
{
    /// <summary>
    /// coloca o texto em uma unica linha, trocando quebras e tabulações por um espaço
    /// </summary>
    public static string Linarize(this string value)
    {
        // null becomes "" instead of throwing: " a\r\n\tb " gives "a b".
        return Regex.Replace(value ?? string.Empty, @"\s+", " ").Trim();
    }
    public static bool IsNumeric(this string value)
    {
        // Digits of any Unicode script count; a sign or decimal point makes it false, so "-1" is
        // not numeric.
        return !string.IsNullOrEmpty(value) && value.All(char.IsDigit);
    }
    public static byte[] ToUtf8ByteArray(this string value)
    {
        return new UTF8Encoding().GetBytes(value);
    }
}
