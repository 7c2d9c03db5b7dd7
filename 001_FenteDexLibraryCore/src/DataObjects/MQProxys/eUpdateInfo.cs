/*
 * Distinguishes server from client side, with Server as default zero.
 */
namespace FenteDex.Library.DataObjects.MQProxys
{
    public enum eUpdateInfo
    {
        Server,
        Client
    }
}
