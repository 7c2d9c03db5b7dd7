/*
 * Relays portal requests over SignalR to one connected client, chosen by a company CNPJ or a
 * portal id, and returns that client's answer to the caller. Each public hub method logs the
 * request and asks the inherited conexaoRepository for the connection id stored under the key and
 * the hub's Tipo. It then invokes the matching method on that single connection through the
 * strongly typed IPortalClientesHub proxy and awaits the value the client sends back. The hub adds
 * no data of its own, and results pass through exactly as received. A missing connection raises
 * InvalidDataException, and every exception is logged with the call's arguments and rethrown to
 * the invoking side.
 */
using Microsoft.AspNetCore.SignalR;
using FenteDex.MQ.Api.Interfaces;
using FenteDex.MQ.Api.Models.Portal;
using FenteDex.MQ.Api.Models.Portal.PortalClientes;

namespace FenteDex.MQ.Api.Hubs
{
    /// <summary>
    /// Strongly typed hub: Clients.Client(...) yields an IPortalClientesHub proxy whose methods run
    /// on the remote connection and whose return values are awaited here. Logger and
    /// conexaoRepository come from BaseHub; this class declares no fields, so all per-call state
    /// lives in the method parameters.
    /// </summary>
    public class PortalClientesHub : BaseHub<IPortalClientesHub>
    {
        /// <summary>
        /// Hands the provider to BaseHub unchanged; nothing else is set up here.
        /// </summary>
        public PortalClientesHub(IServiceProvider serviceprovider) : base(serviceprovider)
        {

        }

        /// <summary>
        /// Second half of the lookup key passed to conexaoRepository.GetConnectionId in every
        /// method, so only connections registered under "PTC" are reached. CriarSolicitacaoAsync
        /// also forwards this value to the client.
        /// </summary>
        public override string Tipo => "PTC";

        #region MOVIMENTACAO
        /// <summary>
        /// Forwards a movement query to the connection registered for access.AccessCompany. year
        /// and month are strings and both dates are optional; none of them is checked, converted or
        /// combined here, so the client decides how they filter.
        /// </summary>
        public async Task<IEnumerable<Moviment>> GetMovimentacaoAsync(AccessBasePortal access, string year, string month, DateTime? startDate, DateTime? endDate)
        {
            // The try also wraps the lookup, so the not-found exception thrown below passes
            // through the same catch and is logged before it leaves the method.
            try
            {
                // This is the first read of access, so a null access fails here with
                // NullReferenceException, which the catch logs and rethrows like any other error.
                Logger.Info($"Solicitação para obter as movimentações!\nCNPJ: {access.AccessCompany}");
                // A null or empty id means no connection is stored for this CNPJ together with
                // Tipo; IsNullOrEmpty treats both cases alike and leads to the exception.
                var conId = conexaoRepository.GetConnectionId(access.AccessCompany, Tipo);
                if (!string.IsNullOrEmpty(conId))
                {
                    // Awaits the client's own return value without wrapping, filtering or
                    // defaulting it, so an empty sequence from the client reaches the caller as an
                    // empty sequence.
                    return await base.Clients.Client(conId).GetMovimentacaoAsync(access, year, month, startDate, endDate);
                }
                else
                    throw new InvalidDataException($"CNPJ não encontrado! (CNPJ:{access.AccessCompany})");
            }
            catch (Exception ex)
            {
                // String interpolation renders a null DateTime? as empty text, so a call with no
                // startDate or endDate shows blank slots in this message.
                Logger.Error(ex, $"GetMovimentacaoAsync({access}, {year}, {month}, {startDate}, {endDate})");
                // A bare throw keeps the original exception type and stack trace, so callers see
                // InvalidDataException for a missing connection and whatever the client invocation
                // raised otherwise.
                throw;
            }
        }

        /// <summary>
        /// Same relay as GetMovimentacaoAsync, but year is an int here and is the only filter sent
        /// with access.
        /// </summary>
        public async Task<IEnumerable<DisplayView>> GetMesMovimentacaoAsync(AccessBasePortal access,int year)
        {
            try
            {
                Logger.Info($"Solicitação para obter os meses das movimentações!\nCNPJ: {access.AccessCompany}");
                var conId = conexaoRepository.GetConnectionId(access.AccessCompany, Tipo);
                if (!string.IsNullOrEmpty(conId))
                {
                    return await base.Clients.Client(conId).GetMesMovimentacaoAsync(access, year);
                }
                else
                    throw new InvalidDataException($"CNPJ não encontrado! (CNPJ:{access.AccessCompany})");
            }
            catch (Exception ex)
            {
                Logger.Error(ex, $"GetMesMovimentacaoAsync({access}, {year})");
                throw;
            }
        }

        /// <summary>
        /// Unlike GetMovimentacaoAsync, both dates are required DateTime values, so the client
        /// always receives a full period.
        /// </summary>
        public async Task<IEnumerable<MovimentBalance>> GetSaldosMovimentacaoAsync(AccessBasePortal access, DateTime startDate, DateTime endDate)
        {
            try
            {
                // The connection lookup shares this line with the log call and runs right after
                // it, in the same order as in the other methods.
                Logger.Info($"Solicitação para obter os saldos das movimentações por periodo\nCNPJ: {access.AccessCompany}"); var conId = conexaoRepository.GetConnectionId(access.AccessCompany, Tipo);
                if (!string.IsNullOrEmpty(conId))
                {
                    return await base.Clients.Client(conId).GetSaldosMovimentacaoAsync(access, startDate, endDate);
                }
                else
                    throw new InvalidDataException($"CNPJ não encontrado! (CNPJ:{access.AccessCompany})");
            }
            catch (Exception ex)
            {
                Logger.Error(ex, $"GetSaldosMovimentacaoAsync({access},{startDate},{endDate})");
                throw;
            }
        }

        /// <summary>
        /// Sends no filter beyond access. The nullable return lets the client answer null, and that
        /// null is passed straight back to the caller.
        /// </summary>
        public async Task<MovimentResponse?> GetMovimentacaoComAnoMesAsync(AccessBasePortal access)
        {
            try
            {
                Logger.Info($"Solicitação para obter as movimentações junto com o ano/mes!\nCNPJ: {access.AccessCompany}");
                var conId = conexaoRepository.GetConnectionId(access.AccessCompany, Tipo);
                if (!string.IsNullOrEmpty(conId))
                {
                    return await base.Clients.Client(conId).GetMovimentacaoComAnoMesAsync(access);
                }
                else
                    throw new InvalidDataException($"CNPJ não encontrado! (CNPJ:{access.AccessCompany})");
            }
            catch (Exception ex)
            {
                Logger.Error(ex, $"GetMovimentacaoComAnoMesAsync({access})");
                throw;
            }
        }
        #endregion

        #region LIMITE

        /// <summary>
        /// Invokes the client's GetLimiteVeiculoAsync, passing id unchanged, and the catch below
        /// records that client method's name. The result is a FleetLimit, the same type
        /// GetLimiteClienteAsync returns.
        /// </summary>
        public async Task<FleetLimit> GetLimiteMotoristaAsync(AccessBasePortal access, string id)
        {
            try
            {
                Logger.Info($"Solicitação para obter o limite do cliente (2)!\nCNPJ:  {access.AccessCompany}");
                var conId = conexaoRepository.GetConnectionId(access.AccessCompany, Tipo);
                if (!string.IsNullOrEmpty(conId))
                {
                    return await base.Clients.Client(conId).GetLimiteVeiculoAsync(access, id);
                }
                else
                    throw new InvalidDataException($"CNPJ não encontrado! (CNPJ: {access.AccessCompany})");
            }
            catch (Exception ex)
            {
                Logger.Error(ex, $"GetLimiteVeiculoAsync({access},{id})");
                throw;
            }
        }

        /// <summary>
        /// Client-wide limit: only access is sent, while GetLimiteMotoristaAsync also sends an id.
        /// </summary>
        public async Task<FleetLimit> GetLimiteClienteAsync(AccessBasePortal access)
        {
            try
            {
                Logger.Info($"Solicitação para obter o limite do cliente (1)!\nCNPJ: {access.AccessCompany}");
                var conId = conexaoRepository.GetConnectionId(access.AccessCompany, Tipo);
                if (!string.IsNullOrEmpty(conId))
                {
                    return await base.Clients.Client(conId).GetLimiteClienteAsync(access);
                }
                else
                    throw new InvalidDataException($"CNPJ não encontrado! (CNPJ:{access.AccessCompany})");
            }
            catch (Exception ex)
            {
                Logger.Error(ex, $"GetLimiteClienteAsync({access})");
                throw;
            }
        }

        #endregion

        #region FROTA MOTORISTA

        /// <summary>
        /// The bool is the client's own success flag. A false result is returned as is and is not
        /// turned into an exception, so callers must check it.
        /// </summary>
        public async Task<bool> AtualizarMotoristaAsync(AccessBasePortal access, FleetDriver driver)
        {
            try
            {
                Logger.Info($"Solicitação para atualizar o motorista!\nCNPJ:   {access.AccessCompany}");
                var conId = conexaoRepository.GetConnectionId(access.AccessCompany, Tipo);
                if (!string.IsNullOrEmpty(conId))
                {
                    return await base.Clients.Client(conId).AtualizarMotoristaAsync(access, driver);
                }
                else
                    throw new InvalidDataException($"CNPJ não encontrado! (CNPJ:  {access.AccessCompany})");
            }
            catch (Exception ex)
            {
                Logger.Error(ex, $"AtualizarMotoristaAsync({access},{driver})");
                throw;
            }
        }

        /// <summary>
        /// Same flow as AtualizarMotoristaAsync. driver is passed whole, and the hub makes no
        /// distinction between a new driver and an existing one; that choice comes only from which
        /// client method is called.
        /// </summary>
        public async Task<bool> CadastrarMotoristaAsync(AccessBasePortal access, FleetDriver driver)
        {
            try
            {
                Logger.Info($"Solicitação para cadastrar o motorista!\nCNPJ: {access.AccessCompany}");
                var conId = conexaoRepository.GetConnectionId(access.AccessCompany, Tipo);
                if (!string.IsNullOrEmpty(conId))
                {
                    return await base.Clients.Client(conId).CadastrarMotoristaAsync(access, driver);
                }
                else
                    throw new InvalidDataException($"CNPJ não encontrado! (CNPJ:{access.AccessCompany})");
            }
            catch (Exception ex)
            {
                Logger.Error(ex, $"CadastrarMotoristaAsync({access},{driver})");
                throw;
            }
        }

        /// <summary>
        /// Its not-found message names the company instead of saying CNPJ, but the condition and
        /// the exception type match the other methods.
        /// </summary>
        public async Task<IEnumerable<FleetDriver>> GetFrotaMotoristasAsync(AccessBasePortal access)
        {
            try
            {
                Logger.Info($"Solicitação para obter os motoristas!\nCNPJ: {access.AccessCompany}");
                var conId = conexaoRepository.GetConnectionId(access.AccessCompany, Tipo);
                if (!string.IsNullOrEmpty(conId))
                {
                    return await base.Clients.Client(conId).GetFrotaMotoristasAsync(access);
                }
                else
                    throw new InvalidDataException($"Empresa não encontrada! (CNPJ:{access.AccessCompany})");
            }
            catch (Exception ex)
            {
                Logger.Error(ex, $"GetFrotaMotoristasAsync({access})");
                throw;
            }
        }

        /// <summary>
        /// driverId travels as a Guid. Guid.Empty is not rejected here and is forwarded like any
        /// other value.
        /// </summary>
        public async Task<bool> ExcluirMotoristaAsync(AccessBasePortal access, Guid driverId)
        {
            try
            {
                Logger.Info($"Solicitação para excluir o motorista!\nCNPJ: {access.AccessCompany}");
                var conId = conexaoRepository.GetConnectionId(access.AccessCompany, Tipo);
                if (!string.IsNullOrEmpty(conId))
                {
                    return await base.Clients.Client(conId).ExcluirMotoristaAsync(access, driverId);
                }
                else
                    throw new InvalidDataException($"CNPJ não encontrado! (CNPJ:{access.AccessCompany})");
            }
            catch (Exception ex)
            {
                Logger.Error(ex, $"ExcluirMotoristaAsync({access},{driverId})");
                throw;
            }
        }

        #endregion

        #region FROTA VEICULO

        /// <summary>
        /// The vehicle methods follow the driver methods step for step, with FleetVehicle and
        /// vehicleId in place of the driver types.
        /// </summary>
        public async Task<bool> AtualizarVeiculoAsync(AccessBasePortal access, FleetVehicle vehicle)
        {
            try
            {
                Logger.Info($"Solicitação para atualizar o veículo!\nCNPJ: {access.AccessCompany}");
                var conId = conexaoRepository.GetConnectionId(access.AccessCompany, Tipo);
                if (!string.IsNullOrEmpty(conId))
                {
                    return await base.Clients.Client(conId).AtualizarVeiculoAsync(access, vehicle);
                }
                else
                    throw new InvalidDataException($"CNPJ não encontrado! (CNPJ:{access.AccessCompany})");
            }
            catch (Exception ex)
            {
                Logger.Error(ex, $"AtualizarVeiculoAsync({access},{vehicle})");
                throw;
            }
        }

        /// <summary>
        /// As with the other write operations, the client's bool is returned unchanged and a false
        /// result does not raise.
        /// </summary>
        public async Task<bool> CadastrarVeiculoAsync(AccessBasePortal access, FleetVehicle vehicle)
        {
            try
            {
                Logger.Info($"Solicitação para cadastrar o motorista!\nCNPJ: {access.AccessCompany}");
                var conId = conexaoRepository.GetConnectionId(access.AccessCompany, Tipo);
                if (!string.IsNullOrEmpty(conId))
                {
                    return await base.Clients.Client(conId).CadastrarVeiculoAsync(access, vehicle);
                }
                else
                    throw new InvalidDataException($"CNPJ não encontrado! (CNPJ:{access.AccessCompany})");
            }
            catch (Exception ex)
            {
                Logger.Error(ex, $"CadastrarVeiculoAsync({access},{vehicle})");
                throw;
            }
        }

        /// <summary>
        /// Like GetFrotaMotoristasAsync, its not-found message names the company while using the
        /// same check.
        /// </summary>
        public async Task<IEnumerable<FleetVehicle>> GetFrotaVeiculosAsync(AccessBasePortal access)
        {
            try
            {
                Logger.Info($"Solicitação para obter os veículos!\nCNPJ: {access.AccessCompany}");
                var conId = conexaoRepository.GetConnectionId(access.AccessCompany, Tipo);
                if (!string.IsNullOrEmpty(conId))
                {
                    return await base.Clients.Client(conId).GetFrotaVeiculosAsync(access);
                }
                else
                    throw new InvalidDataException($"Empresa não encontrada! (CNPJ:{access.AccessCompany})");
            }
            catch (Exception ex)
            {
                Logger.Error(ex, $"GetFrotaVeiculosAsync({access})");
                throw;
            }
        }

        /// <summary>
        /// vehicleId is forwarded as given, including Guid.Empty.
        /// </summary>
        public async Task<bool> ExcluirVeiculoAsync(AccessBasePortal access, Guid vehicleId)
        {
            try
            {
                Logger.Info($"Solicitação para excluir o veículo!\nCNPJ:  {access.AccessCompany}");
                var conId = conexaoRepository.GetConnectionId(access.AccessCompany, Tipo);
                if (!string.IsNullOrEmpty(conId))
                {
                    return await base.Clients.Client(conId).ExcluirVeiculoAsync(access, vehicleId);
                }
                else
                    throw new InvalidDataException($"CNPJ não encontrado! (CNPJ:{access.AccessCompany})");
            }
            catch (Exception ex)
            {
                Logger.Error(ex, $"ExcluirVeiculoAsync({access},{vehicleId})");
                throw;
            }
        }

        #endregion

        #region NOTAS

        /// <summary>
        /// ids is forwarded as the same array reference. An empty or null array is not checked here
        /// and goes to the client as sent.
        /// </summary>
        public async Task<IEnumerable<Invoice>> GetDocumentosFiscalsByIdAsync(AccessBasePortal access, long[] ids)
        {
            try
            {
                Logger.Info($"Solicitação para obter os documentos fiscais (1)!\nCNPJ: {access.AccessCompany}");
                var conId = conexaoRepository.GetConnectionId(access.AccessCompany, Tipo);
                if (!string.IsNullOrEmpty(conId))
                {
                    return await base.Clients.Client(conId).GetDocumentosFiscalsByIdAsync(access, ids);
                }
                else
                    throw new InvalidDataException($"CNPJ não encontrado! (CNPJ:{access.AccessCompany})");
            }
            catch (Exception ex)
            {
                Logger.Error(ex, $"GetDocumentosFiscalsByIdAsync({access},{ids})");
                throw;
            }
        }

        /// <summary>
        /// Takes no ids and asks the client for the fiscal documents of the whole company
        /// identified by access.
        /// </summary>
        public async Task<IEnumerable<Invoice>> GetDocumentosFiscaisClienteAsync(AccessBasePortal access)
        {
            try
            {
                Logger.Info($"Solicitação para obter os documentos fiscais (2)!\nCNPJ: {access.AccessCompany}");
                var conId = conexaoRepository.GetConnectionId(access.AccessCompany, Tipo);
                if (!string.IsNullOrEmpty(conId))
                {
                    return await base.Clients.Client(conId).GetDocumentosFiscaisClienteAsync(access);
                }
                else
                    throw new InvalidDataException($"CNPJ não encontrado! (CNPJ:{access.AccessCompany})");
            }
            catch (Exception ex)
            {
                Logger.Error(ex, $"GetDocumentosFiscaisClienteAsync({access})");
                throw;
            }
        }

        #endregion

        #region SOLICITACAO

        /// <summary>
        /// Unlike the methods above, the CNPJ arrives as a plain string instead of inside an
        /// AccessBasePortal. Tipo is sent after the user data, so the client also receives the
        /// hub's type code.
        /// </summary>
        public async Task<SolicitationPortalDto> CriarSolicitacaoAsync(string portalUserId, string userCode, string companyCnpj)
        {
            try
            {
                Logger.Info($"Solicitação para gerar vinculo com a empresa!\nCNPJ: {companyCnpj}");
                // Example: companyCnpj "123" is looked up as the pair ("123", "PTC"), the same key
                // shape the access-based methods build from access.AccessCompany.
                var conId = conexaoRepository.GetConnectionId(companyCnpj, Tipo);
                if (!string.IsNullOrEmpty(conId))
                {
                    return await base.Clients.Client(conId).CriarSolicitacaoAsync(portalUserId,userCode,companyCnpj,Tipo);
                }
                else
                    throw new InvalidDataException($"CNPJ não encontrado! (CNPJ:{companyCnpj})");
            }
            catch (Exception ex)
            {
                Logger.Error(ex, $"CriarSolicitacaoAsync({portalUserId},{userCode},{companyCnpj})");
                throw;
            }
        }

        /// <summary>
        /// The connection is looked up by portalClientId with Tipo, not by a CNPJ. It therefore
        /// reaches whichever connection is stored under that portal id, and portalClientId itself
        /// is not sent to the client.
        /// </summary>
        public async Task<bool> AtualizarSolicitacoesAsync(string portalUserId, SolicitationPortalDto[] solicitations, string portalClientId)
        {
            try
            {
                Logger.Info($"Solicitação para atualizar os dados das respectivas solicitações!\nPortalId: {portalClientId}");
                var conId = conexaoRepository.GetConnectionId(portalClientId, Tipo);
                if (!string.IsNullOrEmpty(conId))
                {
                    return await base.Clients.Client(conId).AtualizarSolicitacoesAsync(portalUserId, solicitations);
                }
                else
                    throw new InvalidDataException($"PortalId não encontrado! (PortalId:{portalClientId})");
            }
            catch (Exception ex)
            {
                Logger.Error(ex, $"AtualizarSolicitacoesAsync({portalUserId},{solicitations},{portalClientId})");
                throw;
            }
        }

        /// <summary>
        /// Looks up the connection by companyCnpj but sends portalClientId to the client and does
        /// not send the CNPJ. solicitationIds is forwarded as the same IEnumerable, with no check
        /// for empty or duplicate ids.
        /// </summary>
        public async Task<bool> DeletarSolicitacoesAsync(string portalUserId, string companyCnpj, IEnumerable<Guid> solicitationIds, string portalClientId)
        {
            try
            {
                Logger.Info($"Solicitação para excluir as solicitações do usuário!\nCNPJ: {companyCnpj}");
                var conId = conexaoRepository.GetConnectionId(companyCnpj, Tipo);
                if (!string.IsNullOrEmpty(conId))
                {
                    return await base.Clients.Client(conId).DeletarSolicitacoesAsync(portalUserId, solicitationIds,portalClientId);
                }
                else
                    throw new InvalidDataException($"CNPJ não encontrado! (CNPJ:{companyCnpj})");
            }
            catch (Exception ex)
            {
                // The message records all four arguments, so a failure can be traced back to both
                // the lookup key and the forwarded portal id.
                Logger.Error(ex, $"DeletarSolicitacoesAsync({portalUserId},{companyCnpj}{solicitationIds},{portalClientId})");
                throw;
            }
        }

        #endregion
    }
}
