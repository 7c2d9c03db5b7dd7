using FenteDex.MQ.Api.Models.Portal;
using FenteDex.MQ.Api.Models.Portal.PortalClientes;

namespace FenteDex.MQ.Api.Interfaces
{
    /// <summary>
    /// Every portal-data method takes AccessBasePortal first. The solicitation methods below take
    /// plain string ids instead.
    /// </summary>
    public interface IPortalClientesHub
    {
        #region Notas Fiscais
        /// <summary>
        /// The ids are longs here, while driver and vehicle deletions use Guid.
        /// </summary>
        Task<IEnumerable<Invoice>> GetDocumentosFiscalsByIdAsync(AccessBasePortal access, long[] ids);
        Task<IEnumerable<Invoice>> GetDocumentosFiscaisClienteAsync(AccessBasePortal access);

        #endregion
        #region Limites

        Task<FleetLimit> GetLimiteClienteAsync(AccessBasePortal access);
        /// <summary>
        /// The vehicle id is a string here, but ExcluirVeiculoAsync takes a Guid. Convert between
        /// the two consistently.
        /// </summary>
        Task<FleetLimit> GetLimiteVeiculoAsync(AccessBasePortal access, string id);
        #endregion
        #region Motoristas

        /// <summary>
        /// Create and update return only a bool, not the stored driver. Reread with
        /// GetFrotaMotoristasAsync to see the saved state.
        /// </summary>
        Task<bool> AtualizarMotoristaAsync(AccessBasePortal access, FleetDriver driver);
        Task<bool> CadastrarMotoristaAsync(AccessBasePortal access, FleetDriver driver);
        /// <summary>
        /// Deletion needs only the Guid, not the whole driver object.
        /// </summary>
        Task<bool> ExcluirMotoristaAsync(AccessBasePortal access, Guid driverId);
        Task<IEnumerable<FleetDriver>> GetFrotaMotoristasAsync(AccessBasePortal access);
        #endregion
        #region Movimentação

        /// <summary>
        /// Both dates are required here. GetMovimentacaoAsync takes them as nullable and adds
        /// string year and month filters.
        /// </summary>
        Task<IEnumerable<MovimentBalance>> GetSaldosMovimentacaoAsync(AccessBasePortal access, DateTime startDate, DateTime endDate);
        /// <summary>
        /// Método que obtém as movimentações e muda de acordo com o ano e/ou mês
        /// </summary>
        /// <param name="access"></param>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        Task<IEnumerable<Moviment>> GetMovimentacaoAsync(AccessBasePortal access, string year, string month, DateTime? startDate, DateTime? endDate);
        /// <summary>
        /// Método que obtém os anos e meses das movimentações
        /// </summary>
        /// <param name="access"></param>
        /// <returns></returns>
        Task<MovimentResponse> GetMovimentacaoComAnoMesAsync(AccessBasePortal access);
        /// <summary>
        /// Método que obtém os meses das movimentações com ano
        /// </summary>
        /// <param name="access"></param>
        /// <returns></returns>
        Task<IEnumerable<DisplayView>> GetMesMovimentacaoAsync(AccessBasePortal access, int year);

        #endregion

        #region Veiculos

        /// <summary>
        /// As with drivers, only success is returned. Reread with GetFrotaVeiculosAsync to see the
        /// stored vehicle.
        /// </summary>
        Task<bool> AtualizarVeiculoAsync(AccessBasePortal access, FleetVehicle vehicle);
        Task<bool> CadastrarVeiculoAsync(AccessBasePortal access, FleetVehicle vehicle);
        Task<bool> ExcluirVeiculoAsync(AccessBasePortal access, Guid vehicleId);
        Task<IEnumerable<FleetVehicle>> GetFrotaVeiculosAsync(AccessBasePortal access);
        #endregion
        #region Solicitação para novo acesso
        /// <summary>
        /// Método de criação de solicitação
        /// </summary>
        /// <param name="portalUserId">Id do usuário logado</param>
        /// <param name="userCode">Id do cliente vinculado ao usuário</param>
        /// <param name="companyCnpj">CNPJ da empresa</param>
        /// <returns></returns>
        Task<SolicitationPortalDto> CriarSolicitacaoAsync(string portalUserId, string userCode, string companyCnpj, string type);
        /// <summary>
        /// Método de Atualização de multiplas solicitações
        /// </summary>
        /// <param name="portalUserId">Id do usuário logado</param>
        /// <param name="solicitations">Entidade SolicitationPortalDto</param>
        /// <returns></returns>
        Task<bool> AtualizarSolicitacoesAsync(string portalUserId, SolicitationPortalDto[] solicitations);
        /// <summary>
        /// Método de Exclusão de multiplas solicitações
        /// </summary>
        /// <param name="portalUserId">Id do portal do usuário</param>
        /// <param name="solicitationIds">Ids da solicitação</param>
        /// <param name="portalClientId"> Id da Id da solicitação</param>
        /// <returns></returns>
        Task<bool> DeletarSolicitacoesAsync(string portalUserId, IEnumerable<Guid> solicitationIds, string portalClientId);
        #endregion
    }
}
