/*
 * Text alignment options; Center is zero and therefore the default.
 */
namespace FenteDex.Library.Enumerations
{
    public enum AlignmentEnum
    {
        Center,
        Left,
        Right
    };
}
