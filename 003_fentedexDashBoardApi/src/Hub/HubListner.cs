/*
 * Keeps one SignalR client connection per process to the MQ's datatrackhub and stores what the
 * publisher sends over it. The first read of Instance builds the connection from the session's
 * tenant, sends the subscriber's identity as request headers, registers PayloadReceived as a
 * handler whose bool goes back to the hub, and hands the connection to the session info. Callers
 * await WaitForConnectionAsync before invoking SubscriberReady. Each payload is written by a new
 * repository, and so a new context, chosen by Destino.
 */
using FenteDex.DashBoard.Api.Repository;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.DataObjects.DataTrack;
using FenteDex.Library.DataObjects.MQProxys;
using FenteDex.Library.Interfaces;
using Microsoft.AspNetCore.SignalR.Client;
using NLog;

namespace FenteDex.DashBoard.Api.Hub
{
    /// <summary>
    /// Conexão do assinante com o DataTrackHub do MQ: recebe as cargas do publicador
    /// e grava os dados pelo repositório da entidade de destino
    /// </summary>
    public class HubListner
    {
        #region Fields
        /// <summary>
        /// Lazy builds the instance once even when several threads read Instance together; the
        /// constructor runs at that first read, so DefaultServiceLocator.Current must already be
        /// set by then.
        /// </summary>
        private static readonly Lazy<HubListner> _instance = new(() => new HubListner());
        private readonly Logger _logger = LogManager.GetLogger(typeof(HubListner).FullName);

        #endregion Fields

        #region Constructors
        private HubListner()
        {
            var sessionInfo = DefaultServiceLocator.Current.Get<ISessionInfo>();
            var tenant = sessionInfo.AppConfig.Tenant;

            Connection = new HubConnectionBuilder()
                .WithUrl($"{tenant.UrlMq}/datatrackhub", o =>
                {
                    // Sent with the connection request: the app id, the integration's SubscriberId
                    // and the tenant id.
                    o.Headers["app"] = sessionInfo.AppConfig.AppId;
                    o.Headers["clienteid"] = tenant.IntegracaoConfig.SubscriberId;
                    o.Headers["clientename"] = tenant.Id;
                })
                .WithAutomaticReconnect(new AlwaysRetryPolicy())
                .Build();

            // The handler's return value is sent back as the result of the hub's invocation, so
            // the hub learns whether rows were stored.
            Connection.On<string, PayloadMessage, bool>("PayloadReceived", PayloadReceived);

            sessionInfo.SetHubConnection(Connection);
        }

        #endregion Constructors

        #region Properties
        public static HubListner Instance => _instance.Value;

        public HubConnection Connection { get; }

        #endregion Properties

        #region Methods
        public async Task WaitForConnectionAsync()
        {
            // StartAsync is called only from Disconnected; while Connecting or Reconnecting the
            // loop below just waits, polling every 100 ms with no upper bound.
            if (Connection.State == HubConnectionState.Disconnected)
                await Connection.StartAsync();

            while (Connection.State != HubConnectionState.Connected)
                await Task.Delay(100);
        }

        public Task<bool> SubscriberReady(SubscriberInfo data)
        {
            return Connection.InvokeAsync<bool>("SubscriberReady", data);
        }

        /// <summary>
        /// grava a carga recebida no repositório indicado pelo Destino; true quando gravou registros
        /// </summary>
        public bool PayloadReceived(string subscriberid, PayloadMessage data)
        {
            _logger.Info($"Carga recebida!\nAssinante: {subscriberid}, Destino: {data.Destino}");

            // Destino must match a case exactly, since string switches compare ordinally, and null
            // goes to default; a payload to MovimentacoesDocumentoVenda whose Dados hold two rows
            // returns true once AddOrUpdatePayload reports 2.
            switch (data.Destino)
            {
                case "MovimentacoesAbastecimento":
                    using (var repository = new MovimentacoesAbastecimentoRepository())
                        return repository.AddOrUpdatePayload(data.Dados) > 0;
                case "MovimentacoesContaCorrente":
                    using (var repository = new MovimentacoesContaCorrenteRepository())
                        return repository.AddOrUpdatePayload(data.Dados) > 0;
                case "MovimentacoesDocumentoVenda":
                    using (var repository = new MovimentacoesDocumentoDeVendaRepository())
                        return repository.AddOrUpdatePayload(data.Dados) > 0;
                case "MovimentacoesPlanoConta":
                    using (var repository = new MovimentacoesPlanoDeContaRepository())
                        return repository.AddOrUpdatePayload(data.Dados) > 0;
                case "MovimentacoesSaldo":
                    using (var repository = new MovimentacoesSaldoRepository())
                        return repository.AddOrUpdatePayload(data.Dados) > 0;
                case "MovimentacoesTitulo":
                    using (var repository = new MovimentacoesTituloRepository())
                        return repository.AddOrUpdatePayload(data.Dados) > 0;
                default:
                    _logger.Warn($"Destino desconhecido: {data.Destino}");
                    return false;
            }
        }

        #endregion Methods
    }
}
