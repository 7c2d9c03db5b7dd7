/*
 * One bico for sync, keyed by an integer Id, with its bomba, tanque, product and monitor code.
 */
namespace FenteDex.Library.DataObjects.MQProxys.Monitor;
public class BicosSyncData
{
    public int Id { get; set; }
    public string? Bomba { get; set; }
    public bool Desativado { get; set; }
    public string? Descricao { get; set; }
    public int EscalaQuantidade { get; set; }
    public int EscalaValorUnitario { get; set; }
    public string? CodigoMonitor { get; set; }
    public string? NumeroBico { get; set; }
    public string? ProdutoCodigo { get; set; }
    public int ProdutoId { get; set; }
    /// <summary>
    /// Holds three separate decimal prices, Preco0 to Preco2; nothing here chooses among them.
    /// </summary>
    public decimal Preco0 { get; set; }
    public decimal Preco1 { get; set; }
    public decimal Preco2 { get; set; }
    public string? Tanque { get; set; }
}
