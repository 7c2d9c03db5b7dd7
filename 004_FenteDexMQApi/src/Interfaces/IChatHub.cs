/*
 * Declares chat notifications pushed to clients; every method returns a plain Task, and only new
 * messages and status changes carry a payload.
 */
using FenteDex.Library.DataObjects.MQProxys;

namespace FenteDex.MQ.Api.Interfaces
{
    public interface IChatHub
    {
        Task AtualizacaoStatusUsuario();
        Task MensagemLidaAsync();
        Task NovoAlertaAsync();
        Task NovosAlertasContadorAsync();
        Task NovaMensagemAsync(MessageChat message);
        Task NovasMensagensContadorAsync();
        Task OnStatusAsync(StatusChat status);
    }
}
