/*
 * A Caixa record: numeric code, Turno, Multicaixa_Bicos and Multicaixa_Grupos strings, optional
 * opening date and time, an IsCaixeiro flag and an error message.
 */
using System;

namespace FenteDex.Library.DataObjects.MQProxys.poscard.Proxy;

public class ProxyCaixa
{
    public int Codigo { get; set; }
    public string Turno { get; set; }
    public string Multicaixa_Bicos { get; set; }
    public string Multicaixa_Grupos { get; set; }
    public DateTime? Data_Abertura { get; set; }
    public DateTime? Hora_Abertura { get; set; }
    public bool IsCaixeiro { get; set; }

    public string MensagemErro { get; set; }
}
