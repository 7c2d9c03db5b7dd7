/*
 * Declares the asynchronous contract for an accountant portal hub. It lists and batch-fetches
 * fiscal notes, LMC records and SPED fiscal and accounting files for a portal access. It also
 * creates, updates and deletes accountant solicitations for a portal user.
 */
using FenteDex.Library.BaseObjects;
using FenteDex.MQ.Api.Models.Portal;
using FenteDex.MQ.Api.Models.Portal.PortalClientes;
using FenteDex.MQ.Api.Models.PortalContador;

namespace FenteDex.MQ.Api.Interfaces;

public interface IPortalContadorHub
{

    #region Fiscal notes

    /// <summary>
    /// Unlike the other listing calls, this returns an OData source of DTOs rather than a nullable
    /// collection.
    /// </summary>
    Task<ODataSource<DocumentoFiscalDto>> GetFiscalsNotes(AccessBasePortal access);
    /// <summary>
    /// Fiscal notes are looked up by numeric ids, while the other batch lookups take string ids.
    /// </summary>
    Task<IEnumerable<Invoice>?> GetManyFiscalNoteById(AccessBasePortal access, long[] ids);

    #endregion

    #region LMC

    Task<IEnumerable<Lmc>?> GetLmcs(AccessBasePortal access);
    Task<IEnumerable<Lmc>?> GetManyLmcsByIds(AccessBasePortal access, string[] id);

    #endregion

    #region Solicitations

    /// <summary>
    /// Solicitation calls take raw user and company identifiers instead of an AccessBasePortal.
    /// </summary>
    Task<SolicitationPortalDto> CriarSolicitacaoContadorAsync(string portalUserId, string userCode, string companyCnpj, string type);

    Task<bool> AtualizarSolicitacoesContadorAsync(string portalUserId, SolicitationPortalDto[] solicitations);

    Task<bool> DeletarSolicitacoesContadorAsync(string portalUserId, IEnumerable<Guid> solicitationIds, string portalClientId);

    #endregion

    #region Sped fiscal

    Task<IEnumerable<SpedFiscal>?> GetSpedFiscals(AccessBasePortal access);
    Task<IEnumerable<SpedFiscal>?> GetManySpedFiscalById(AccessBasePortal access, string[] id);

    #endregion

    #region Sped Contabil

    Task<IEnumerable<SpedContabil>?> GetSpedContabils(AccessBasePortal access);
    Task<IEnumerable<SpedContabil>?> GetManySpedContabilById(AccessBasePortal access, string[] id);

    #endregion

}
