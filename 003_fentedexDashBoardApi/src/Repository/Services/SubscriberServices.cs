/*
 * Announces this subscriber to the hub once the tenant's integration settings are present. The
 * constructor resolves the session info from a new service scope. ImReady then checks that the
 * tenant, its integration settings and the SubscriberId exist, waits for the hub connection and
 * sends a SubscriberInfo built from those settings. Every failure is logged rather than thrown.
 */
using Hangfire;
using Hangfire.Server;
using Microsoft.Extensions.DependencyInjection;
using NLog;
using FenteDex.DashBoard.Api.Hub;
using System;
using System.Threading.Tasks;
using FenteDex.Library.DataObjects.DataTrack;
using FenteDex.Library.Interfaces;
using FenteDex.DashBoard.Api.Model;

namespace FenteDex.DashBoard.Api.Repository.Services
{
    /// <summary>
    /// Esta classe é usada pelo node para atualizar conforme chamadas do websocket para atualizar
    /// Todo os dados no banco de dados local
    /// </summary>
    public class SubscriberServices
    {
        #region Constructors

        public SubscriberServices(IServiceScopeFactory scopefactory)
        {
            _logger = LogManager.GetLogger(this.GetType().FullName);
            using IServiceScope scope = scopefactory.CreateScope();
            _serviceProvider = scope.ServiceProvider;
            // The session info is resolved once here, so ImReady sees whatever this instance held
            // when the service was built.
            _sessionInfo = _serviceProvider.GetService<ISessionInfo>();
        }

        #endregion Constructors

        #region Fields

        private readonly Logger _logger;
        private readonly ISessionInfo _sessionInfo;
        private readonly IServiceProvider _serviceProvider;

        #endregion Fields

        #region Methods

        /// <summary>
        /// Hangfire does not retry this job. Because both catch blocks swallow exceptions, the job
        /// also ends as successful after a logged failure.
        /// </summary>
        [AutomaticRetry(Attempts = 0)]
        public async Task ImReady(PerformContext context)
        {
            try
            {
                var tenantConfig = _sessionInfo.AppConfig?.Tenant;
                if (tenantConfig == null)
                {
                    // These checks throw only to jump to the outer catch, which logs the failure
                    // and stops before any hub call is made.
                    throw new InvalidOperationException("Configurações do aplicativo não encontradas!" );
                }
                if (tenantConfig.IntegracaoConfig == null)
                {
                    throw new InvalidOperationException("Configurações do aplicativo não encontradas!" );
                }
                if (string.IsNullOrEmpty(tenantConfig.IntegracaoConfig.SubscriberId))
                {
                    throw new InvalidOperationException("Configurações do aplicativo não encontradas!" );
                }

                // Waiting here ensures SubscriberReady is sent only over an established
                // connection.
                await HubListner.Instance.WaitForConnectionAsync();

                SubscriberInfo subscriberInfo = new SubscriberInfo()
                {
                    Id = tenantConfig.IntegracaoConfig.SubscriberId,
                    ChaveAutorizacao = tenantConfig.ChaveAutorizacao,
                    PublisherId = tenantConfig.IntegracaoConfig.PublisherId,
                    Tipo = tenantConfig.IntegracaoConfig.Tipo,
                    QueryFilters = $"{{empresaid}}:{tenantConfig.IntegracaoConfig.SubscriberId}",
                    TenantId = tenantConfig.Id
                };

                try
                {
                    // A failure to send is logged by the inner catch and kept apart from the
                    // configuration failures logged by the outer one.
                    HubListner.Instance.SubscriberReady(subscriberInfo);
                }
                catch (Exception ex)
                {
                    _logger.Error(ex);
                }

            }
            catch (Exception ex)
            {
                _logger.Error(ex);
            }
        }

        #endregion Methods
    }
}
