/*
 * Declares an empty marker interface; implementing it requires no members or code.
 */
namespace FenteDex.Library.Interfaces
{
    public interface IListBase
    {
    }
}
