/*
 * Custom price for a product and identificador, with a level, a count of decimal places and a
 * double value.
 */
namespace FenteDex.Library.DataObjects.MQProxys.Monitor;
public class PrecoPersonalizadoData
{
    public int ProdutoId { get; set; }
    public string? IdentificadorId { get; set; }
    public int CasasDecimais { get; set; }
    public int Nivel { get; set; }
    public double Valor { get; set; }
}
