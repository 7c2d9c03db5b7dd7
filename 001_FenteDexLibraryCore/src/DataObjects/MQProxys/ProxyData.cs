/*
 * A proxy Uri with user name and password, all plain strings.
 */
namespace FenteDex.Library.DataObjects.MQProxys;

public class ProxyData
{

    public string Uri { get; set; }
    public string UserName { get; set; }
    public string UserPwd { get; set; }
}
