/*
 * Maps one document of the fin09_movimentacoescontacorrente MongoDB collection to a class used
 * with EF Core and the MongoDB driver. Each BsonElement attribute gives the stored element name,
 * which can differ from the property name: Banco, for example, reads aux09_id. BsonRepresentation
 * fixes the BSON type of each element. Ids and names for the bank, document info, company and
 * transaction are held side by side in the same document.
 */
namespace FenteDex.DashBoard.Api.Models.Basemodels;

using FenteDex.Library.BaseObjects;

using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.EntityFrameworkCore;

using System;

/// <summary>
/// The collection name comes from this attribute, not from the class name, so renaming the class
/// leaves the mapping unchanged.
/// </summary>
[Collection("fin09_movimentacoescontacorrente")]
public class MovimentacoesContaCorrente : EntityBase
{
    [BsonId]
	[BsonRepresentation(BsonType.Int64)]
	public long Id { get; set; }

    [BsonRepresentation(BsonType.String)]
    [BsonElement("fin07_agencia")]
	public string Agencia { get; set; }

    [BsonRepresentation(BsonType.String)]
    [BsonElement("aux09_id")]
	public string Banco { get; set; }

    [BsonRepresentation(BsonType.String)]
    [BsonElement("aux09_nome")]
	public string BancoNome { get; set; }

    [BsonRepresentation(BsonType.String)]
    [BsonElement("fin07_conta")]
	public string Conta { get; set; }

    /// <summary>
    /// BSON dates hold milliseconds since the Unix epoch, so finer DateTime ticks are lost on a
    /// write and read.
    /// </summary>
    [BsonRepresentation(BsonType.DateTime)]
    [BsonElement("fin09_datamovimento")]
	public DateTime DataMovimento { get; set; }

    /// <summary>
    /// Nullable, so a null or absent compensation date reads back as null instead of failing.
    /// </summary>
    [BsonRepresentation(BsonType.DateTime)]
    [BsonElement("fin09_datacompensacao")]
	public DateTime? DataCompensacao { get; set; }

    [BsonRepresentation(BsonType.String)]
    [BsonElement("aux10_id")]
	public string DocInfo_Id { get; set; }

    [BsonRepresentation(BsonType.String)]
    [BsonElement("aux10_nome")]
	public string DocInfo_Nome { get; set; }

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

    [BsonRepresentation(BsonType.String)]
    [BsonElement("fin09_historico")]
	public string Historico { get; set; }

    [BsonRepresentation(BsonType.String)]
    [BsonElement("fin09_situacao")]
	public string Situacao { get; set; }

    [BsonRepresentation(BsonType.String)]
    [BsonElement("fin09_tipo")]
	public string Tipo { get; set; }

    [BsonRepresentation(BsonType.String)]
    [BsonElement("sis06_id")]
	public string TransacaoId { get; set; }

    /// <summary>
    /// MongoDB element names are case-sensitive, so the capital N in sis06_Nome must match the
    /// stored documents exactly.
    /// </summary>
    [BsonRepresentation(BsonType.String)]
    [BsonElement("sis06_Nome")]
	public string TransacaoNome { get; set; }

    /// <summary>
    /// Decimal128 keeps decimal digits exactly, unlike a double. A stored value outside the range
    /// of decimal cannot be read into this property.
    /// </summary>
    [BsonRepresentation(BsonType.Decimal128)]
    [BsonElement("fin09_valor")]
	public decimal Valor { get; set; }

    public MovimentacoesContaCorrente() {
    }
}
