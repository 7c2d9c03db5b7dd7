/*
 * Names exception categories as values, with plain Exception at zero as default.
 */
namespace FenteDex.Library.Enumerations
{
    public enum ExceptionsEnum
    {
        Exception,
        InvalidProgramException,
        InvalidOperationException,
        CommunicateSrvException,
        DwException,
        InvalidCastException,
    }
}
