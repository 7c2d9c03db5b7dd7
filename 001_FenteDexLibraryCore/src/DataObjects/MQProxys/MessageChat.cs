/*
 * A chat message text with its sender and receiver user ids.
 */
namespace FenteDex.Library.DataObjects.MQProxys;

public class MessageChat
{
    public string Message { get; set; }
    public string UserReceivedId { get; set; }
    public string UserSenderId { get; set; }
}
