/*
 * Declares calls made on a monitor client, split into a query and synchronisation region and a
 * PosCard region. Every method returns Task<T>, so each call expects the client to return a value.
 * Most methods in the query region take params arrays. The PosCard methods address their target
 * through idmonitor and idterminal strings.
 */
using FenteDex.Library.BaseObjects;
using FenteDex.Library.DataObjects.MQProxys;
using FenteDex.Library.DataObjects.MQProxys.Monitor;
using FenteDex.Library.DataObjects.MQProxys.poscard;
using FenteDex.Library.DataObjects.MQProxys.poscard.Proxy;

namespace FenteDex.MQ.Api.Interfaces
{
    public interface IMonitorHub
    {
        #region Queries
        /// <summary>
        /// With a params array a caller can pass zero, one or several items, or an existing array;
        /// the interface does not fix how many the client reads.
        /// </summary>
        Task<bool> CriaAgendamentoAbs(params AgendamentoData[] data);
        Task<bool> CriaAgendamentoTnq(params AgendamentoData[] data);
        Task<AbastecimentoList[]> GetAbastecimentosPorPeriodo(params QueryParams[] queryparams);
        Task<decimal> GetEncerranteFinalBico(params QueryParams[] queryparams);
        Task<EncerranteInfo> GetEncerrantesPorPeriodo(params QueryParams[] queryparams);
        Task<MedicaoProxy[]> GetInventarioAtual(params QueryParams[] queryparams);
        /// <summary>
        /// A dynamic result has its shape known only at run time, so callers get no compile-time
        /// checking of its members.
        /// </summary>
        Task<dynamic> GetMonitorById(params ClienteParams[] clienteparams);
        Task<IEnumerable<SimpleCombo<Guid>>> GetMonitores();
        Task<string> GetNextCode();
        Task<AbastecimentoList[]> GetGestaoAbastecimentosList(params QueryParams[] queryparams);
        Task<AbastecimentoList[]> GetGestaoAbastecimentosDetalhesList(params QueryParams[] queryparams);
        Task<IEnumerable<SimpleCombo<int>>> GetProtocolos();
        Task<decimal> GetTotalVendaBico(params QueryParams[] queryparams);
        Task<bool> HandleMonitorStatus(params MonitorSync[] data);
        Task<bool> IdentificadorClear(params QueryParams[] queryparams);
        Task<IdentficadorSyncData[]> IdentificadorAdd(params IdentficadorSyncData[] data);
        Task<bool> LiberaAbastecimentoPorVinculo(params QueryParams[] queryparams);
        Task<dynamic> PostMonitor(params MonitorSync[] data);
        Task<bool> RemoveMonitor(params ClienteParams[] clienteparams);
        /// <summary>
        /// Takes no arguments, so the target is set only by which client proxy the call is made on.
        /// </summary>
        Task<bool> ReiniciarMonitor();
        Task<bool> SetSyncBicos(params BicosSync[] data);
        /// <summary>
        /// idativacao comes before the params array because C# requires a params parameter to be
        /// last.
        /// </summary>
        Task<bool> SetSyncDescargas(string idativacao, params DescarregamentoProxy[] queryparams);
        Task<bool> SetSyncMedicoes(string idativacao, params MedicaoProxy[] queryparams);
        Task<bool> SetSyncTanques(params TanquesSync[] data);

        #endregion

        #region PosCard
        Task<bool> LiberaAbastecimentosReservado(string idmonitor, string idterminal, long idsAbs);
        /// <summary>
        /// bicos is optional: when a caller omits it, the compiler passes null at the call site, so
        /// the client receives null for it.
        /// </summary>
        Task<ProxyAbastecimento[]> ListaAbastecimentosEmAberto(string idmonitor, string idterminal, string idFuncionario, List<ProxyBombas> bicos = null);
        Task<ProxyBicos[]> ListaBicos(string idmonitor, string idterminal);
        Task<PosCardData> ObtemBufferDeMovAbastecimento(string idmonitor, string idterminal, PosCardData entradas, long idabastecimento);
        Task<string> RelatorioPosAbastecimentosEmAberto(string idmonitor, string idterminal, string idfuncionario, int tamanholinha);
        Task<bool> SetUsoAbastecimentos(string idmonitor, string idterminal, string idabs, string vinculoinfo);
        #endregion
    }
}
