/*
 * A DTK-type hub that lets a caller tell the connection registered for a company id that a DF-e
 * with a given id was authorised, then returns the bool that the target client answers.
 */
using Microsoft.AspNetCore.SignalR;
using NLog;
using FenteDex.MQ.Api.Interfaces;
using FenteDex.MQ.Repository;

namespace FenteDex.MQ.Api.Hubs
{
    public class DFeHub : BaseHub<IDFeHub>
    {
        public DFeHub(IServiceProvider serviceprovider) : base(serviceprovider)
        {
        }

        public override string Tipo
        {
            get
            {
                return "DTK";
            }
        }

        public async Task<bool> Autorizado(string empresaid, long id)
        {
            Logger.Info($"Notificação de autorização de DF-e recebida!" +
                $"\nId: {id}");

            // When no connection is registered for this company under Tipo, the call throws and
            // the caller's invocation fails.
            string connectionId = conexaoRepository.GetConnectionId(empresaid, this.Tipo);

            if (!string.IsNullOrEmpty(connectionId))
            {
                return await Clients.Client(connectionId).Autorizado(empresaid, id);
            }
            else
            {
                throw new InvalidDataException($"Empresa não encontrada! (Id:{empresaid})");
            }
        }
    }
}
