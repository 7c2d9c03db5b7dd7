/*
 * Reads request headers: it extracts a token from Authorization, and it converts the first value
 * of a named header to a requested type through ParseValue.
 */
using Microsoft.AspNetCore.Http;
using System.Linq;

namespace FenteDex.Library.Extensions;

public static class HttpRequestMessageExtensions
{
    public static bool TryRetrieveToken(this HttpRequest request, out string token)
    {
        token = null;
        if (request == null)
        {
            return false;
        }
        var authorizationToken = request.Headers.TryGetValue<string>("Authorization");

        if (string.IsNullOrEmpty(authorizationToken))
        {
            return false;
        }

        // Strips a case-sensitive "Bearer " prefix, which is 7 characters; any other non-empty
        // value is returned whole as the token.
        token = authorizationToken.StartsWith("Bearer ") ? authorizationToken.Substring(7) : authorizationToken;
        return true;
    }

    public static T TryGetValue<T>(this IHeaderDictionary header, string name)
    {
        if (!header.TryGetValue(name, out var value))
        {
            return default;
        }

        var stringValue = value.FirstOrDefault();
        if (stringValue == null)
        {
            return default;
        }
        // The literal text "null" is treated like a missing header and yields default(T).
        if (stringValue == "null")
        {
            return default;
        }
        if (stringValue == "")
        {
            return default;
        }
        // Conversion failures from ParseValue propagate as exceptions; they do not yield default.
        var result = stringValue.ParseValue(typeof(T));
        return (T)result;
    }

}
