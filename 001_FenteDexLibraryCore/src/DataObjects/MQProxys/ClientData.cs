/*
 * Identifies a client by id, host name, private and public IP, security string and Tipo, with an
 * optional PDVId.
 */
namespace FenteDex.Library.DataObjects.MQProxys;

public class ClientData
{
    public int? PDVId { get; set; }
    public string Id { get; set; }
    public string HostName { get; set; }
    public string PrivateIP { get; set; }
    public string PublicIP { get; set; }
    public string SecurityString { get; set; }
    public string Tipo { get; set; }
}
