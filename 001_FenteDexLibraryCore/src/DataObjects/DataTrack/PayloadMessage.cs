/*
 * Data-track message with a string payload in Dados, a destination and a direction, a creation
 * time, and nullable start and end times.
 */
namespace FenteDex.Library.DataObjects.DataTrack;
public class PayloadMessage
{
    public long Id { get; set; }
    public string? Action { get; set; }
    public DateTime DataCriacao { get; set; }
    public DateTime? DataInicio { get; set; }
    public DateTime? DataFim { get; set; }
    public string? Dados { get; set; }
    public string? Destino { get; set; }
    public string? Direcao { get; set; }
    public int ProximaCarga { get; set; }
    public string? WhoId { get; set; }
}
