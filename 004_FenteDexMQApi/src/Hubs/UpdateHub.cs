/*
 * Relays update messages: version checks go to every connection, and chunk messages go to one
 * group picked from the data's direction. When eDirection equals eUpdateInfo.Client the group is
 * data.ClientId; for any other value it is data.ServidorId. Both chunk methods choose the group
 * the same way and differ only in the client method they invoke.
 */
using Microsoft.AspNetCore.SignalR;
using FenteDex.Library.DataObjects.MQProxys;
using FenteDex.MQ.Api.Interfaces;

namespace FenteDex.MQ.Api.Hubs
{
    public class UpdateHub(IServiceProvider serviceprovider) : BaseHub<IUpdateHub>(serviceprovider)
    {
        public override string Tipo => "UPD";

        public async Task CheckVersion(UpdateData data)
        {
            await Clients.All.CheckVersion(data);
        }

        public async Task ObtemChunkClient(UpdateData data)
        {
            var groupId = data.eDirection == eUpdateInfo.Client ? data.ClientId : data.ServidorId;
            await Clients.Group(groupId).ObtemChunkClient(data);
        }
        public async Task ObtemChunkServer(UpdateData data)
        {
            var groupId = data.eDirection == eUpdateInfo.Client ? data.ClientId : data.ServidorId;
            await Clients.Group(groupId).ObtemChunkServer(data);
        }
    }
}
