/*
 * Medição record for a volume: the raw StringMedicao, the movement time, temperature, volumes,
 * product and water heights, and an IsRequeridoPdv flag.
 */
namespace FenteDex.Library.DataObjects.MQProxys.Monitor;

public class MedicaoProxy
{
    public long Id { get; set; }
    public string? StringMedicao { get; set; }
    public bool IsRequeridoPdv { get; set; }
    public Guid VolumeId { get; set; }
    public DateTime DataHora_Movimento { get; set; }
    public decimal Temperatura { get; set; }
    public decimal Volume_Atual { get; set; }
    public decimal Volume_20C { get; set; }
    public decimal Volume_Complementar { get; set; }
    public decimal Volume_Agua { get; set; }
    public decimal Altura_Produto { get; set; }
    public decimal Altura_Agua { get; set; }
}
