/*
 * Contract for proxy objects that convert themselves into an EntityBase.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.Library.Interfaces
{
    public interface IEntityProxyBase
    {
        EntityBase ToEntity();
    }
}
