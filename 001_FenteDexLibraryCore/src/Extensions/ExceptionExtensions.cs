/*
 * Turns an exception and its chain of inner exceptions into one text, and can prefix that text
 * with a numeric code chosen from the outer exception's type.
 */
using System;
using System.Text;
using FenteDex.Library.Enumerations;

namespace FenteDex.Library.Extensions;
public static class ExceptionExtensions
{
    public static string FullMessageException(this Exception ex)
    {
        var errorMessage = new StringBuilder();
        errorMessage.Append(ex.Message + Environment.NewLine);
        // Follows InnerException links down to the innermost exception, appending each message on
        // its own line, outermost first.
        while (ex.InnerException != null)
        {
            ex = ex.InnerException;
            errorMessage.Append(ex.Message + Environment.NewLine);
        }
        return errorMessage.ToString();
    }
    public static string FullMessageWs_CreatePadronize(this Exception value)
    {
        // The checks compare exact runtime types, so subclasses fall through to the generic
        // Exception code, and the enum's integer is prepended with no separator.
        if (value.GetType() == typeof(InvalidProgramException))
        {
            return $"{(int)ExceptionsEnum.InvalidProgramException}{value.FullMessageException()}";
        }
        else if (value.GetType() == typeof(InvalidOperationException))
        {
            return $"{(int)ExceptionsEnum.InvalidOperationException}{value.FullMessageException()}";
        }
        else if (value.GetType() == typeof(InvalidCastException))
        {
            return $"{(int)ExceptionsEnum.InvalidCastException}{value.FullMessageException()}";
        }
        else
        {
            return $"{(int)ExceptionsEnum.Exception}{value.FullMessageException()}";
        }
    }
}
