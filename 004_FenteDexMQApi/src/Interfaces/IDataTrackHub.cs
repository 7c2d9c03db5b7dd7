/*
 * Declares client calls for exchanging payloads, where each call expects the invoked client to
 * return a value. Seven of the ten take a subscriber id as their first argument; StampPayload,
 * DirectPayloadReceived and SubscriberReady do not.
 */
using FenteDex.Library.DataObjects.DataTrack;

namespace FenteDex.MQ.Api.Interfaces
{
    public interface IDataTrackHub
    {
        Task<bool> StampPayload(string entidade, string id);
        Task<bool> DirectPayloadReceived(PayloadMessage data);
        Task<bool> DeleteRequested(string subscriberid, string entidade, string id);
        Task<PayloadMessage> PayloadInicialRequested(string subscriberid, int ordem);
        Task<bool> PayloadReceived(string subscriberid, PayloadMessage data);
        Task<bool> RegistraPayloadInicial(string subscriberid, string mapeamentoid, int quantidaderegistros, string status);
        Task<bool> RegistraPayloadProcessado(string subscriberid, long id);
        Task<string> RequestPDVsList(string subscriberid);
        Task<PayloadMessage> RequestPendingPayload(string subscriberid);
        Task<bool> SubscriberReady(SubscriberInfo data);
    }

}
