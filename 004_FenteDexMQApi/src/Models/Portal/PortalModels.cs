namespace FenteDex.MQ.Api.Models.Portal;

/// <summary>
/// dados de acesso do portal; AccessCompany é o CNPJ da empresa conectada
/// </summary>
public class AccessBasePortal
{
    public string? Id { get; set; }
    public string? AccessCompany { get; set; }
    public string? AccessIdentifier { get; set; }
    public string? AccessKey { get; set; }
    public string? AccessUser { get; set; }
}

/// <summary>
/// documento fiscal
/// </summary>
public class Invoice
{
    /// <summary>
    /// Long, as GetManyFiscalNoteById takes long ids.
    /// </summary>
    public long Id { get; set; }
}

/// <summary>
/// solicitação de vínculo do usuário do portal com a empresa
/// </summary>
public class SolicitationPortalDto
{
    public Guid Id { get; set; }
    public string? PortalUserId { get; set; }
    public string? PortalClientId { get; set; }
    public string? UserCode { get; set; }
    public string? CompanyCnpj { get; set; }
    public string? Type { get; set; }
    /// <summary>
    /// An unset Status holds the enum's zero value rather than no value.
    /// </summary>
    public LinkStatusEnum Status { get; set; }
}
