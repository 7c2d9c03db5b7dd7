using FenteDex.Library.Interfaces;

namespace FenteDex.Library.BaseObjects;

public class EntityProxyBase : IEntityProxyBase
{
}
