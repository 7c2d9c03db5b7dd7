/*
 * Serves as the base for the SignalR hubs here. It reads caller details from a JSON object carried
 * in the access_token query value, or from headers of the same name, and uses them to register
 * each connection. On connect, a caller with a client id is stored in the connection repository
 * under the hub's Tipo and joined to a group named by that id; a caller without one is aborted. On
 * disconnect the record is removed by connection id and Tipo. Derived hubs must override Tipo,
 * since the log text and both repository calls read it.
 */
using Microsoft.AspNetCore.SignalR;
using FenteDex.MQ.Repository;
using Newtonsoft.Json.Linq;
using Microsoft.AspNetCore.Http;
using System.Net;
using Microsoft.Extensions.Primitives;
using Newtonsoft.Json;

namespace FenteDex.MQ.Api.Hubs
{
    public abstract class BaseHub<T> : Hub<T> where T : class
    {
        /// <summary>
        /// Created lazily by conexaoRepository. SignalR builds a new hub instance for each
        /// invocation, so this cache lasts only for one call.
        /// </summary>
        private ConexaoRepository? _conexaoRepository;
        private NLog.Logger? _logger;
        protected IServiceProvider ServiceProvider;

        protected BaseHub(IServiceProvider serviceprovider)
        {
            ServiceProvider = serviceprovider;
        }

         public NLog.Logger Logger
        {
            get
            {
                // Named by the runtime type, so each derived hub logs under its own full name,
                // e.g. FenteDex.MQ.Api.Hubs.DFeHub.
                _logger ??= NLog.LogManager.GetLogger(GetType().FullName);

                return _logger;
            }
        }

        /// <summary>
        /// Each of these properties re-reads and re-parses the request on every access, and returns
        /// an upper-cased value or an empty string, never null.
        /// </summary>
        public string AppConnected => GetInfoRequest(Context.GetHttpContext()?.Request, "app");
        public string ClientId => GetInfoRequest(Context.GetHttpContext()?.Request, "clienteid");
        public string ClientName => GetInfoRequest(Context.GetHttpContext()?.Request, "clientename");
        public string Empresas => GetInfoRequest(Context.GetHttpContext()?.Request, "empresas");
        public string ResourceUse => GetInfoRequest(Context.GetHttpContext()?.Request, "use");

        private string GetInfoRequest(HttpRequest request, string name)
        {
            //Solicitações websocket nao passam infos no headers, 
            //pois no modelo padrão do browser não eh possivel determinar headers nos objetos de websocket. 
            //soh eh possivel informar o access_token, 
            //logo informamos pra dentro dele, com json, e depois acessamos o dado pelo request.headers normal.
            string? token = null;
            string? result = null;
            StringValues valores;

            // A missing access_token key gives an empty string here, which skips the JSON step and
            // goes straight to the headers.
            token = request.Query["access_token"].ToString();

            if (!string.IsNullOrWhiteSpace(token))
            {
                try
                {
                    // The token is decoded and then parsed as a JSON object. For example,
                    // %7B%22clienteid%22%3A%22ab1%22%7D becomes {"clienteid":"ab1"}, so ClientId
                    // returns "AB1". Malformed JSON or a non-object is swallowed by the empty
                    // catch and falls through to the headers.
                    token = WebUtility.UrlDecode(token);
                    JObject json = JsonConvert.DeserializeObject<JObject>(token);

                    result = json?[name]?.ToString();
                }
                catch { }
            }

            // Headers are read only when the token gave nothing or only whitespace; several values
            // for one header are joined with commas by StringValues.ToString.
            if (string.IsNullOrWhiteSpace(result) && request.Headers.TryGetValue(name, out valores))
            {
                result = valores.ToString();
            }

            if (!string.IsNullOrWhiteSpace(result))
            {
                // Upper-casing normalises what is stored in the repository and used as group
                // names, so "ab1" and "AB1" end up as the same id.
                return result.ToUpper();
            }

            return string.Empty;
        }

        private string GetInfoLog()
        {

            return
                $"ConnectionId: {Context.ConnectionId}, Empresa(s): {this.Empresas} " +
                $", AppCnn: {this.AppConnected} " +
                $", Uso por: {this.ResourceUse} " +
                $", Tipo: {this.Tipo}, Id: {this.ClientId} " +
                $", Nome: {this.ClientName} ";
        }

        /// <summary>
        /// Only connections with a non-empty client id reach the repository and a group; any others
        /// are aborted at once.
        /// </summary>
        public override async Task OnConnectedAsync()
        {
            string connectionId = Context.ConnectionId;
            try
            {
                Logger.Info("Conexão iniciada!\n" + this.GetInfoLog());

                if (!string.IsNullOrEmpty(this.ClientId))
                {
                    // The connection is recorded before it joins its group; if either step throws,
                    // the catch logs the error and aborts the connection.
                    conexaoRepository.AddOrUpdate(this.AppConnected, this.ClientId, this.ClientName, connectionId, this.Tipo, this.ResourceUse, this.Empresas);
                    await Groups.AddToGroupAsync(connectionId, this.ClientId);

                    Logger.Info("Conexão salva no banco!\n" + this.GetInfoLog());

                    await base.OnConnectedAsync();
                }
                else
                {
                    Context.Abort();
                }

            }
            catch (Exception ex)
            {
                Logger.Error(ex, "OnConnectedAsync(" + this.GetInfoLog() + ")");
                Context.Abort();
            }
        }


        /// <summary>
        /// Removal uses the connection id and Tipo; any failure is logged and not rethrown to
        /// SignalR.
        /// </summary>
        public override async Task OnDisconnectedAsync(Exception exception)
        {
            string connectionId = Context.ConnectionId;

            try
            {
                Logger.Info("Conexão finalizada!\n" + this.GetInfoLog());

                conexaoRepository.Remove(connectionId, this.Tipo);

                await base.OnDisconnectedAsync(exception);

            }
            catch (Exception ex)
            {
                Logger.Error(ex, "OnDisconnectedAsync(" + this.GetInfoLog() + ")");
            }
        }

        public ConexaoRepository conexaoRepository
        {
            get {

                _conexaoRepository ??= new ConexaoRepository(ServiceProvider);

                return _conexaoRepository;
            }
        }

        /// <summary>
        /// The default throws, so every hub that relies on the base connect and disconnect hooks
        /// must override it.
        /// </summary>
        public virtual string Tipo
        {
            get
            {
                throw new NotImplementedException("A propriedade TIPO não foi implementada");
            }
        }


    }
}
