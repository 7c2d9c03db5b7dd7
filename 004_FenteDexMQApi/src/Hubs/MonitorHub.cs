/*
 * Relays requests from hub callers to one connected monitor-side client and hands that client's
 * answer back to the caller. Each hub method logs the request, then resolves a connection id
 * through conexaoRepository using a routing key plus this hub's Tipo. It then awaits the method of
 * the same name on the IMonitorHub proxy for that single connection, so the caller's invocation
 * completes only when that client replies. The routing key is the first array element's ClienteId
 * for most methods, idativacao for SetSyncDescargas and SetSyncMedicoes, and idmonitor or
 * clienteid in the POSCARD region. A missing connection id raises InvalidDataException; every
 * method logs failures, and all but SetSyncDescargas and SetSyncMedicoes rethrow them, while those
 * two return false.
 */
using System.Collections.Generic;

using Microsoft.AspNetCore.SignalR;

using FenteDex.Library.BaseObjects;
using FenteDex.Library.DataObjects.MQProxys.Monitor;
using FenteDex.Library.DataObjects.MQProxys.poscard;
using FenteDex.Library.DataObjects.MQProxys.poscard.Proxy;
using FenteDex.MQ.Api.Interfaces;

namespace FenteDex.MQ.Api.Hubs;

/// <summary>
/// The generic argument IMonitorHub types Clients, so each Clients.Client(...) call below is a
/// compile-checked invocation whose awaited Task result is the value the chosen client sends back.
/// </summary>
public class MonitorHub : BaseHub<IMonitorHub>
{
    /// <summary>
    /// The service provider is handed to BaseHub unchanged; Logger and conexaoRepository, used by
    /// every method here, are not declared in this class and are reached through the base.
    /// </summary>
    public MonitorHub(IServiceProvider serviceprovider) : base(serviceprovider) { }

    /// <summary>
    /// Tipo is the second argument of every GetConnectionId call in this hub, so each lookup is
    /// keyed by "MNR" together with the id; changing it retargets every method at once.
    /// </summary>
    public override string Tipo => "MNR";

    /// <summary>
    /// Routes by queryparams[0].ClienteId and forwards the whole array, so every element goes to
    /// the one connection chosen by the first; elements carrying another ClienteId are not routed
    /// separately. An empty array makes queryparams[0] throw IndexOutOfRangeException in the log
    /// line, which the catch logs and rethrows like any other failure.
    /// </summary>
    public async Task<bool> CriaAgendamentoAbs(params AgendamentoData[] queryparams)
    {
        try
        {
            Logger.Info($"Solicitação de agendamento recebida!" +
                                    $"\nMonitor: {queryparams[0].MonitorId}, ClienteId:{queryparams[0].ClienteId}");

            // A null or empty id counts as "no monitor connected" and leads to the throw below
            // instead of a call on a blank connection.
            var connectionId = conexaoRepository.GetConnectionId(queryparams[0].ClienteId, Tipo);
            if (!string.IsNullOrEmpty(connectionId))
            {
                // The await waits for the client's own bool; an exception on the client or a
                // dropped connection surfaces here as an exception and goes through the catch.
                return await Clients.Client(connectionId).CriaAgendamentoAbs(queryparams);
            }
            else
            {
                // Because this throw sits inside the try, the catch logs it with Logger.Error
                // before it reaches the hub caller.
                throw new InvalidDataException($"Monitor não encontrado! (Id:{queryparams[0].MonitorId}, ClienteId:{queryparams[0].ClienteId})");

            }
        }
        catch (Exception ex)
        {
            // Interpolating the array writes its type name, such as AgendamentoData[], not the
            // element values; the Info log above is where the ids are recorded.
            Logger.Error(ex, $"CriaAgendamentoAbs({queryparams})");
            // A bare throw keeps the original exception and stack trace, so the hub caller gets
            // the same failure that was logged.
            throw;
        }
    }
    /// <summary>
    /// Same routing as CriaAgendamentoAbs, keyed by data[0].ClienteId; the two differ only in which
    /// client method receives the array.
    /// </summary>
    public async Task<bool> CriaAgendamentoTnq(params AgendamentoData[] data)
    {
        try
        {
            Logger.Info($"Solicitação de agendamento recebida!" +
                                    $"\nClienteId: {data[0].ClienteId}" +
                                    $"\nMonitor: {data[0].MonitorId}");

            var connectionId = conexaoRepository.GetConnectionId(data[0].ClienteId, Tipo);
            if (!string.IsNullOrEmpty(connectionId))
            {
                return await Clients.Client(connectionId).CriaAgendamentoTnq(data);
            }
            else
            {
                throw new InvalidDataException($"Monitor não encontrado! (Id:{data[0].MonitorId}, ClienteId:{data[0].ClienteId})");

            }
        }
        catch (Exception ex)
        {
            Logger.Error(ex, $"CriaAgendamentoTnq({data})");
            throw;
        }
    }

    /// <summary>
    /// DataInicial and DataFinal are only formatted as dd/MM/yyyy for the log; the QueryParams
    /// array itself is forwarded untouched.
    /// </summary>
    public async Task<AbastecimentoList[]> GetAbastecimentosPorPeriodo(params QueryParams[] queryparams)
    {
        try
        {
            Logger.Info($"Solicitando lista de abastecimentos!" +
                        $"\nData Inicial:{queryparams[0].DataInicial:dd/MM/yyyy}" +
                        $"\nData Final: {queryparams[0].DataFinal:dd/MM/yyyy}" +
                        $"\nClienteId: {queryparams[0].ClienteId}" +
                        $"\nMonitorId: {queryparams[0].MonitorId}" +
                        $"\nOperadorId:  {queryparams[0].OperadorId}");


            // The connection is chosen by ClienteId alone; MonitorId only appears in the log and
            // exception text and otherwise travels to the client inside the array.
            var connectionId = conexaoRepository.GetConnectionId(queryparams[0].ClienteId, Tipo);
            if (!string.IsNullOrEmpty(connectionId))
            {
                return await Clients.Client(connectionId).GetAbastecimentosPorPeriodo(queryparams);
            }
            else
            {
                throw new InvalidDataException($"Monitor não encontrado! (Id:{queryparams[0].MonitorId}, ClienteId:{queryparams[0].ClienteId})");

            }
        }
        catch (Exception ex)
        {
            Logger.Error(ex, $"GetAbastecimentosPorPeriodo({queryparams})");
            throw;
        }
    }

    /// <summary>
    /// Returns the decimal the client computes; a missing connection never yields zero, it always
    /// ends in the rethrown InvalidDataException.
    /// </summary>
    public async Task<decimal> GetEncerranteFinalBico(params QueryParams[] queryparams)
    {
        try
        {
            Logger.Info($"Solicitando o encerrante final do BICO!" +
                        $"\nData Inicial:{queryparams[0].DataInicial:dd/MM/yyyy}" +
                        $"\nData Final: {queryparams[0].DataFinal:dd/MM/yyyy}" +
                        $"\nClienteId: {queryparams[0].ClienteId}" +
                        $"\nMonitorId: {queryparams[0].MonitorId}" +
                        $"\nBico: {queryparams[0].BicoId}");

            // BicoId does not take part in choosing the connection; it reaches the client only
            // inside the forwarded array.
            var connectionId = conexaoRepository.GetConnectionId(queryparams[0].ClienteId, Tipo);
            if (!string.IsNullOrEmpty(connectionId))
            {
                return await Clients.Client(connectionId).GetEncerranteFinalBico(queryparams);
            }
            else
            {
                throw new InvalidDataException($"Monitor não encontrado! (Id:{queryparams[0].MonitorId}, ClienteId:{queryparams[0].ClienteId})");

            }
        }
        catch (Exception ex)
        {
            Logger.Error(ex, $"GetEncerranteFinalBico({queryparams})");
            throw;
        }
    }
    /// <summary>
    /// Returns a single EncerranteInfo from the client rather than an array, with the same routing
    /// and logging as GetEncerranteFinalBico.
    /// </summary>
    public async Task<EncerranteInfo> GetEncerrantesPorPeriodo(params QueryParams[] queryparams)
    {
        try
        {
            Logger.Info($"Solicitando lista de encerrantes por período!" +
                                            $"\nData Inicial:{queryparams[0].DataInicial:dd/MM/yyyy}" +
                                            $"\nData Final: {queryparams[0].DataFinal:dd/MM/yyyy}" +
                                            $"\nClienteId: {queryparams[0].ClienteId}" +
                                            $"\nMonitorId: {queryparams[0].MonitorId}" +
                                            $"\nBico: {queryparams[0].BicoId}");

            var connectionId = conexaoRepository.GetConnectionId(queryparams[0].ClienteId, Tipo);
            if (!string.IsNullOrEmpty(connectionId))
            {
                return await Clients.Client(connectionId).GetEncerrantesPorPeriodo(queryparams);
            }
            else
            {
                throw new InvalidDataException($"Monitor não encontrado! (Id:{queryparams[0].MonitorId}, ClienteId:{queryparams[0].ClienteId})");

            }
        }
        catch (Exception ex)
        {
            Logger.Error(ex, $"GetEncerrantesPorPeriodo({queryparams})");
            throw;
        }
    }
    /// <summary>
    /// Only MonitorId and ClienteId are logged here; the other QueryParams fields still reach the
    /// client through the forwarded array.
    /// </summary>
    public async Task<MedicaoProxy[]> GetInventarioAtual(params QueryParams[] queryparams)
    {
        try
        {
            Logger.Info($"Solicitando lista medições atual!" +
                                    $"\nMonitorId: {queryparams[0].MonitorId}, ClienteId:{queryparams[0].ClienteId} ");

            var connectionId = conexaoRepository.GetConnectionId(queryparams[0].ClienteId, Tipo);
            if (!string.IsNullOrEmpty(connectionId))
            {
                return await Clients.Client(connectionId).GetInventarioAtual(queryparams);
            }
            else
            {
                throw new InvalidDataException($"Monitor não encontrado! (Id:{queryparams[0].MonitorId}, ClienteId:{queryparams[0].ClienteId})");

            }
        }
        catch (Exception ex)
        {
            Logger.Error(ex, $"GetInventarioAtual({queryparams})");
            throw;
        }
    }

    /// <summary>
    /// Routes by clienteparams[0].ClienteId; IdSearch is only logged and reaches the client inside
    /// the array. The object return type passes back whatever the client sends, with no typed
    /// contract checked here.
    /// </summary>
    public async Task<object> GetMonitorById(params ClienteParams[] clienteparams)
    {
        try
        {
            Logger.Info($"Obtem monitor pela Id ({clienteparams[0].IdSearch})!" +
                        $"\nMonitor: {clienteparams[0].ClienteId}");

            var connectionId = conexaoRepository.GetConnectionId(clienteparams[0].ClienteId, Tipo);
            if (!string.IsNullOrEmpty(connectionId))
            {
                return await Clients.Client(connectionId).GetMonitorById(clienteparams);
            }
            else
            {
                throw new InvalidDataException($"Monitor não encontrado! (ClienteId:{clienteparams[0].ClienteId})");
            }
        }
        catch (Exception ex)
        {
            Logger.Error(ex, $"GetMonitorById({clienteparams})");
            throw;
        }
    }
    /// <summary>
    /// clienteparams serves only to find the connection; the client method is invoked with no
    /// arguments, so no ClienteParams field reaches it.
    /// </summary>
    public async Task<IEnumerable<SimpleCombo<Guid>>> GetMonitores(params ClienteParams[] clienteparams)
    {
        try
        {
            Logger.Info($"Obtem monitores configurados!\nMonitor Global: " + clienteparams[0].ClienteId);

            var connectionId = conexaoRepository.GetConnectionId(clienteparams[0].ClienteId, Tipo);
            if (!string.IsNullOrEmpty(connectionId))
            {
                // Since nothing is forwarded, the returned list depends only on which connection
                // the lookup picked.
                return await Clients.Client(connectionId).GetMonitores();
            }
            else
            {
                throw new InvalidDataException($"Monitor não encontrado! (ClienteId:{clienteparams[0].ClienteId})");
            }
        }
        catch (Exception ex)
        {
            Logger.Error(ex, $"GetMonitores({clienteparams})");
            throw;
        }
    }

    /// <summary>
    /// Same shape as GetMonitores: the array selects the connection and is then dropped, and the
    /// returned string comes wholly from the client.
    /// </summary>
    public async Task<string> GetNextCode(params ClienteParams[] clienteparams)
    {
        try
        {
            Logger.Info($"Obtem proximo codigo do monitor!\nMonitor Global: " + clienteparams[0].ClienteId);

            var connectionId = conexaoRepository.GetConnectionId(clienteparams[0].ClienteId, Tipo);
            if (!string.IsNullOrEmpty(connectionId))
            {
                return await Clients.Client(connectionId).GetNextCode();
            }
            else
            {
                throw new InvalidDataException($"Monitor não encontrado! (ClienteId:{clienteparams[0].ClienteId})");
            }
        }
        catch (Exception ex)
        {
            Logger.Error(ex, $"GetNextCode({clienteparams})");
            throw;
        }
    }
    /// <summary>
    /// Also called on the client without arguments; the items come back as SimpleCombo&lt;int&gt;,
    /// where GetMonitores yields SimpleCombo&lt;Guid&gt;.
    /// </summary>
    public async Task<IEnumerable<SimpleCombo<int>>> GetProtocolos(params ClienteParams[] clienteparams)
    {
        try
        {
            Logger.Info($"Obtem protocolos existentes!\nMonitor Global: " + clienteparams[0].ClienteId);

            var connectionId = conexaoRepository.GetConnectionId(clienteparams[0].ClienteId, Tipo);
            if (!string.IsNullOrEmpty(connectionId))
            {
                return await Clients.Client(connectionId).GetProtocolos();
            }
            else
            {
                throw new InvalidDataException($"Monitor não encontrado! (ClienteId:{clienteparams[0].ClienteId})");
            }
        }
        catch (Exception ex)
        {
            Logger.Error(ex, $"GetProtocolos({clienteparams})");
            throw;
        }
    }

    /// <summary>
    /// Logs the same date and BicoId fields as GetEncerranteFinalBico and likewise returns the
    /// client's decimal unchanged.
    /// </summary>
    public async Task<decimal> GetTotalVendaBico(params QueryParams[] queryparams)
    {
        try
        {
            Logger.Info($"Solicitando o total de vendas por BICO!" +
                        $"\nData Inicial:{queryparams[0].DataInicial:dd/MM/yyyy}" +
                        $"\nData Final: {queryparams[0].DataFinal:dd/MM/yyyy}" +
                        $"\nClienteId: {queryparams[0].ClienteId}" +
                        $"\nMonitorId: {queryparams[0].MonitorId}" +
                        $"\nBico: {queryparams[0].BicoId}");

            var connectionId = conexaoRepository.GetConnectionId(queryparams[0].ClienteId, Tipo);
            if (!string.IsNullOrEmpty(connectionId))
            {
                return await Clients.Client(connectionId).GetTotalVendaBico(queryparams);
            }
            else
            {
                throw new InvalidDataException($"Monitor não encontrado! (Id:{queryparams[0].MonitorId}, ClienteId: {queryparams[0].ClienteId})");

            }
        }
        catch (Exception ex)
        {
            Logger.Error(ex, $"GetTotalVendaBico({queryparams})");
            throw;
        }
    }

    /// <summary>
    /// The log reads HorarioInicial, HorarioFinal, Pendentes and Tipo from the first element;
    /// queryparams[0].Tipo is a QueryParams field and has nothing to do with the hub's Tipo used in
    /// the lookup.
    /// </summary>
    public async Task<AbastecimentoList[]> GetGestaoAbastecimentosList(params QueryParams[] queryparams)
    {
        try
        {
            Logger.Info($"Solicitando lista de abastecimentos para o módulo de gestão de abastecimentos!" +
                        $"\nData Inicial:{queryparams[0].DataInicial:dd/MM/yyyy}" +
                        $"\nData Final: {queryparams[0].DataFinal:dd/MM/yyyy}" +
                        $"\nHora Inicial:{queryparams[0].HorarioInicial}" +
                        $"\nHora Final: {queryparams[0].HorarioFinal}" +
                        $"\nClienteId: {queryparams[0].ClienteId}" +
                        $"\nMonitor: {queryparams[0].MonitorId}" +
                        $"\nPendentes: {queryparams[0].Pendentes}" +
                        $"\nTipo: {queryparams[0].Tipo}");

            // Unqualified Tipo here is the hub's "MNR" value, not queryparams[0].Tipo.
            var connectionId = conexaoRepository.GetConnectionId(queryparams[0].ClienteId, Tipo);
            if (!string.IsNullOrEmpty(connectionId))
            {
                return await Clients.Client(connectionId).GetGestaoAbastecimentosList(queryparams);
            }
            else
            {
                throw new InvalidDataException($"Monitor não encontrado! (Id:{queryparams[0].MonitorId}, ClienteId: {queryparams[0].ClienteId})");

            }
        }
        catch (Exception ex)
        {
            Logger.Error(ex, $"GetGestaoAbastecimentosList({queryparams})");
            throw;
        }
    }
    /// <summary>
    /// Takes the same QueryParams fields as GetGestaoAbastecimentosList and differs only in the
    /// client method invoked.
    /// </summary>
    public async Task<AbastecimentoList[]> GetGestaoAbastecimentosDetalhesList(params QueryParams[] queryparams)
    {
        try
        {
            Logger.Info($"Solicitando lista de abastecimentos (detalhes) para o módulo de gestão de abastecimentos!" +
                        $"\nClienteId: {queryparams[0].ClienteId}" +
                        $"\nData Inicial:{queryparams[0].DataInicial:dd/MM/yyyy}" +
                        $"\nDataFinal: {queryparams[0].DataFinal:dd/MM/yyyy}" +
                        $"\nHora Inicial:{queryparams[0].HorarioInicial}" +
                        $"\nHora Final: {queryparams[0].HorarioFinal}" +
                        $"\nMonitor: {queryparams[0].MonitorId}" +
                        $"\nPendentes: {queryparams[0].Pendentes}" +
                        $"\nTipo: {queryparams[0].Tipo}");


            var connectionId = conexaoRepository.GetConnectionId(queryparams[0].ClienteId, Tipo);
            if (!string.IsNullOrEmpty(connectionId))
            {
                return await Clients.Client(connectionId).GetGestaoAbastecimentosDetalhesList(queryparams);
            }
            else
            {
                throw new InvalidDataException($"Monitor não encontrado! (Id:{queryparams[0].MonitorId}, ClienteId: {queryparams[0].ClienteId})");

            }
        }
        catch (Exception ex)
        {
            Logger.Error(ex, $"GetGestaoAbastecimentosDetalhesList({queryparams})");
            throw;
        }
    }

    /// <summary>
    /// Logs the same text as PostMonitor but invokes HandleMonitorStatus on the client; the
    /// MonitorSync array is routed by data[0].ClienteId and forwarded whole.
    /// </summary>
    public async Task<object> HandleMonitorStatus(params MonitorSync[] data)
    {
        try
        {
            Logger.Info($"Salvando ou Editando monitor configurado!\nMonitor Global: " + data[0].ClienteId);

            // HandleMonitorStatus and PostMonitor use this same lookup, so for a given ClienteId
            // both reach the same connection.
            var connectionId = conexaoRepository.GetConnectionId(data[0].ClienteId, Tipo);
            if (!string.IsNullOrEmpty(connectionId))
            {
                return await Clients.Client(connectionId).HandleMonitorStatus(data);
            }
            else
            {
                throw new InvalidDataException($"Monitor não encontrado! (ClienteId:{data[0].ClienteId})");
            }
        }
        catch (Exception ex)
        {
            Logger.Error(ex, $"HandleMonitorStatus({data})");
            throw;
        }
    }

    /// <summary>
    /// A false result can only come from the client; a missing connection or a client failure
    /// raises an exception instead of returning false.
    /// </summary>
    public async Task<bool> IdentificadorClear(params QueryParams[] queryparams)
    {
        try
        {
            Logger.Info($"Solicitação de limpeza de cartão de identificação recebida" +
                        $"\nMonitorId: {queryparams[0].MonitorId}, ClienteId: {queryparams[0].ClienteId}");

            var connectionId = conexaoRepository.GetConnectionId(queryparams[0].ClienteId, Tipo);
            if (!string.IsNullOrEmpty(connectionId))
            {
                return await Clients.Client(connectionId).IdentificadorClear(queryparams);
            }
            else
            {
                throw new InvalidDataException($"Monitor não encontrado! (Id:{queryparams[0].MonitorId}, ClienteId: {queryparams[0].ClienteId})");
            }
        }
        catch (Exception ex)
        {
            Logger.Error(ex, $"IdentificadorClear({queryparams})");
            throw;
        }
    }

    /// <summary>
    /// Returns the IdentficadorSyncData array the client sends back, which need not match the array
    /// sent; the hub neither compares nor merges them.
    /// </summary>
    public async Task<IdentficadorSyncData[]> IdentificadorAdd(params IdentficadorSyncData[] data)
    {
        try
        {
            // data[0] is first read by this log line, so an empty array throws here, before the
            // lookup, and lands in the catch.
            Logger.Info($"Solicitação de adição de cartão(ões) de identificação recebida!" +
                        $"\nMonitorId: {data[0].MonitorId}, ClienteId: {data[0].ClienteId}");


            var connectionId = conexaoRepository.GetConnectionId(data[0].ClienteId, Tipo);
            if (!string.IsNullOrEmpty(connectionId))
            {
                return await Clients.Client(connectionId).IdentificadorAdd(data);
            }
            else
            {
                throw new InvalidDataException($"Monitor não encontrado! (Id:{data[0].MonitorId}, ClienteId: {data[0].ClienteId})");

            }
        }
        catch (Exception ex)
        {
            Logger.Error(ex, $"IdentificadorAdd({data})");
            throw;
        }
    }

    /// <summary>
    /// VinculoInfo is logged from the first element only, while every element reaches the client.
    /// </summary>
    public async Task<bool> LiberaAbastecimentoPorVinculo(params QueryParams[] queryparams)
    {
        try
        {
            Logger.Info($"Listagem de sincronizacao recebida!" +
                                    $"\nMonitor: {queryparams[0].MonitorId}" +
                                    $", Vinculo: {queryparams[0].VinculoInfo}, ClienteId: {queryparams[0].ClienteId}");

            var connectionId = conexaoRepository.GetConnectionId(queryparams[0].ClienteId, Tipo);
            if (!string.IsNullOrEmpty(connectionId))
            {
                return await Clients.Client(connectionId).LiberaAbastecimentoPorVinculo(queryparams);
            }
            else
            {
                throw new InvalidDataException($"Monitor não encontrado! (Id:{queryparams[0].MonitorId}, ClienteId: {queryparams[0].ClienteId})");
            }
        }
        catch (Exception ex)
        {
            Logger.Error(ex, $"LiberaAbastecimentoPorVinculo({queryparams})");
            throw;
        }
    }

    /// <summary>
    /// Shares routing and log text with HandleMonitorStatus; the only difference is that
    /// PostMonitor is invoked on the client.
    /// </summary>
    public async Task<object> PostMonitor(params MonitorSync[] data)
    {
        try
        {
            Logger.Info($"Salvando ou Editando monitor configurado!\nMonitor Global: " + data[0].ClienteId);

            var connectionId = conexaoRepository.GetConnectionId(data[0].ClienteId, Tipo);
            if (!string.IsNullOrEmpty(connectionId))
            {
                return await Clients.Client(connectionId).PostMonitor(data);
            }
            else
            {
                throw new InvalidDataException($"Monitor não encontrado! (ClienteId:{data[0].ClienteId})");
            }
        }
        catch (Exception ex)
        {
            Logger.Error(ex, $"PostMonitor({data})");
            throw;
        }
    }

    /// <summary>
    /// Routes by clienteparams[0].ClienteId and forwards the array; the result reports whatever the
    /// client did with it.
    /// </summary>
    public async Task<bool> RemoveMonitor(params ClienteParams[] clienteparams)
    {
        try
        {
            Logger.Info($"Remove monitor configurado!\nMonitor Global: " + clienteparams[0].ClienteId);

            var connectionId = conexaoRepository.GetConnectionId(clienteparams[0].ClienteId, Tipo);
            if (!string.IsNullOrEmpty(connectionId))
            {
                return await Clients.Client(connectionId).RemoveMonitor(clienteparams);
            }
            else
            {
                throw new InvalidDataException($"Monitor não encontrado! (ClienteId:{clienteparams[0].ClienteId})");
            }
        }
        catch (Exception ex)
        {
            Logger.Error(ex, $"RemoveMonitor({clienteparams})");
            throw;
        }
    }

    /// <summary>
    /// Like GetMonitores, the client call takes no arguments, so its effect is limited to what that
    /// one connection controls; false can come only from the client.
    /// </summary>
    public async Task<bool> ReiniciarMonitor(params ClienteParams[] clienteparams)
    {
        try
        {
            Logger.Info($"Reinicando monitores!\nCliente: " + clienteparams[0].ClienteId);

            var connectionId = conexaoRepository.GetConnectionId(clienteparams[0].ClienteId, Tipo);
            if (!string.IsNullOrEmpty(connectionId))
            {
                return await Clients.Client(connectionId).ReiniciarMonitor();
            }
            else
            {
                throw new InvalidDataException($"Monitor não encontrado! (ClienteId:{clienteparams[0].ClienteId})");
            }
        }
        catch (Exception ex)
        {
            Logger.Error(ex, $"ReiniciarMonitor({clienteparams})");
            throw;
        }
    }

    /// <summary>
    /// The BicosSync array is routed by data[0].ClienteId and forwarded whole.
    /// </summary>
    public async Task<bool> SetSyncBicos(params BicosSync[] data)
    {
        try
        {
            Logger.Info($"Sincronização de bicos recebida!\nCliente: " + data[0].ClienteId);

            var connectionId = conexaoRepository.GetConnectionId(data[0].ClienteId, Tipo);
            if (!string.IsNullOrEmpty(connectionId))
            {
                return await Clients.Client(connectionId).SetSyncBicos(data);
            }
            else
            {
                throw new InvalidDataException($"Monitor não encontrado! (ClienteId:{data[0].ClienteId})");
            }
        }
        catch (Exception ex)
        {
            Logger.Error(ex, $"SetSyncBicos({data})");
            throw;
        }
    }

    /// <summary>
    /// Routes by idativacao instead of a ClienteId and passes idativacao to the client along with
    /// the array. Unlike the methods above, the catch does not rethrow: a missing connection, a
    /// client error or a disconnect is logged and the caller receives false.
    /// </summary>
    public async Task<bool> SetSyncDescargas(string idativacao, params DescarregamentoProxy[] queryparams)
    {
        try
        {
            Logger.Info($"Listagem de sincronizacao recebida!" +
                                    $"\nMonitor: {idativacao}");

            // The same idativacao string that is logged and forwarded serves directly as the
            // lookup key.
            var connectionId = conexaoRepository.GetConnectionId(idativacao, Tipo);
            if (!string.IsNullOrEmpty(connectionId))
            {
                return await Clients.Client(connectionId).SetSyncDescargas(idativacao, queryparams);
            }
            else
            {
                throw new InvalidDataException($"Monitor não encontrado! (Id:{idativacao})");
            }
        }
        catch (Exception ex)
        {
            // No rethrow here, so control falls through to return false; the caller cannot tell a
            // missing connection from a client failure or a client that itself returned false.
            Logger.Error(ex, $"Erro ao sincronizar descarregamentos: ({idativacao})");
        }
        // Reached only after an exception was caught, since the success path returns inside the
        // try.
        return false;
    }
    /// <summary>
    /// Mirrors SetSyncDescargas for MedicaoProxy items: routed and forwarded by idativacao, with
    /// every failure turned into a logged false.
    /// </summary>
    public async Task<bool> SetSyncMedicoes(string idativacao, params MedicaoProxy[] queryparams)
    {
        try
        {
            Logger.Info($"Listagem de sincronizacao recebida!" +
                                    $"\nMonitor: {idativacao}");

            var connectionId = conexaoRepository.GetConnectionId(idativacao, Tipo);
            if (!string.IsNullOrEmpty(connectionId))
            {
                return await Clients.Client(connectionId).SetSyncMedicoes(idativacao, queryparams);
            }
            else
            {
                throw new InvalidDataException($"Monitor não encontrado! (Id:{idativacao})");
            }
        }
        catch (Exception ex)
        {
            Logger.Error(ex, $"Erro ao sincronizar medições: ({idativacao})");
        }
        return false;
    }
    /// <summary>
    /// Unlike SetSyncDescargas and SetSyncMedicoes, this rethrows after logging, so failures reach
    /// the caller as exceptions.
    /// </summary>
    public async Task<bool> SetSyncTanques(params TanquesSync[] data)
    {
        try
        {
            Logger.Info($"Sincronização de tanques recebida!\nCliente: " + data[0].ClienteId);

            var connectionId = conexaoRepository.GetConnectionId(data[0].ClienteId, Tipo);
            if (!string.IsNullOrEmpty(connectionId))
            {
                return await Clients.Client(connectionId).SetSyncTanques(data);
            }
            else
            {
                throw new InvalidDataException($"Monitor não encontrado! (ClienteId:{data[0].ClienteId})");
            }
        }
        catch (Exception ex)
        {
            Logger.Error(ex, $"SetSyncTanques({data})");
            throw;
        }
    }

    #region POSCARD

    /// <summary>
    /// The POSCARD methods take plain arguments instead of arrays, and this one routes by
    /// idmonitor, so the monitor id itself must be the key the repository holds under "MNR". idsAbs
    /// is a single long forwarded as is.
    /// </summary>
    public async Task<bool> LiberaAbastecimentosReservado(string idmonitor, string idterminal, long idsAbs)
    {
        try
        {
            Logger.Info($"Solicitação de setar abastecimento em uso recebida!" +
                        $"\nMonitorId: {idmonitor}" +
                        $"\nTerminalId: {idterminal}");
            var connectionId = conexaoRepository.GetConnectionId(idmonitor, Tipo);
            if (!string.IsNullOrEmpty(connectionId))
            {
                return await Clients.Client(connectionId).LiberaAbastecimentosReservado(idmonitor, idterminal, idsAbs);
            }
            // Reached only when the lookup returned no id, because the success path has already
            // returned, so no else branch is needed.
            throw new InvalidDataException($"Não encontrado! (IdMonitor:{idmonitor}, nTerminalId: {idterminal})");
        }
        catch (Exception ex)
        {
            // Unlike the array-based methods, this error log interpolates scalar arguments, so
            // each argument value is recorded.
            Logger.Error(ex, $"LiberaAbastecimentosReservado(idmonitor:{idmonitor}, idterminal:{idterminal}, idsAbs:{idsAbs})");
            throw;
        }
    }

    /// <summary>
    /// The one POSCARD method routed by clienteid; clienteid is used only for the lookup and
    /// messages and is not forwarded, while idmonitor, idterminal, idFuncionario and bicos go to
    /// the client. When the caller omits bicos it stays null and is passed on as null.
    /// </summary>
    public async Task<ProxyAbastecimento[]> ListaAbastecimentosEmAberto(string clienteid, string idmonitor, string idterminal, string idFuncionario, List<ProxyBombas> bicos = null)
    {
        try
        {
            Logger.Info($"Solicitação de listar abastecimentos em aberto recebida!" +
                        $"\nMonitorId: {idmonitor}" +
                        $"\nTerminalId: {idterminal}");
            var connectionId = conexaoRepository.GetConnectionId(clienteid, Tipo);
            if (!string.IsNullOrEmpty(connectionId))
            {
                return await Clients.Client(connectionId).ListaAbastecimentosEmAberto(idmonitor, idterminal, idFuncionario, bicos);
            }
            // The message names ClienteId because that is the key this method looked up.
            throw new InvalidDataException($"Cliente não encontrado! (ClienteId:" + clienteid + ")");
        }
        catch (Exception ex)
        {
            // bicos is left out of the error log; only the string arguments are recorded.
            Logger.Error(ex, $"ListaAbastecimentosEmAberto(clienteId:{clienteid}, idmonitor:{idmonitor}, idterminal:{idterminal}, idFuncionario:{idFuncionario})");
            throw;
        }
    }

    /// <summary>
    /// Routed by idmonitor; returns the client's ProxyBicos array unchanged.
    /// </summary>
    public async Task<ProxyBicos[]> ListaBicos(string idmonitor, string idterminal)
    {
        try
        {
            Logger.Info($"Solicitação de listar bicos recebida!" +
                        $"\nMonitorId: {idmonitor}" +
                        $"\nTerminalId: {idterminal}");
            var connectionId = conexaoRepository.GetConnectionId(idmonitor, Tipo);
            if (!string.IsNullOrEmpty(connectionId))
            {
                return await Clients.Client(connectionId).ListaBicos(idmonitor, idterminal);
            }
            throw new InvalidDataException($"Não encontrado! (IdMonitor:{idmonitor}, nTerminalId: {idterminal})");
        }
        catch (Exception ex)
        {
            Logger.Error(ex, $"ListaBicos(idmonitor:{idmonitor}, idterminal:{idterminal})");
            throw;
        }
    }

    /// <summary>
    /// tamanholinha is only forwarded; the report string is produced entirely by the client.
    /// </summary>
    public async Task<string> RelatorioPosAbastecimentosEmAberto(string idmonitor, string idterminal, string idfuncionario, int tamanholinha)
    {
        try
        {
            Logger.Info($"Solicitação de relatorio POS abastecimento em aberto recebida!" +
                        $"\nMonitorId: {idmonitor}" +
                        $"\nTerminalId: {idterminal}");
            var connectionId = conexaoRepository.GetConnectionId(idmonitor, Tipo);
            if (!string.IsNullOrEmpty(connectionId))
            {
                return await Clients.Client(connectionId).RelatorioPosAbastecimentosEmAberto(idmonitor, idterminal, idfuncionario, tamanholinha);
            }
            throw new InvalidDataException($"Não encontrado! (IdMonitor:{idmonitor}, nTerminalId: {idterminal})");
        }
        catch (Exception ex)
        {
            Logger.Error(ex, $"RelatorioPosAbastecimentosEmAberto(idmonitor:{idmonitor}, idterminal:{idterminal}, idfuncionario:{idfuncionario}, tamanholinha:{tamanholinha})");
            throw;
        }
    }
    /// <summary>
    /// The PosCardData passed in is sent to the client and the PosCardData returned is whatever the
    /// client builds; the hub alters neither.
    /// </summary>
    public async Task<PosCardData> ObtemBufferDeMovAbastecimento(string idmonitor, string idterminal, PosCardData entradas, long idabastecimento)
    {
        try
        {
            Logger.Info($"Solicitação de buffer de movimento de abastecimento recebida!" +
                        $"\nMonitorId: {idmonitor}" +
                        $"\nTerminalId: {idterminal}");
            var connectionId = conexaoRepository.GetConnectionId(idmonitor, Tipo);
            if (!string.IsNullOrEmpty(connectionId))
            {
                return await Clients.Client(connectionId).ObtemBufferDeMovAbastecimento(idmonitor, idterminal, entradas, idabastecimento);
            }
            throw new InvalidDataException($"Não encontrado! (IdMonitor:{idmonitor}, nTerminalId: {idterminal})");
        }
        catch (Exception ex)
        {
            // Interpolating entradas writes its ToString() result, which is the type name unless
            // PosCardData overrides ToString.
            Logger.Error(ex, $"ObtemBufferDeMovAbastecimento(idmonitor:{idmonitor}, idterminal:{idterminal}, entradas:{entradas}, idabastecimento:{idabastecimento})");
            throw;
        }
    }

    /// <summary>
    /// Logs the same text as LiberaAbastecimentosReservado; idabs and vinculoinfo appear only in
    /// the error log and in the call to the client.
    /// </summary>
    public async Task<bool> SetUsoAbastecimentos(string idmonitor, string idterminal, string idabs, string vinculoinfo)
    {
        try
        {
            Logger.Info($"Solicitação de setar abastecimento em uso recebida!" +
                        $"\nMonitorId: {idmonitor}" +
                        $"\nTerminalId: {idterminal}");
            var connectionId = conexaoRepository.GetConnectionId(idmonitor, Tipo);
            if (!string.IsNullOrEmpty(connectionId))
            {
                return await Clients.Client(connectionId).SetUsoAbastecimentos(idmonitor, idterminal, idabs, vinculoinfo);
            }
            throw new InvalidDataException($"Não encontrado! (IdMonitor:{idmonitor}, nTerminalId: {idterminal})");
        }
        catch (Exception ex)
        {
            Logger.Error(ex, $"SetUsoAbastecimentos(idmonitor:{idmonitor}, idterminal:{idterminal}, idabs:{idabs}, vinculoinfo:{vinculoinfo})");
            throw;
        }
    }
    #endregion
}
