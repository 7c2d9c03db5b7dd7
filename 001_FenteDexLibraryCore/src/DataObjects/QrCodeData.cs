/*
 * Holds the inputs for a QR code as nullable strings: ChaveAcesso, TpAmb, CSC id and number,
 * DiaEmissao, the URLs and ValorNF.
 */
namespace FenteDex.Library.DataObjects;

public class QrCodeData
{
    public string? ChaveAcesso { get; set; }
    public string? TpAmb { get; set; }
    public string? IdCsc { get; set; }
    public string? NumeroCsc { get; set; }
    public string? DiaEmissao { get; set; }
    public string? Url { get; set; }
    public string? UrlChave { get; set; }
    public string? ValorNF { get; set; }
}
