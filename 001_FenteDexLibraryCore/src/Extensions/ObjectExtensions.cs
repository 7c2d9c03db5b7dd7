/*
 * Reflection helpers that convert a value to a type chosen by name, compare object arrays element
 * by element, and read properties by name. ParseValue switches on the text from GetTypeName, which
 * adds "?" to nullable types.
 */
using System;
using System.Globalization;
using System.Reflection;

namespace FenteDex.Library.Extensions;

public static class ObjectExtensions
{
    public static object ParseValue(this object key, Type type)
    {
        // Single, Double and Decimal parse with "." as the decimal point and "," for grouping,
        // whatever the current culture; the other cases use Convert's defaults.
        NumberFormatInfo numberFormatInfo = new NumberFormatInfo
        {
            NumberDecimalSeparator = ".",
            NumberGroupSeparator = ","
        };
        switch (type.GetTypeName())
        {
            case "Object": return key;
            case "Boolean": return Convert.ToBoolean(key);
            case "Char": return Convert.ToChar(key);
            case "SByte": return Convert.ToSByte(key);
            case "Byte": return Convert.ToByte(key);
            case "Int16": return Convert.ToInt16(key);
            case "UInt16": return Convert.ToUInt16(key);
            case "Int32": return Convert.ToInt32(key);
            // Int32? and DateTime? are the only nullable types handled, and both return null when
            // parsing fails; other nullable types reach default and return key unchanged.
            case "Int32?": { if (int.TryParse(key.ToString(), out int intvalue)) return intvalue; else return null; }
            case "UInt32": return Convert.ToUInt32(key);
            case "Int64": return Convert.ToInt64(key);
            case "UInt64": return Convert.ToUInt64(key);
            case "Single": return Convert.ToSingle(key, numberFormatInfo);
            case "Double": return Convert.ToDouble(key, numberFormatInfo);
            case "Decimal": return Convert.ToDecimal(key, numberFormatInfo);
            case "DateTime?": { if (DateTime.TryParse(key.ToString(), out DateTime datetimevalue)) return datetimevalue; else return null; }
            case "DateTime": return Convert.ToDateTime(key);
            case "String": return Convert.ToString(key);
            case "Guid":
                {
                    // An empty text maps to Guid.Empty; any other text that is not in Guid format
                    // makes Guid.Parse throw.
                    if (string.IsNullOrEmpty(key.ToString())) return Guid.Empty;
                    return Guid.Parse(key.ToString());
                }
            default: return key;
        }
    }
    public static bool IsEqual(this object[] value1, object[] value2)
    {
        // Loops over value1's length, so value2 must be at least as long. Extra elements in value2
        // are ignored, and a null element in value1 throws.
        for (int i = 0; i < value1.Length; i++)
        {
            if (!value1[i].Equals(value2[i]))
                return false;
        }
        return true;
    }
    public static string GetTypeName(this Type type)
    {
        var nullable = Nullable.GetUnderlyingType(type);
        // For example, typeof(int?) gives "Int32?" and typeof(int) gives "Int32".
        return nullable != null ? nullable.Name + "?" : type.Name;
    }
    public static PropertyInfo GetProperty(this object value, string name)
    {
        return value.GetType().GetProperty(name);
    }
    public static object GetPropertyValue(this object value, string name)
    {
        // Yields null when the object has no public property with that name.
        return value.GetProperty(name)?.GetValue(value);
    }
    public static PropertyInfo[] GetProperties(this object value)
    {
        return value.GetType().GetProperties();
    }
    public static string StringJoin(this object[] values, string separator)
    {
        return string.Join(separator, values);
    }
}
