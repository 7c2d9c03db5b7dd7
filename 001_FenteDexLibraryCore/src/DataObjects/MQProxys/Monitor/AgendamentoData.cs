/*
 * Scheduled command for a monitor, with its parameters as a nullable list of nullable strings and
 * a decimal value.
 */
namespace FenteDex.Library.DataObjects.MQProxys.Monitor;

public class AgendamentoData
{
    public string? ClienteId { get; set; }
    public string? Comando { get; set; }
    public DateTime DataSolicitacao { get; set; }
    public Guid MonitorId { get; set; }
    public List<string?>? Parametros { get; set; }
    public decimal Valor { get; set; }
}
