/*
 * Encerrante summary per bico in decimals; it inherits ToEntity without overriding it, so calling
 * ToEntity throws NotImplementedException.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.Library.DataObjects.MQProxys.Monitor;

public class EncerranteInfo : EntityProxyBase
{
    public decimal Abertura { get; set; }
    public decimal Afericao { get; set; }
    public string? Bico { get; set; }
    public decimal Fechamento { get; set; }
    public decimal VolumeBaixado { get; set; }
    public decimal VolumeDiferenca { get; set; }
    public decimal VPL { get; set; }
}
