/*
 * Abstract base for entities, plus a record of one field change: its table, field, key values, and
 * old and new value.
 */
using FenteDex.Library.Interfaces;

namespace FenteDex.Library.BaseObjects;

public abstract class EntityBase : IEntityBase
{
    protected EntityBase()
    {
    }
}

public class EntityChange
{
    public string Field { get; set; }
    public object[] KeyValues { get; set; }
    public object NewValue { get; set; }
    public object OldValue { get; set; }
    public string Table { get; set; }
}
