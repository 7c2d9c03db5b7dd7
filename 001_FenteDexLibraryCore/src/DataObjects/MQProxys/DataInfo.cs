/*
 * A status snapshot keyed by CpfCnpj, with certificate expiry date, CRT, DFe pending count and
 * timestamp, e-mail provider and build.
 */
using System;

namespace FenteDex.Library.DataObjects.MQProxys;

public class DataInfo
{
   
    public string CpfCnpj { get; set; }
    public DateTime Certificado_DataExpiracao { get; set; }
    public int CRT { get; set; }
    public int DFe_QtdePendencias { get; set; }
    public DateTime DFe_DataHora { get; set; }
    public string ProvedorEmail { get; set; }
    public string Build { get; set; }
}
