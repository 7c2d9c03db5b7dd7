/*
 * Formats decimals as text with a dot decimal point and no group separators, by formatting with
 * the current culture and then rewriting the separators.
 */
namespace FenteDex.Library.Extensions;

public static class DecimalExtensions
{
    public static string FormatQtdDFe(this decimal value)
    {
        return value.ToString("#,##0.0000")
                    .Replace(".", "")
                    .Replace(",", ".");
    }
    public static string FormatValueDFe(this decimal value, int casasdecimais = 2)
    {
        var decimals = new string('0', casasdecimais);

        // With a culture that groups with "." and uses "," for decimals, 1234.5 at 3 places gives
        // "1.234,500", then "1234,500", then "1234.500".
        return value.ToString($"#,##0." + decimals)
                    .Replace(".", "")
                    .Replace(",", ".");
    }
}
