/*
 * Batch of tanque rows for one cliente and monitor.
 */
namespace FenteDex.Library.DataObjects.MQProxys.Monitor;
public class TanquesSync
{
    public string? ClienteId { get; set; }
    public Guid MonitorId { get; set; }
    public IEnumerable<TanquesSyncData>? Tanques { get; set; }
}
