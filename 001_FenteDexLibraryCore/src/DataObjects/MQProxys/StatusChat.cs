/*
 * The online or offline presence of one chat user, by UserId.
 */
using System.Text.Json;

namespace FenteDex.Library.DataObjects.MQProxys;

public class StatusChat
{
    
    public string UserId { get; set; }
    public bool Online { get; set; }
}
