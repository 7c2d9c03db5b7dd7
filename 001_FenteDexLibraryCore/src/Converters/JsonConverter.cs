/*
 * String extension methods that turn JSON into objects and objects into JSON through
 * Newtonsoft.Json, catching every exception.
 */
using Newtonsoft.Json;

namespace FenteDex.Library.Converters;

public static class Json
{
    public static T Deserializejson<T>(this string values)
    {
        try
        {
            return JsonConvert.DeserializeObject<T>(values);
        }
        catch (Exception)
        {
            // Any parse or conversion failure gives default(T): null for reference types, and zero
            // or false for value types.
            return default;
        }
    }

    public static string SerializeJson<T>(this T values, bool IsDateInTimeSpan = true)
    {
        try
        {
            // True writes dates in the /Date(...)/ form and false writes ISO 8601; dates are
            // converted to local time, and reference loops are skipped instead of throwing.
            var serializerSettings = new JsonSerializerSettings
            {
                DateFormatHandling = IsDateInTimeSpan ? DateFormatHandling.MicrosoftDateFormat : DateFormatHandling.IsoDateFormat,
                DateTimeZoneHandling = DateTimeZoneHandling.Local,
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore
            };

            return JsonConvert.SerializeObject(values, serializerSettings);
        }
        catch (Exception)
        {
            return string.Empty;
        }
    }
}
