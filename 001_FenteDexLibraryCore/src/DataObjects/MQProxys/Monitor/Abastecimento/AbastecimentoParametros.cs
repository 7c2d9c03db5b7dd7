/*
 * Query parameters with lower-case names: a date range, a monitor id and a type.
 */
namespace FenteDex.Library.DataObjects.MQProxys.Monitor;
public class AbastecimentoParametros
{
    public DateTime datainicial { get; set; }
    public DateTime datafinal { get; set; }
    public string? monitorid { get; set; }
    public string? tipo { get; set; }
}
