// Stand-in for Z.ExtensionMethods (not served): only the string conversions the Dashboard calls.
namespace Z.ExtensionMethods;

public static class StringExtensions
{
    public static short ToInt16(this string value) => Convert.ToInt16(value);

    public static long ToInt64(this string value) => Convert.ToInt64(value);
}
