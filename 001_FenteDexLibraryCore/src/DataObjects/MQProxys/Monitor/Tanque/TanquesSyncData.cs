/*
 * One tanque keyed by a Guid, with its description, monitor code, number and a Desativado flag.
 */
namespace FenteDex.Library.DataObjects.MQProxys.Monitor;
public class TanquesSyncData
{
    public Guid Id { get; set; }
    public bool Desativado { get; set; }
    public string? Descricao { get; set; }
    public string? CodigoMonitor { get; set; }
    public string? NumeroTanque { get; set; }
}
