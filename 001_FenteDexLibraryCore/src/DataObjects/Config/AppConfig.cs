using FenteDex.Library.Core.DataObjects.Config;

namespace FenteDex.Library.DataObjects.Config;

/// <summary>
/// isso vai no root file do appconfig
/// </summary>
public class AppConfig
{
    /// <summary>
    /// Identifica para oq esse App vai ser usado
    /// </summary>
    public string? AppId { get; set; }
    /// <summary>
    /// SessionInfo dereferences Tenant directly, so a config without Tenant fails on first use.
    /// </summary>
    public ClienteConfig? Cliente { get; set; }
    /// <summary>
    /// indica se esta em modo de teste
    /// </summary>
    public bool ModoTeste { get; set; }
    /// <summary>
    /// configurações da empresa/tenant
    /// </summary>
    public TenantConfig? Tenant { get; set; }
    public string? Version { get; set; }
}
