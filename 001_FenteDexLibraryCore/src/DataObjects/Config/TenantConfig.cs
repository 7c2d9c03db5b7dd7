using System;

namespace FenteDex.Library.DataObjects.Config;

/// <summary>
/// Configurações da empresa
/// </summary>
public class TenantConfig
{
    /// <summary>
    /// SessionInfo returns this value both as CnnStrName and as Host, so changing it moves both. It
    /// is the only non-nullable string here.
    /// </summary>
    public string Id { get; set; }

    /// <summary>
    /// A separate value from IntegracaoConfig.ChaveAutorizacao; nothing here keeps the two in step.
    /// </summary>
    public string? ChaveAutorizacao { get; set; }
    /// <summary>
    /// chave de API do serviço Cloud
    /// </summary>
    public string? CloudApiKey { get; set; }
    /// <summary>
    /// segredo do serviço Cloud
    /// </summary>
    public string? CloudApiSecret { get; set; }
    /// <summary>
    /// url de acesso o serviço cloud
    /// </summary>
    public string? CloudApiUrl { get; set; }
    /// <summary>
    /// provedor de banco de dados 
    /// </summary>
    public string? DbCnnProvider { get; set; }
    /// <summary>
    /// conection string
    /// </summary>
    public string? DbCnnString { get; set; }
    /// <summary>
    /// banco de dados do tenant
    /// </summary>
    public string? DbName { get; set; }
    /// <summary>
    /// Kept separate from DbName and not derived from it.
    /// </summary>
    public string? DbNameHfr { get; set; }
    /// <summary>
    /// url de acesso o serviço evolution
    /// </summary>
    public string? EvolutionApiUrl { get; set; }
    /// <summary>
    /// apik key do serviço evolution
    /// </summary>
    public string? EvolutionApiKey { get; set; }  
    /// <summary>
    /// indica se é homologacao; deprecated; não deveria estar aqui
    /// </summary>
    public bool Homologacao { get; set; }
    /// <summary>
    /// Identificador do Holding; Indica que o tenant é membro de uma holding, vai ser usado para centralizar service em um service pois o HF não suporta redeclaração de service em host ao mesmo tempo
    /// </summary>
    public Guid HoldingId { get; set; }
    /// <summary>
    /// configurações de integraão com serviço de mensageria
    /// </summary>
    public IntegracaoConfig? IntegracaoConfig { get; set; }
    /// <summary>
    /// Deprecated; endpoint de acesso ao Data As Service
    /// </summary>
    public string? UrlMq { get; set; }
    /// <summary>
    /// Deprecated; indica se Usa PF Background Tasks
    /// </summary>
    public bool UseHangFire { get; set; }
}
