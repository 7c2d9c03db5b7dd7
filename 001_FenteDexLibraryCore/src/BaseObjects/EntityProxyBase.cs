/*
 * Base for proxies that convert to an entity; ToEntity throws NotImplementedException unless a
 * subclass overrides it.
 */
using FenteDex.Library.Interfaces;

namespace FenteDex.Library.BaseObjects;

public class EntityProxyBase : IEntityProxyBase
{
    public virtual EntityBase ToEntity()
    {
        throw new NotImplementedException("O método ToEntity não foi implementado");
    }
}
