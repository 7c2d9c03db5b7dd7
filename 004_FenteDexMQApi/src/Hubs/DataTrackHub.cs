/*
 * Relays data-tracking requests between connected publishers and subscribers. Each hub method
 * finds the target's connection id in the repository by the given publisher or subscriber id and
 * this hub's Tipo. It then calls one method on that single client and returns the client's answer,
 * so the caller waits for the remote client to reply. When no connection is found, the method
 * throws InvalidDataException and the caller's invocation fails. Where the target needs to know
 * who asked, the caller's own ClientId, read from its connection request, is passed along.
 */
using Microsoft.AspNetCore.SignalR;
using NLog;
using FenteDex.Library.DataObjects.DataTrack;
using FenteDex.MQ.Api.Interfaces;
using FenteDex.MQ.Repository;

namespace FenteDex.MQ.Api.Hubs
{
    public class DataTrackHub : BaseHub<IDataTrackHub>
    {
        public DataTrackHub(IServiceProvider serviceprovider) : base(serviceprovider)
        { 
        }

        /// <summary>
        /// This is the key under which connections of this hub are stored and looked up in the
        /// repository.
        /// </summary>
        public override string Tipo
        {
            get
            {
                return "DTK";
            }
        }

        /// <summary>
        /// Sends a subscriber a stamp request for one record of an entity; the subscriber id is
        /// used only for routing and is not forwarded.
        /// </summary>
        public async Task<bool> StampPayload(string subscriberid, string entidade, string id)
        {
            Logger.Info($"Solicitação de carimbo de registro recebida!" +
                $"\nSubscriber: {subscriberid}" +
                $"\nEntidade: {entidade}" +
                $"\nId: {id}");

            string connectionId = conexaoRepository.GetConnectionId(subscriberid, this.Tipo);

            if(!string.IsNullOrEmpty(connectionId))
            {
                return await Clients.Client(connectionId).StampPayload(entidade, id);
            }
            else
            {
                throw new InvalidDataException($"Assinante não encontrado! (Id:{subscriberid})");
            }
         }

        /// <summary>
        /// Delivers data from a subscriber to a publisher. The payload is forwarded unchanged
        /// without the sender's id; only the log records this.ClientId as the sender.
        /// </summary>
        public async Task<bool> DirectSendPayload(string publisherid, PayloadMessage data)
        {
            Logger.Info($"Carga 'direta' enviada por:" +
                $"\nAssinante: {this.ClientId} para Publicador: {publisherid}");

            string connectionId = conexaoRepository.GetConnectionId(publisherid, this.Tipo);

            if (!string.IsNullOrEmpty(connectionId))
            {
                return await Clients.Client(connectionId).DirectPayloadReceived(data);
            }
            else
            {
                throw new InvalidDataException($"Publicador não encontrado! (Id:{publisherid})");
            }
        }

        /// <summary>
        /// Tells the publisher how many records an initial load for a mapping holds. The publisher
        /// receives the caller's ClientId instead of publisherid: for example, subscriber ABC
        /// calling with publisherid P1 reaches P1 as (ABC, mapeamentoid, quantidaderegistros,
        /// status).
        /// </summary>
        public async Task<bool> RegistraPayloadInicial(string publisherid, string mapeamentoid, int quantidaderegistros, string status)
        {
            Logger.Info($"Registro de carga inicial recebida!" +
                $"\nPublisherId: {publisherid}" +
                $"\nMapeamentoId: {mapeamentoid}" +
                $"\nQtd. Registros: {quantidaderegistros}");

            string connectionId = conexaoRepository.GetConnectionId(publisherid, this.Tipo);

            if (!string.IsNullOrEmpty(connectionId))
            {
                return await Clients.Client(connectionId).RegistraPayloadInicial(this.ClientId, mapeamentoid, quantidaderegistros, status);
            }
            else
            {
                throw new InvalidDataException($"Publicador não encontrado! (Id:{publisherid})");
            }
        }

        /// <summary>
        /// Confirms one processed payload id to the publisher, tagged with the caller's ClientId.
        /// </summary>
        public async Task<bool> RegistraPayloadProcessado(string publisherid, long id)
        {
            Logger.Info($"Registro de carga inicial recebida!" +
                $"\nPublisherId: {publisherid}" +
                $"\nPayloadId: {id}");

            string connectionId = conexaoRepository.GetConnectionId(publisherid, this.Tipo);

            if (!string.IsNullOrEmpty(connectionId))
            {
                return await Clients.Client(connectionId).RegistraPayloadProcessado(this.ClientId, id);
            }
            else
            {
                throw new InvalidDataException($"Publicador não encontrado! (Id:{publisherid})");
            }
        }

        /// <summary>
        /// Asks the publisher to delete one record of an entity; the publisher receives the id of
        /// the caller who requested it.
        /// </summary>
        public async Task<bool> RequestDelete(string publisherid, string entidade, string id)
        {
            Logger.Info($"Solicitação de exclusão de registro recebida!" +
                $"\nPublisherId: {publisherid}" +
                $"\nEntidade: {entidade}" +
                $"\nId: {id}");
            
            string connectionId = conexaoRepository.GetConnectionId(publisherid, this.Tipo);

            if (!string.IsNullOrEmpty(connectionId))
            
            {
                return await Clients.Client(connectionId).DeleteRequested(this.ClientId, entidade, id);
            }
            else
            {
                throw new InvalidDataException($"Publicador não encontrado! (Id:{publisherid})");
            }
        }

        /// <summary>
        /// Unlike the bool relays, this returns the publisher's PayloadMessage for the requested
        /// order position directly to the caller.
        /// </summary>
        public async Task<PayloadMessage> RequestPayloadInicial(string publisherid, int ordem)
        {
            string connectionId = conexaoRepository.GetConnectionId(publisherid, this.Tipo);

            // The target is checked before the caller, so a missing publisher is reported even
            // when the caller's id is also empty.
            if (string.IsNullOrEmpty(connectionId))
            {
                throw new InvalidDataException($"Publicador não encontrado! (Id:{publisherid})");
            }

            if (string.IsNullOrEmpty(this.ClientId))
            {
                throw new InvalidDataException($"Assinante não encontrado pelo id da conexão! (Id:{this.ClientId})");
            }

            Logger.Info($"Solicitação de carga inicial recebida!" +
                $"\nPublisherId: {publisherid}" +
                $"\nSubscriberId: {this.ClientId}" +
                $"\nOrdem: {ordem}"
                );

            return await Clients.Client(connectionId).PayloadInicialRequested(this.ClientId, ordem);
        }

        /// <summary>
        /// Returns the publisher's string answer to the caller unchanged.
        /// </summary>
        public async Task<string> RequestPDVsList(string publisherid)
        {
            string connectionId = conexaoRepository.GetConnectionId(publisherid, this.Tipo);

            if (string.IsNullOrEmpty(connectionId))
            {
                throw new InvalidDataException($"Publicador não encontrado! (Id:{publisherid})");
            }

            if (string.IsNullOrEmpty(this.ClientId))
            {
                throw new InvalidDataException($"Assinante não encontrado pelo id da conexão! (Id:{this.ClientId})");
            }

            Logger.Info($"Solicitação de lista de PDV's!" +
                $"\nPublisherId: {publisherid}" +
                $"\nSubscriberId: {this.ClientId}"
                );

            return await Clients.Client(connectionId).RequestPDVsList(this.ClientId);
        }



        /// <summary>
        /// Delivers data from a publisher to a subscriber; the subscriber receives its own id
        /// together with the data, not the publisher's id.
        /// </summary>
        public async Task<bool> SendPayLoad(string subscriberid, PayloadMessage data)
        {
            Logger.Info($"Carga enviada por:!" +
                $"\nPublicador: {subscriberid} para Assinante: {this.ClientId}");

            string connectionId = conexaoRepository.GetConnectionId(subscriberid, this.Tipo);

            if (!string.IsNullOrEmpty(connectionId))
            {
                return await Clients.Client(connectionId).PayloadReceived(subscriberid, data);
            }
            else
            {
                throw new InvalidDataException($"Assinante não encontrado! (Id:{subscriberid})");
            }
        }

        public async Task<bool> SubscriberReady(SubscriberInfo queryparams)
        {
            Logger.Info($"Aviso de assinante pronto recebida!" +
                $"\nClienteId: {queryparams.Id}");

            // Routes by the PublisherId inside the message and forwards the whole SubscriberInfo,
            // so the publisher learns the subscriber's Id from it.
            string connectionId = conexaoRepository.GetConnectionId(queryparams.PublisherId, this.Tipo);

            if (!string.IsNullOrEmpty(connectionId))
            {
                return await Clients.Client(connectionId).SubscriberReady(queryparams);
            }
            else
            {
                throw new InvalidDataException($"Publicador não encontrado! (Id:{queryparams.PublisherId})");
            }
        }


    }
}
