/*
 * Plain data shapes for PortalContador; only DocumentoFiscalDto derives from ListBase, the others
 * carry just a string Id.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.MQ.Api.Models.PortalContador;

public class DocumentoFiscalDto : ListBase
{
    public long Id { get; set; }
}

public class Lmc
{
    public string? Id { get; set; }
}

public class SpedFiscal
{
    public string? Id { get; set; }
}

public class SpedContabil
{
    public string? Id { get; set; }
}
