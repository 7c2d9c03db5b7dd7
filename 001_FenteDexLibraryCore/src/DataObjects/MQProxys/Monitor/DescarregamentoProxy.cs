/*
 * Descarga record for a volume: the raw StringDescarga and its capture time, then matching start
 * and end readings of time, temperature, volumes and product height.
 */
namespace FenteDex.Library.DataObjects.MQProxys.Monitor;
public class DescarregamentoProxy
{
    public long Id { get; set; }
    public string? StringDescarga { get; set; }
    public Guid VolumeId { get; set; }
    public DateTime DataHora_Captura { get; set; }
    public DateTime DataHora_Inicio { get; set; }
    public decimal Temperatura_Inicio { get; set; }
    public decimal Volume_Atual_Inicio { get; set; }
    public decimal Volume_20C_Inicio { get; set; }
    public decimal Volume_Agua_Inicio { get; set; }
    public decimal Altura_Produto_Inicio { get; set; }
    /// <summary>
    /// The _Fim fields mirror the _Inicio fields one to one, and no difference between them is
    /// computed here.
    /// </summary>
    public DateTime DataHora_Fim { get; set; }
    public decimal Temperatura_Fim { get; set; }
    public decimal Volume_Atual_Fim { get; set; }
    public decimal Volume_20C_Fim { get; set; }
    public decimal Volume_Agua_Fim { get; set; }
    public decimal Altura_Produto_Fim { get; set; }
}
