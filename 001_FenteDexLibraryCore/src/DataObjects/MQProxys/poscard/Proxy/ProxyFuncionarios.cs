/*
 * A Funcionarios record: code, name, Senha, the IsCaixeiro, IsOcultarTotais and Vendedor flags,
 * and the linked ProxyCaixa.
 */
namespace FenteDex.Library.DataObjects.MQProxys.poscard.Proxy;

public class Funcionarios
{
    public string Codigo { get; set; }
    public string Nome { get; set; }
    public string Senha { get; set; }
    public bool IsCaixeiro { get; set; }
    public bool IsOcultarTotais { get; set; }
    public bool Vendedor { get; set; }
    public ProxyCaixa Caixa { get; set; }
}
