using System;
using System.Text;

namespace FenteDex.Library.Extensions;
public static class ExceptionExtensions
{
    public static string FullMessageException(this Exception ex)
    {
        var errorMessage = new StringBuilder();
        errorMessage.Append(ex.Message + Environment.NewLine);
        while (ex.InnerException != null)
        {
            ex = ex.InnerException;
            errorMessage.Append(ex.Message + Environment.NewLine);
        }
        return errorMessage.ToString();
    }
    public static string FullMessageWs_CreatePadronize(this Exception value)
    {
        if (value.GetType() == typeof(InvalidProgramException))
        {
            return $"{1}{value.FullMessageException()}";
        }
        else if (value.GetType() == typeof(InvalidOperationException))
        {
            return $"{2}{value.FullMessageException()}";
        }
        else if (value.GetType() == typeof(InvalidCastException))
        {
            return $"{5}{value.FullMessageException()}";
        }
        else
        {
            return $"{0}{value.FullMessageException()}";
        }
    }
}
