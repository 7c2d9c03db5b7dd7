/*
 * Has the same fields as ProxyBicos (code, product, description, optional value, quantities and
 * IsAbastecendo), for Bombas entries.
 */
namespace FenteDex.Library.DataObjects.MQProxys.poscard.Proxy;

public class ProxyBombas
{
    public string Codigo { get; set; }
    public double? Valor { get; set; }
    public string IdProduto { get; set; }
    public string Descricao { get; set; }
    public double Qtde { get; set; }
    public double Qtde_Vendida { get; set; }
    public bool IsAbastecendo { get; set; }
}
