/*
 * Logical connective choice between And and Or; And is default.
 */
namespace FenteDex.Library.Extensions
{
    public enum Operator
    {
        And,
        Or
    }
}
