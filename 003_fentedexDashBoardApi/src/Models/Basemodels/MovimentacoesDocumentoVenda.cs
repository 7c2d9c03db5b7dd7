/*
 * Maps one document of the dvs01_movimentacoesdocumentodevenda MongoDB collection to a class read
 * through EF Core and the MongoDB driver. Each document carries header values of a sale document:
 * DocId, date, situation and type. It also holds one payment line under the Pagamento_ properties
 * and one item line under the Item_ properties. Ids and names of the client, company, operator,
 * seller and transaction sit alongside them. BsonElement gives each stored name and
 * BsonRepresentation its BSON type.
 */
namespace FenteDex.DashBoard.Api.Models.Basemodels;

using FenteDex.Library.BaseObjects;

using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.EntityFrameworkCore;

using System;

/// <summary>
/// The collection name is set here and does not depend on the class name.
/// </summary>
[Collection("dvs01_movimentacoesdocumentodevenda")]
public class MovimentacoesDocumentoVenda : EntityBase
{
    /// <summary>
    /// In this collection _id is stored as a BSON string rather than an ObjectId, and it is a
    /// separate value from DocId.
    /// </summary>
    [BsonId]
	[BsonRepresentation(BsonType.String)]
	public string Id { get; set; }

    /// <summary>
    /// DocId is its own element and not the _id, so several documents can share one DocId, each
    /// with different Item_ and Pagamento_ values.
    /// </summary>
    [BsonRepresentation(BsonType.Int64)]
    [BsonElement("dvs01_id")]
	public long DocId { get; set; }

    /// <summary>
    /// The nullable ids read back as null when the stored element is null or absent. The
    /// non-nullable int and long properties below fall back to 0 when their element is absent.
    /// </summary>
    [BsonRepresentation(BsonType.Int64)]
    [BsonElement("fin05_id")]
	public long? CaixaId { get; set; }

    [BsonRepresentation(BsonType.Int64)]
    [BsonElement("ent01_clienteid")]
	public long? ClienteId { get; set; }

    [BsonRepresentation(BsonType.String)]
    [BsonElement("ent01_clientedoc")]
	public string ClienteDoc { get; set; }

    [BsonRepresentation(BsonType.String)]
    [BsonElement("ent01_clientenome")]
	public string ClienteNome { get; set; }

    [BsonRepresentation(BsonType.String)]
    [BsonElement("ent01_empresaid")]
	public string EmpresaId { get; set; }

    [BsonRepresentation(BsonType.String)]
    [BsonElement("ent01_empresaalias")]
	public string EmpresaAlias { get; set; }

    [BsonRepresentation(BsonType.String)]
    [BsonElement("ent01_empresanome")]
	public string EmpresaNome { get; set; }

    [BsonRepresentation(BsonType.String)]
    [BsonElement("ent01_empresarazaosocial")]
	public string EmpresaRazaoSocial { get; set; }

    [BsonRepresentation(BsonType.Int32)]
    [BsonElement("dvs03_id")]
	public int Pagamento_Id { get; set; }

    [BsonRepresentation(BsonType.String)]
    [BsonElement("aux10_id")]
	public string Pagamento_DocInfo_Id { get; set; }

    [BsonRepresentation(BsonType.String)]
    [BsonElement("aux10_nome")]
	public string Pagamento_DocInfo_Nome { get; set; }

    [BsonRepresentation(BsonType.String)]
    [BsonElement("dvs03_infoadicional")]
	public string Pagamento_InfoAdicional { get; set; }

    /// <summary>
    /// This is the amount of the single payment line carried by the document, stored as Decimal128
    /// so cents are kept exactly.
    /// </summary>
    [BsonRepresentation(BsonType.Decimal128)]
    [BsonElement("dvs03_docinfovalor")]
	public decimal Pagamento_DocInfo_Valor { get; set; }

    [BsonRepresentation(BsonType.DateTime)]
    [BsonElement("dvs01_datamovimento")]
	public DateTime DataMovimento { get; set; }

    [BsonRepresentation(BsonType.Int32)]
    [BsonElement("dvs02_id")]
	public int Item_Id { get; set; }

    [BsonRepresentation(BsonType.Int64)]
    [BsonElement("cmb06_id")]
	public long? Item_Abastecimento { get; set; }

    /// <summary>
    /// This is a plain bool, so an absent element reads as false, the same as a stored false.
    /// </summary>
    [BsonRepresentation(BsonType.Boolean)]
    [BsonElement("cmb06_ismanual")]
	public bool Item_Abastecimento_IsManual { get; set; }

    [BsonRepresentation(BsonType.Int64)]
    [BsonElement("dvs02_produtoid")]
	public long Item_ProdutoId { get; set; }

    [BsonRepresentation(BsonType.String)]
    [BsonElement("dvs02_produto_tipo")]
	public string Item_Produto_Tipo { get; set; }

    [BsonRepresentation(BsonType.String)]
    [BsonElement("dvs02_produto_grupo")]
	public string Item_Produto_Grupo { get; set; }

    [BsonRepresentation(BsonType.String)]
    [BsonElement("dvs02_produto_subgrupo")]
	public string Item_Produto_SubGrupo { get; set; }

    [BsonRepresentation(BsonType.String)]
    [BsonElement("dvs02_produtonome")]
	public string Item_ProdutoNome { get; set; }

    [BsonRepresentation(BsonType.String)]
    [BsonElement("dvs02_produtounidade")]
	public string Item_ProdutoUnidade { get; set; }

    /// <summary>
    /// The quantity and the money fields after it are Decimal128, which keeps exact decimal digits.
    /// Totals summed from them therefore pick up no binary rounding.
    /// </summary>
    [BsonRepresentation(BsonType.Decimal128)]
    [BsonElement("dvs02_produtoqtde")]
	public decimal Item_ProdutoQtde { get; set; }

    [BsonRepresentation(BsonType.Decimal128)]
    [BsonElement("dvs02_produtovaloracrescimo")]
	public decimal Item_ProdutoValorAcrescimo { get; set; }

    [BsonRepresentation(BsonType.Decimal128)]
    [BsonElement("dvs02_produtovalordesconto")]
	public decimal Item_ProdutoValorDesconto { get; set; }

    [BsonRepresentation(BsonType.Decimal128)]
    [BsonElement("dvs02_produtovalorcusto")]
	public decimal Item_ProdutoValorCusto { get; set; }

    [BsonRepresentation(BsonType.Decimal128)]
    [BsonElement("dvs02_produtovalorunitario")]
	public decimal Item_ProdutoValorUnitario { get; set; }

    [BsonRepresentation(BsonType.Decimal128)]
    [BsonElement("dvs02_produtovalortotal")]
	public decimal Item_ProdutoValorTotal { get; set; }

    [BsonRepresentation(BsonType.Int64)]
    [BsonElement("dfe01_id")]
	public long? DocumentoFiscalId { get; set; }

    [BsonRepresentation(BsonType.String)]
    [BsonElement("ent01_operadorid")]
	public string OperadorId { get; set; }

    [BsonRepresentation(BsonType.String)]
    [BsonElement("ent01_operadordoc")]
	public string OperadorDoc { get; set; }

    [BsonRepresentation(BsonType.String)]
    [BsonElement("ent01_operadornome")]
	public string OperadorNome { get; set; }

    /// <summary>
    /// Situacao is an Int32 here, while the account-movement model stores its Situacao as a string.
    /// Filters must use the type that belongs to this collection.
    /// </summary>
    [BsonRepresentation(BsonType.Int32)]
    [BsonElement("dvs01_situacao")]
	public int Situacao { get; set; }

    [BsonRepresentation(BsonType.String)]
    [BsonElement("dvs01_tipo")]
	public string Tipo { get; set; }

    [BsonRepresentation(BsonType.String)]
    [BsonElement("dvs01_tiponome")]
	public string TipoNome { get; set; }

    [BsonRepresentation(BsonType.String)]
    [BsonElement("sis06_id")]
	public string TransacaoId { get; set; }

    /// <summary>
    /// The capital N must match the stored element name exactly, since MongoDB element names are
    /// case-sensitive.
    /// </summary>
    [BsonRepresentation(BsonType.String)]
    [BsonElement("sis06_Nome")]
	public string TransacaoNome { get; set; }

    [BsonRepresentation(BsonType.String)]
    [BsonElement("ent01_vendedorid")]
	public string VendedorId { get; set; }

    [BsonRepresentation(BsonType.String)]
    [BsonElement("ent01_vendedordoc")]
	public string VendedorDoc { get; set; }

    [BsonRepresentation(BsonType.String)]
    [BsonElement("ent01_vendedornome")]
	public string VendedorNome { get; set; }

    /// <summary>
    /// The driver and EF Core create instances through this parameterless constructor and then
    /// assign each mapped property.
    /// </summary>
    public MovimentacoesDocumentoVenda() {
    }
}
