/*
 * Abastecimento record keyed by a long Codigo, with bico, product, time, and quantity and value as
 * decimals, plus IsUtilizado and IsCartaoCoringa flags.
 */
namespace FenteDex.Library.DataObjects.MQProxys.Monitor;
public class ProxyAbastecimento
{
    public long Codigo { get; set; }
    public string? Bico { get; set; }
    public string? Descricao { get; set; }
    public string? IDFuncionario { get; set; }
    public string? IdProduto { get; set; }
    public decimal QtdeEstoqueAtual { get; set; }
    public DateTime DataHora { get; set; }
    public decimal Qtde { get; set; }
    public decimal Valor { get; set; }
    public bool IsUtilizado { get; set; }
    public bool IsCartaoCoringa { get; set; }
}
