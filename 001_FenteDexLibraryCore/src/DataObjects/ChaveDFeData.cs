/*
 * Holds the fields of a DFe key as separate nullable strings, so leading zeros survive; nothing
 * here validates or assembles them.
 */
namespace FenteDex.Library.DataObjects;

public class ChaveDFeData
{
    public string? Ano { get; set; }
    public string? CodigoEmitente { get; set; }
    public string? CodigoNF { get; set; }
    public string? DV { get; set; }
    public string? Mes { get; set; }
    public string? Modelo { get; set; }
    public string? NumeroNF { get; set; }
    public string? Serie { get; set; }
    public string? TipoEmissao { get; set; }
    public string? UF { get; set; }
}
