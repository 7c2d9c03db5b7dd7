/*
 * Carries a job's Args, Hash, Tipo and InvocationData, an Enqueue flag, and nullable EmpresaId,
 * OrigemId and Transacao strings.
 */
using System.Text.Json.Serialization;
using FenteDex.Library.DataObjects.Security;

namespace FenteDex.Library.DataObjects;

public class JobData
{
    public string Args { get; set; }
    public string? EmpresaId { get; set; }
    public bool Enqueue { get; set; }
    public string Hash { get; set; }
    public InvocationData InvocationData { get; set; }
    public string? OrigemId { get; set; }
    public string Tipo { get; set; }
    public string? Transacao { get; set; }
}
