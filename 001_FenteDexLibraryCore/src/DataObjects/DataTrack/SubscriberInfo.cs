/*
 * Identifies a subscriber by its tenant, publisher, type, authorization key and query filters, all
 * held as nullable strings.
 */
namespace FenteDex.Library.DataObjects.DataTrack;
public class SubscriberInfo
{
    public string? Id { get; set; }
    public string? ChaveAutorizacao { get; set; }
    public string? PublisherId { get; set; }
    public string? QueryFilters { get; set; }
    public string? TenantId { get; set; }
    public string? Tipo { get; set; }
}
