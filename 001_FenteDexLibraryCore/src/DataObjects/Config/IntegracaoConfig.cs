namespace FenteDex.Library.DataObjects.Config;

/// <summary>
/// configuração de intrgração com serviço de mensageria
/// </summary>
public class IntegracaoConfig
{
    /// <summary>
    /// Set independently of TenantConfig.ChaveAutorizacao and of SubscriberInfo. This object is
    /// exposed as SessionInfo.Integracao.
    /// </summary>
    public string? ChaveAutorizacao { get; set; }
    public string? DirectPublisherId { get; set; }
    /// <summary>
    /// modo de operação do serviço de mensageria
    /// </summary>
    public string? Modo { get; set; }
    public string? PublisherId { get; set; }
    /// <summary>
    /// identificador do serviço de mensageria para seusario
    /// </summary>
    public string? SubscriberId { get; set; }
    /// <summary>
    /// tipo de serviço QUEUE, RABBIT, REDIS, inMem onde inMem é o memory qeue do C#
    /// </summary>
    public string? Tipo { get; set; }
    /// <summary>
    /// SubscriberInfo carries fields with the same names: Tipo, PublisherId and QueryFilters.
    /// </summary>
    public string? QueryFilters { get; set; }
}
