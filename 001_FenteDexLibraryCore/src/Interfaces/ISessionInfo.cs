/*
 * Holds session data such as host, token, SignalR hub connection and configs; AppConfig is
 * settable, while hub connection and session id change through Set methods.
 */
using Microsoft.AspNetCore.SignalR.Client;
using FenteDex.Library.DataObjects.Config;

namespace FenteDex.Library.Interfaces
{
    public interface ISessionInfo
    {
        string CnnStrName { get; }
        string Host { get; }
        HubConnection HubConnection { get; }
        IntegracaoConfig Integracao { get; }
        string Token { get; }
        string SessionId { get; }
        AppConfig AppConfig { get; set; }

        void SetHubConnection(HubConnection connection);
        void SetSessionId(string value);
    }
}
