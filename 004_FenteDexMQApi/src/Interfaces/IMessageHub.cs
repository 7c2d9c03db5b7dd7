/*
 * Declares messaging notifications sent to clients: chat messages, read and sent notices, status,
 * download links, errors and status text. All of them return a plain Task, so none expects a value
 * back.
 */
using FenteDex.Library.DataObjects.MQProxys;
using FenteDex.MQ.Api.Models;

namespace FenteDex.MQ.Api.Interfaces
{
    public interface IMessageHub
    {
        Task ReceiveMessage(MessageChat message);
        Task ReceiveNewMessages(string userId);
        Task MessageRead(string userReceivedId, string userSenderId);
        Task MessageSent(MessageChat message);
        Task OnStatus(StatusChat status);
        Task ReceiveDownloadLink(ReceiveDownloadLink download);
        Task SendError(string message);
        Task SendStatusUpdate(string message);
    }
}
