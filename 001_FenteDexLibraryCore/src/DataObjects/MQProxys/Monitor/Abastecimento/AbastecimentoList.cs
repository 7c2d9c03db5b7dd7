/*
 * Row type for Abastecimento lists; as a ListBase subclass it can serve as TList in ODataSource
 * and TreeGridDataSource. It carries both a numeric AbsId and a string Id, together with bico,
 * product, seller, cliente and document data.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.Library.DataObjects.MQProxys.Monitor;

public class AbastecimentoList : ListBase
{
    public long AbsId { get; set; }
    public string? Id { get; set; }
    public string? BicoCodigo { get; set; }
    public string? BicoDescricao { get; set; }
    public string? BicoEncerranteAnterior { get; set; }
    public string? BicoId { get; set; }
    public string? BicoNumero { get; set; }
    public string? CodigoVenda { get; set; }
    public DateTime DataMovimento { get; set; }
    public string? Descricao { get; set; }
    public long DocumentoVendaId { get; set; }
    /// <summary>
    /// Diferenca, QuantidadeDiferenca and ValorDiferenca are plain stored values; nothing here
    /// computes them from the encerrante or quantity fields.
    /// </summary>
    public double Diferenca { get; set; }
    public Guid EmpresaId { get; set; }
    /// <summary>
    /// EncerranteDiferente is set by whatever fills the row; it is not derived from
    /// EncerranteInicial and EncerranteFinal.
    /// </summary>
    public bool EncerranteDiferente { get; set; }
    public double EncerranteInicial { get; set; }
    public double EncerranteFinal { get; set; }
    public string? EntidadeCpf { get; set; }
    public string? EntidadeNome { get; set; }
    public int EscalaQuantidade { get; set; }
    public int EscalaValorUnitario { get; set; }
    public string? Frentista { get; set; }
    public string? IdentFid1 { get; set; }
    public string? IdentFid2 { get; set; }
    public string? Matricula { get; set; }
    public Guid MonitorId { get; set; }
    public bool PrecoPersonalizado { get; set; }
    public string? ProdutoCodigo { get; set; }
    public int ProdutoId { get; set; }
    public string? ProdutoNome { get; set; }
    public double Quantidade { get; set; }
    public double QuantidadeBaixada { get; set; }
    public double QuantidadeDiferenca { get; set; }
    public string? Status { get; set; }
    public string? StrFull { get; set; }
    public string? Tanque { get; set; }
    public string? TipoUso { get; set; }
    public double TotalDocumento { get; set; }
    public double ValorBaixado { get; set; }
    public double ValorDiferenca { get; set; }
    public double ValorInformado { get; set; }
    public double ValorNegociacao { get; set; }
    public double ValorTotal { get; set; }
    /// <summary>
    /// ValorUnitario and ValorUnitarioOriginal are separate fields, so both prices travel with the
    /// row.
    /// </summary>
    public double ValorUnitario { get; set; }
    public double ValorUnitarioOriginal { get; set; }
    public string? VendedorId { get; set; }
    public string? VendedorNome { get; set; }
    public string? VinculoInfo { get; set; }
}
