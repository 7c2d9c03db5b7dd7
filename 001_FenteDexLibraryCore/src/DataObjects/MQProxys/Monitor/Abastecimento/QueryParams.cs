/*
 * Filters for Abastecimento queries: a date range with separate time-of-day strings, optional
 * bico, cliente, monitor and operador ids, and a Pendentes flag.
 */
namespace FenteDex.Library.DataObjects.MQProxys.Monitor;
public class QueryParams
{
    public string? BicoId { get; set; }
    public string? ClienteId { get; set; }
    public DateTime DataInicial { get; set; }
    public DateTime DataFinal { get; set; }
    public string HorarioInicial { get; set; }
    public string HorarioFinal { get; set; }
    public string? MonitorId { get; set; }
    public string? OperadorId { get; set; }
    public bool Pendentes { get; set; }
    public string? Tipo { get; set; }
    public string? VinculoInfo { get; set; }
}
