namespace FenteDex.Library.Converters;

public static class Value
{
    /// <summary>
    /// lê a data escrita por DateTime.ToString() na cultura atual
    /// </summary>
    public static DateTime ToDateTime(this string values)
    {
        // Uses the current culture; text in another format throws FormatException.
        return DateTime.Parse(values);
    }

    /// <summary>
    /// A null object gives 0; strings are parsed with the current culture.
    /// </summary>
    public static decimal ToDecimal(this object values)
    {
        return Convert.ToDecimal(values);
    }
}
