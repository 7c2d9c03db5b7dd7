/*
 * Lookup parameters: a cliente id and a search id.
 */
namespace FenteDex.Library.DataObjects.MQProxys.Monitor;
public class ClienteParams
{
    public string? ClienteId { get; set; }
    public string? IdSearch { get; set; }
}
