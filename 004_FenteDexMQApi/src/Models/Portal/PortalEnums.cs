namespace FenteDex.MQ.Api.Models.Portal;

/// <summary>
/// Representa uma enumeração de status de link entre as classes Cliente e Contador do portal.
/// Example: "Approved", "Rejected", "Pending"
/// </summary>
public enum LinkStatusEnum
{
    /// <summary>
    /// Pending is 0, so a default value reads as Pending, and reordering members changes their
    /// numeric values.
    /// </summary>
    Pending,
    Approved,
    Rejected,
    Blocked
}
