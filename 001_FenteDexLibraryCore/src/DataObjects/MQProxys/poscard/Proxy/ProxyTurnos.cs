/*
 * A Turnos entry: code, name, optional start and end times, an optional Desativado flag, an
 * IsCheck flag, and Bicos and Grupos held as strings.
 */
using System;
using System.Security.Cryptography.X509Certificates;

namespace FenteDex.Library.DataObjects.MQProxys.poscard.Proxy;

public class ProxyTurnos
{
    public string Codigo { get; set; }
    public bool IsCheck { get; set; }
    public string Turno { get; set; }
    public DateTime? Hora_Final { get; set; }
    public DateTime? Hora_Inicial { get; set; }
    public bool? Desativado { get; set; }
    public string Bicos { get; set; }
    public string Grupos { get; set; }
}
