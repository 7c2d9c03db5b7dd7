/*
 * Status for one Empresa, by Id and Codigo. For each of CTe, MDFe, NFe and NFCe it keeps separate
 * Contingencia, Falha and Pendencia counts. Alongside these are the certificate expiry, CRT, the
 * DFe timestamp and homologation flag, the e-mail provider and the version. The counts are plain
 * ints, and nothing here enforces a range or checks that they agree.
 */
using System;

namespace FenteDex.Library.DataObjects.MQProxys;

public class EmpresaStatus
{
    public DateTime Cetificado_ExpiraEm { get; set; }
    public string Codigo { get; set; }
    public int CRT { get; set; }
    public int CTeCountContingencia { get; set; }
    public int CTeCountFalha { get; set; }
    public int CTeCountPendencia { get; set; }
    public DateTime DFeDataHora { get; set; }
    public bool DFeEmHomologacao { get; set; }
    public string Id { get; set; }
    public int MDFeCountContingencia { get; set; }
    public int MDFeCountFalha { get; set; }
    public int MDFeCountPendencia { get; set; }
    public int NFeCountContingencia { get; set; }
    public int NFeCountFalha { get; set; }
    public int NFeCountPendencia { get; set; }
    public int NFCeCountContingencia { get; set; }
    public int NFCeCountFalha { get; set; }
    public int NFCeCountPendencia { get; set; }
    public string ProvedorEmail { get; set; }
    public string Versao { get; set; }
}
