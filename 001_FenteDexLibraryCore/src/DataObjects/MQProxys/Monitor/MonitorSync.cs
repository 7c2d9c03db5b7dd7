/*
 * Sync message for one cliente whose Monitor is an untyped object, so it can carry any shape.
 */
namespace FenteDex.Library.DataObjects.MQProxys.Monitor;
public class MonitorSync
{
    public string? ClienteId { get; set; }
    public object? Monitor { get; set; }
}
