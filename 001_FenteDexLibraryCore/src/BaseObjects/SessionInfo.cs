using Microsoft.AspNetCore.SignalR.Client;
using FenteDex.Library.DataObjects.Config;
using FenteDex.Library.Interfaces;

namespace FenteDex.Library.BaseObjects;

public class SessionInfo : ISessionInfo
{
    public SessionInfo(AppConfig config)
    {
        AppConfig = config;
    }

    public void SetHubConnection(HubConnection connection)
    {
        _hubConnection = connection;
    }

    public void SetSessionId(string value)
    {
        _sessionId = value;
    }

    private string _sessionId;

    private HubConnection _hubConnection;

    /// <summary>
    /// configuração da app
    /// </summary>
    public AppConfig AppConfig { get; set; }

    /// <summary>
    /// Reads AppConfig.Tenant with no null check, so Tenant must be set first. Host returns the
    /// same Id.
    /// </summary>
    public string CnnStrName => AppConfig.Tenant.Id;

    public string Host => AppConfig.Tenant.Id;
    /// <summary>
    /// Null until SetHubConnection is called. SessionId likewise stays null until SetSessionId is
    /// called.
    /// </summary>
    public HubConnection HubConnection => _hubConnection;
    /// <summary>
    /// conifgurações de integração com serviço de mensageria
    /// </summary>
    public IntegracaoConfig Integracao => AppConfig.Tenant.IntegracaoConfig;

    /// <summary>
    /// Always an empty string.
    /// </summary>
    public string Token => string.Empty;
    /// <summary>
    /// token para identificação de sessão de signar r
    /// </summary>
    public string SessionId => _sessionId;
}
