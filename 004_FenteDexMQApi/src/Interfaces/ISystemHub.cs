using FenteDex.Library.DataObjects.MQProxys;

namespace FenteDex.MQ.Api.Interfaces;

/// <summary>
/// Interface para os serviços do sistema de auto atualização
/// </summary>
public interface ISystemHub
{
    /// <summary>
    /// HeartBeat and ProgressInfo are keyed by the activation id, while StatusEmpresa takes a whole
    /// status object.
    /// </summary>
    Task<bool> HeartBeat(string idativacao);

    Task<string> ProgressInfo(string idativacao);

    Task<bool> StatusEmpresa(EmpresaStatus status);
}
