using FenteDex.Library.DataObjects.MQProxys;

namespace FenteDex.MQ.Api.Interfaces;

/// <summary>
/// Interface para a hub de atualização do módulo de cliente
/// </summary>
public interface IUpdateHub
{
    /// <summary>
    /// All three calls take one UpdateData argument and return no value, only completion.
    /// </summary>
    Task CheckVersion(UpdateData data);

    Task ObtemChunkClient(UpdateData data);

    Task ObtemChunkServer(UpdateData data);
}
