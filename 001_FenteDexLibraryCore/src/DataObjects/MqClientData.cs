/*
 * Pairs a client id with its Connectionid, both nullable.
 */
namespace FenteDex.Library.DataObjects
{
    public class MqClientData 
    {
        public string? Id { get; set; }
        public string? Connectionid { get; set; }
    }
}
