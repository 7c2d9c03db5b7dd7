/*
 * Handles checks on whether an access is still active. When a caller reports an access id that has
 * a connection registered under this hub's Tipo, the check is pushed to the group named by that
 * id; otherwise the caller is disconnected. A second method broadcasts the same check to every
 * client.
 */
using Microsoft.AspNetCore.SignalR;
using FenteDex.MQ.Api.Interfaces;

namespace FenteDex.MQ.Api.Hubs
{
    public class SegurancaHub(IServiceProvider serviceprovider) : BaseHub<ISegurancaHub>(serviceprovider)
    {
        public override string Tipo => "SEG";

        public async Task AcessoAtivo(string acessoId)
        {
            Logger.Info($"Acesso ativo informado: '{acessoId}'");
            var client = Clients.Group(acessoId);
            if (!string.IsNullOrEmpty(conexaoRepository.GetConnectionId(acessoId, Tipo)))
            {
                Logger.Info($"Verificação de acesso enviada!\nAcesso: '{acessoId}'");
                await client.VerificarAcessoAtivo(acessoId);
            }
            else
            {
                Logger.Info($"Verificação de acesso abortada!\nAcesso ('{acessoId}') não encontrado!");
                // Abort closes the connection that made this call, not any member of the group.
                Context.Abort();
            }
        }

        public async Task VerificarAcessoAtivo(string acessoId)
        {
            await Clients.All.VerificarAcessoAtivo(acessoId);
        }
    }
}
