/*
 * Batch of bico rows sent for one cliente and monitor.
 */
namespace FenteDex.Library.DataObjects.MQProxys.Monitor;

public class BicosSync
{
    public IEnumerable<BicosSyncData>? Bicos { get; set; }
    public string? ClienteId { get; set; }
    public Guid MonitorId { get; set; }
}
