/*
 * Relays portal requests for a company's fiscal documents, Lmcs, Sped records and link
 * solicitations to one connected client, and passes that client's answer back to the caller. Every
 * method follows the same path. It looks up a connection id through conexaoRepository from an
 * identifier plus this hub's Tipo, calls the matching IPortalContadorHub method on that one
 * connection, and awaits the result. A null or empty connection id becomes an
 * InvalidDataException. That exception, and any failure of the client call, is logged with the
 * method's arguments and rethrown. The class declares no fields of its own; conexaoRepository and
 * Logger are inherited from BaseHub.
 */
using Microsoft.AspNetCore.SignalR;
using FenteDex.Library.BaseObjects;
using FenteDex.MQ.Api.Interfaces;
using FenteDex.MQ.Api.Models.Portal;
using FenteDex.MQ.Api.Models.Portal.PortalClientes;
using FenteDex.MQ.Api.Models.PortalContador;

namespace FenteDex.MQ.Api.Hubs
{
    /// <summary>
    /// The service provider is only handed on to BaseHub. With IPortalContadorHub as the client
    /// type, Clients.Client(conId) exposes that interface's methods, and awaiting one waits for the
    /// chosen client to return a value.
    /// </summary>
    public class PortalContadorHub(IServiceProvider serviceprovider) : BaseHub<IPortalContadorHub>(serviceprovider)
    {
        /// <summary>
        /// Sent as the second key of every GetConnectionId lookup below, and forwarded to the
        /// client by CriarSolicitacaoAsync.
        /// </summary>
        public override string Tipo => "PCO";

        #region Notas fiscais

        /// <summary>
        /// Routes by access.AccessCompany and returns whatever ODataSource the client builds; the
        /// hub neither filters nor inspects it.
        /// </summary>
        public async Task<ODataSource<DocumentoFiscalDto>> GetFiscalsNotes(AccessBasePortal access)
        {
            // The lookup and the not-found throw both sit inside the try, so a company with no
            // connection is written to the error log as well as reported to the caller.
            try
            {
                Logger.Info($"Solicitação para obter as notas fiscais (2)!\nCNPJ: {access.AccessCompany}");
                // Example: if no connection is registered for the pair (AccessCompany, Tipo), this
                // yields null or empty, the client call is skipped, and the InvalidDataException
                // names that AccessCompany.
                var conId = conexaoRepository.GetConnectionId(access.AccessCompany, Tipo);
                if (!string.IsNullOrEmpty(conId))
                {
                    // Targets exactly one connection; the await lasts until that client answers or
                    // the invocation fails, and a failure surfaces here as an exception.
                    return await Clients.Client(conId).GetFiscalsNotes(access);
                }
                else
                    throw new InvalidDataException($"CNPJ não encontrado! (CNPJ:{access.AccessCompany})");
            }
            catch (Exception ex)
            {
                Logger.Error(ex, $"GetFiscalsNotes({access})");
                // A bare throw keeps the original exception and its stack trace, so the caller
                // sees the same InvalidDataException or client error that was logged.
                throw;
            }
        }

        /// <summary>
        /// Same routing as GetFiscalsNotes; the ids array is passed through untouched, so an empty
        /// or null array reaches the client as given.
        /// </summary>
        public async Task<IEnumerable<Invoice>> GetManyFiscalNoteById(AccessBasePortal access, long[] ids)
        {
            try
            {
                Logger.Info($"Solicitação para obter as notas fiscais (1)!\nCNPJ: {access.AccessCompany}");
                var conId = conexaoRepository.GetConnectionId(access.AccessCompany, Tipo);
                if (!string.IsNullOrEmpty(conId))
                {
                    return await Clients.Client(conId).GetManyFiscalNoteById(access, ids);
                }
                else
                    throw new InvalidDataException($"CNPJ não encontrado! (CNPJ:{access.AccessCompany})");
            }
            catch (Exception ex)
            {
                Logger.Error(ex, $"GetManyFiscalNoteDocByIdAsync({access}, {ids})");
                throw;
            }
        }

        #endregion

        #region Lmcs

        /// <summary>
        /// Routes by access.AccessCompany like the fiscal-note queries; only the client method
        /// called and the result type differ.
        /// </summary>
        public async Task<IEnumerable<Lmc>> GetLmcs(AccessBasePortal access)
        {
            try
            {
                Logger.Info($"Solicitação para obter as notas fiscais (2)!\nCNPJ: {access.AccessCompany}");
                var conId = conexaoRepository.GetConnectionId(access.AccessCompany, Tipo);
                if (!string.IsNullOrEmpty(conId))
                {
                    return await Clients.Client(conId).GetLmcs(access);
                }
                else
                    throw new InvalidDataException($"CNPJ não encontrado! (CNPJ:{access.AccessCompany})");
            }
            catch (Exception ex)
            {
                Logger.Error(ex, $"GetLmcAsync({access})");
                throw;
            }
        }

        /// <summary>
        /// Forwards the string id array as received; the hub neither validates the ids nor removes
        /// duplicates.
        /// </summary>
        public async Task<IEnumerable<Lmc>> GetManyLmcsByIds(AccessBasePortal access, string[] id)
        {
            try
            {
                Logger.Info($"Solicitação para obter as notas fiscais (1)!\nCNPJ: {access.AccessCompany}");
                var conId = conexaoRepository.GetConnectionId(access.AccessCompany, Tipo);
                if (!string.IsNullOrEmpty(conId))
                {
                    return await Clients.Client(conId).GetManyLmcsByIds(access, id);
                }
                else
                    throw new InvalidDataException($"CNPJ não encontrado! (CNPJ:{access.AccessCompany})");
            }
            catch (Exception ex)
            {
                Logger.Error(ex, $"GetManyLmcDocByIdAsync({access}, {id})");
                throw;
            }
        }
        #endregion

        #region Solicitação
        /// <summary>
        /// Método para criar uma solicitação de vinculo.
        /// </summary>
        /// <param name="portalUserId">id do usuário do cliente</param>
        /// <param name="userCode">id da pessoa vinculada</param>
        /// <param name="companyCnpj">CNPJ da empresa</param>
        /// <returns></returns>
        public async Task<SolicitationPortalDto> CriarSolicitacaoAsync(string portalUserId, string userCode, string companyCnpj)
        {
            // Routes by companyCnpj and, besides the three arguments, also sends this hub's Tipo
            // as a fourth argument to CriarSolicitacaoContadorAsync.
            try
            {
                Logger.Info($"Solicitação para gerar vinculo com a empresa!\nCNPJ: {companyCnpj}");
                var conId = conexaoRepository.GetConnectionId(companyCnpj, Tipo);
                if (!string.IsNullOrEmpty(conId))
                {
                    return await Clients.Client(conId).CriarSolicitacaoContadorAsync(portalUserId, userCode, companyCnpj, Tipo);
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
        /// Método para atualizar multiplas solicitações
        /// </summary>
        /// <param name="portalUserId"> id do usuário do cliente</param>
        /// <param name="solicitations">Dto de solicitação</param>
        /// <param name="portalContadorId">Id do portal de contador</param>
        /// <returns></returns>
        public async Task<bool> AtualizarSolicitacoesAsync(string portalUserId, SolicitationPortalDto[] solicitations, string portalContadorId)
        {
            // Here the connection is found by portalContadorId rather than a CNPJ, and
            // portalContadorId itself is not forwarded; the client receives only portalUserId and
            // the solicitations array.
            try
            {
                Logger.Info($"Solicitação para atualizar os dados das respectivas solicitações!\nPortalId: {portalContadorId}");
                var conId = conexaoRepository.GetConnectionId(portalContadorId, Tipo);
                if (!string.IsNullOrEmpty(conId))
                {
                    return await Clients.Client(conId).AtualizarSolicitacoesContadorAsync(portalUserId, solicitations);
                }
                else
                    throw new InvalidDataException($"PortalId não encontrado! (PortalId:{portalContadorId})");
            }
            catch (Exception ex)
            {
                Logger.Error(ex, $"AtualizarSolicitacoesAsync({portalUserId},{solicitations},{portalContadorId})");
                throw;
            }
        }

        /// <summary>
        /// Método para remover multiplas solicitações
        /// </summary>
        /// <param name="portalUserId">Id do usuário do cliente</param>
        /// <param name="companyCnpj">CNPJ da empresa</param>
        /// <param name="solicitationIds">Ids da solicitação.</param>
        /// <param name="portalContadorId">Id do portal de contador</param>
        /// <returns></returns>
        public async Task<bool> DeletarSolicitacoesAsync(string portalUserId, string companyCnpj, IEnumerable<Guid> solicitationIds, string portalContadorId)
        {
            // Routes by companyCnpj but forwards portalContadorId instead of the CNPJ, so the
            // receiving client gets the user id, the solicitation ids and the portal id.
            try
            {
                Logger.Info($"Solicitação para excluir as solicitações do usuário!\nCNPJ: {companyCnpj}");
                var conId = conexaoRepository.GetConnectionId(companyCnpj, Tipo);
                if (!string.IsNullOrEmpty(conId))
                {
                    return await Clients.Client(conId).DeletarSolicitacoesContadorAsync(portalUserId, solicitationIds, portalContadorId);
                }
                else
                    throw new InvalidDataException($"CNPJ não encontrado! (CNPJ:{companyCnpj})");
            }
            catch (Exception ex)
            {
                Logger.Error(ex, $"DeletarSolicitacoesAsync({portalUserId},{companyCnpj}{solicitationIds},{portalContadorId})");
                throw;
            }
        }
        #endregion

        #region Sped Contabil
        /// <summary>
        /// Same pattern as GetLmcs, returning Sped Contabil records from the client found through
        /// access.AccessCompany.
        /// </summary>
        public async Task<IEnumerable<SpedContabil>> GetSpedContabils(AccessBasePortal access)
        {
            try
            {
                Logger.Info($"Solicitação para obter as notas fiscais (2)!\nCNPJ: {access.AccessCompany}");
                var conId = conexaoRepository.GetConnectionId(access.AccessCompany, Tipo);
                if (!string.IsNullOrEmpty(conId))
                {
                    return await Clients.Client(conId).GetSpedContabils(access);
                }
                else
                    throw new InvalidDataException($"CNPJ não encontrado! (CNPJ:{access.AccessCompany})");
            }
            catch (Exception ex)
            {
                Logger.Error(ex, $"GetSpedContabilAsync({access})");
                throw;
            }
        }

        /// <summary>
        /// Ids are strings here, unlike the long ids of GetManyFiscalNoteById; the array goes to
        /// the client unchanged.
        /// </summary>
        public async Task<IEnumerable<SpedContabil>> GetManySpedContabilById(AccessBasePortal access, string[] id)
        {
            try
            {
                Logger.Info($"Solicitação para obter as notas fiscais (1)!\nCNPJ: {access.AccessCompany}");
                var conId = conexaoRepository.GetConnectionId(access.AccessCompany, Tipo);
                if (!string.IsNullOrEmpty(conId))
                {
                    return await Clients.Client(conId).GetManySpedContabilById(access, id);
                }
                else
                    throw new InvalidDataException($"CNPJ não encontrado! (CNPJ:{access.AccessCompany})");
            }
            catch (Exception ex)
            {
                Logger.Error(ex, $"GetManySpedContabilDocByIdAsync({access}, {id})");
                throw;
            }
        }
        #endregion

        #region Sped Fiscal
        /// <summary>
        /// Same routing by access.AccessCompany, returning the client's Sped Fiscal records.
        /// </summary>
        public async Task<IEnumerable<SpedFiscal>> GetSpedFiscals(AccessBasePortal access)
        {
            try
            {
                Logger.Info($"Solicitação para obter as notas fiscais (2)!\nCNPJ: {access.AccessCompany}");
                var conId = conexaoRepository.GetConnectionId(access.AccessCompany, Tipo);
                if (!string.IsNullOrEmpty(conId))
                {
                    return await Clients.Client(conId).GetSpedFiscals(access);
                }
                else
                    throw new InvalidDataException($"CNPJ não encontrado! (CNPJ:{access.AccessCompany})");
            }
            catch (Exception ex)
            {
                Logger.Error(ex, $"GetSpedFiscalAsync({access})");
                throw;
            }
        }

        /// <summary>
        /// Forwards the string id array unchanged to the company's client and returns its matching
        /// Sped Fiscal records.
        /// </summary>
        public async Task<IEnumerable<SpedFiscal>> GetManySpedFiscalById(AccessBasePortal access, string[] id)
        {
            try
            {
                Logger.Info($"Solicitação para obter as notas fiscais (1)!\nCNPJ: {access.AccessCompany}");
                var conId = conexaoRepository.GetConnectionId(access.AccessCompany, Tipo);
                if (!string.IsNullOrEmpty(conId))
                {
                    return await Clients.Client(conId).GetManySpedFiscalById(access, id);
                }
                else
                    throw new InvalidDataException($"CNPJ não encontrado! (CNPJ:{access.AccessCompany})");
            }
            catch (Exception ex)
            {
                Logger.Error(ex, $"GetManySpedFiscalDocByIdAsync({access}, {id})");
                throw;
            }
        }
        #endregion

    }
}
