/*
 * Declares one client call returning a bool for a company id and a numeric id.
 */
namespace FenteDex.MQ.Api.Interfaces
{
    public interface IDFeHub
    {
        Task<bool> Autorizado(string empresaid, long id);
    }
}
