/*
 * Runs a chat in which every connection joins one shared group. Each hub method rebroadcasts its
 * arguments to all other members of that group, never back to the caller. Both connection hooks
 * are overridden without calling the base versions, so chat connections are not checked for a
 * client id or recorded in the connection repository, and ClientId appears only in log text. Every
 * method catches and logs its own exceptions, so the caller's invocation completes even when
 * delivery fails.
 */
using Microsoft.AspNetCore.SignalR;
using NLog;
using FenteDex.Library.DataObjects.MQProxys;
using FenteDex.MQ.Api.Interfaces;
using FenteDex.MQ.Repository;
using FenteDex.MQ.Api.Models;

namespace FenteDex.MQ.Api.Hubs
{
    public class MessageHub : BaseHub<IMessageHub>
    {
        /// <summary>
        /// One group name is shared by all chat connections, so broadcasts are not split by client
        /// or user.
        /// </summary>
        private const string CHAT_GROUP = "TPPChatGroup";
        private const string USER_SYSTEM_ID = "093c78a1-8a21-4767-987d-f749df9c2483";

        public MessageHub(IServiceProvider serviceprovider) : base(serviceprovider)
        {
        }

        public override string Tipo
        {
            get
            {
                return "MSG";
            }
        }

        /// <summary>
        /// Any connection is accepted, including one without a client id. If joining the group
        /// fails, the error is only logged and the connection stays open outside the group, where
        /// it receives no broadcasts.
        /// </summary>
        public override async Task OnConnectedAsync()
        {
            var messageLog = "ClienteId:" + ClientId + ", Connection: " + Context.ConnectionId;

            try
            {
                Logger.Info("OnConnectedAsync!\n" + messageLog);

                await Groups.AddToGroupAsync(Context.ConnectionId, CHAT_GROUP);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "OnConnectedAsync! " + messageLog + " [Exception]");
            }
        }

        /// <summary>
        /// Leaving the group is the only cleanup, since connect stored nothing in the repository.
        /// </summary>
        public override async Task OnDisconnectedAsync(Exception exception)
        {
            var messageLog = "ClienteId:" + ClientId + ", Connection: " + Context.ConnectionId;

            try
            {
                Logger.Info("OnDisconnectedAsync!\n" + messageLog);

                await Groups.RemoveFromGroupAsync(Context.ConnectionId, CHAT_GROUP);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "OnDisconnectedAsync! " + messageLog + " [Exception]");
            }
        }

        /// <summary>
        /// Relays a read receipt for the sender and receiver pair to every other group member; the
        /// hub does no routing by user id.
        /// </summary>
        public async Task MessageRead(string userReceivedId, string userSenderId)
        {
            string messageLog = $"ClienteId:{ClientId}, UserReceiveId: {userReceivedId}, UserSenderId: {userSenderId} - Connection: {Context.ConnectionId}";

            try
            {
                Logger.Info("Leitura de mensagem confirmada!\n" + messageLog);

                await Clients.OthersInGroup(CHAT_GROUP).MessageRead(userReceivedId, userSenderId);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Leitura de mensagem confirmada! " + messageLog + " [Exception]");
            }
        }

        /// <summary>
        /// Broadcasts only a user id, signalling that new messages exist for that user.
        /// </summary>
        public async Task NewMessages(string userId)
        {
            string messageLog = $"ClienteId:{ClientId}, UserId: {userId} - Connection: {Context.ConnectionId}";

            try
            {
                Logger.Info("Nova mensagem!\n" + messageLog);

                await Clients.OthersInGroup(CHAT_GROUP).ReceiveNewMessages(userId);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Nova mensagem! " + messageLog + " [Exception]");
            }
        }

        /// <summary>
        /// The full message text is written to the log. One message raises three client events in
        /// order: MessageSent, ReceiveMessage, then ReceiveNewMessages with the receiver's id. If
        /// an earlier send throws, the later ones are skipped.
        /// </summary>
        public async Task SendMessage(MessageChat message)
        {
            string messageLog = $"ClienteId:{ClientId}, UserReceiveId: {message.UserReceivedId}, UserSenderId: {message.UserSenderId}, Message: {message.Message} - Connection: {Context.ConnectionId}";
            
            try
            {
                Logger.Info("Envio de mensagem!\n" + messageLog);

                //Enviando para todos exceto quem enviou
                await Clients.OthersInGroup(CHAT_GROUP).MessageSent(message);
                //Enviando para todos exceto quem enviou
                await Clients.OthersInGroup(CHAT_GROUP).ReceiveMessage(message);
                //Enviando para todos exceto quem enviou
                await Clients.OthersInGroup(CHAT_GROUP).ReceiveNewMessages(message.UserReceivedId);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Envio de mensagem! " + messageLog + " [Exception]");
            }
        }

        /// <summary>
        /// Passes the text unchanged to the other group members under the same client method name.
        /// </summary>
        public async Task SendError(string message)
        {
            try
            {
                Logger.Info("SendError!\n" + message);

                await Clients.OthersInGroup(CHAT_GROUP).SendError(message);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "SendError! " + message + " [Exception]");
            }
        }

        /// <summary>
        /// Forwards the whole download object; only its Data and FileId appear in the log.
        /// </summary>
        public async Task ReceiveDownloadLink(ReceiveDownloadLink download)
        {
            try
            {
                Logger.Info("ReceiveDownloadLink!\n" + download.Data + " - " + download.FileId);

                await Clients.OthersInGroup(CHAT_GROUP).ReceiveDownloadLink(download);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, $"ReceiveDownloadLink! {download.Data} - {download.FileId} [Exception]");
            }
        }

        /// <summary>
        /// Passes the status text unchanged to the other group members.
        /// </summary>
        public async Task SendStatusUpdate(string message)
        {
            try
            {
                Logger.Info("SendStatusUpdate!\n" + message);

                await Clients.OthersInGroup(CHAT_GROUP).SendStatusUpdate(message);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "SendStatusUpdate! " + message + " [Exception]");
            }
        }
    }
}
