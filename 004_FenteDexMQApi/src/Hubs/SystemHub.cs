/*
 * Forwards session heartbeats and company status updates to the single connection registered for a
 * session or company id under this hub's Tipo. Neither method throws to its caller; errors are
 * logged and swallowed. HeartBeat returns the client's own answer, or false when no connection is
 * found or the call fails. StatusEmpresa sends and logs nothing when the id has no connection.
 */
using Microsoft.AspNetCore.SignalR;
using FenteDex.Library.DataObjects.MQProxys;
using FenteDex.MQ.Api.Interfaces;

namespace FenteDex.MQ.Api.Hubs
{
    public class SystemHub(IServiceProvider serviceprovider) : BaseHub<ISystemHub>(serviceprovider)
    {
        public override string Tipo => "SYS";
        public async Task<bool> HeartBeat(string idsessao)
        {
            try
            {
                var conId = conexaoRepository.GetConnectionId(idsessao, Tipo);
                if (!string.IsNullOrEmpty(conId))
                {
                    return await Clients.Client(conId).HeartBeat(idsessao);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, $"Sessão não encontrada! ({idsessao})");
            }
            return false;
        }
        public async Task StatusEmpresa(EmpresaStatus status)
        {
            try
            {
                var conId = conexaoRepository.GetConnectionId(status.Id, Tipo);
                if (!string.IsNullOrEmpty(conId))
                {
                    await Clients.Client(conId).StatusEmpresa(status);
                    // Logged only after the send completes without an exception.
                    Logger.Info($"Status da empresa atualizado!\nEmpresa: {status.Id}, Status: {status}");
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, $"Erro ao atualizar status da empresa: ({status.Id})");
            }
        }


    }
}
