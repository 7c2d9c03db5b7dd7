/*
 * Holds a batch of entity rows for one table, tagged with a version string.
 */
namespace FenteDex.Library.BaseObjects;

public class InitialData<T> where T : EntityBase
{
    public string Table { get; set; }
    public string Version { get; set; }
    public List<T> Data { get; set; }
}
