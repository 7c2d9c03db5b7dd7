/*
 * A Grupos entry with numeric code, description, and turnos both as a string and as an array.
 */
namespace FenteDex.Library.DataObjects.MQProxys.poscard.Proxy;

public class ProxyGrupos
{
    public int Codigo { get; set; }
    public string Descrição { get; set; }
    public string MultiCaixa_Turnos { get; set; }
    public string[] listTurnos { get; set; }
}
