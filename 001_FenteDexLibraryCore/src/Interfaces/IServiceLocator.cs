/*
 * Resolves one or all services by type and opens dependency-injection scopes.
 */
using Microsoft.Extensions.DependencyInjection;

namespace FenteDex.Library.Interfaces
{
    public interface IServiceLocator
    {
        T Get<T>();
        object Get(Type type);
        IEnumerable<T> GetAll<T>();
        IServiceScope CreateScope();
    }
}
