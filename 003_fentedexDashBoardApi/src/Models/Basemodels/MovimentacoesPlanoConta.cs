/*
 * Maps one document of the fin14_movimentacoesplanoconta MongoDB collection to a class used with
 * EF Core and the MongoDB driver. Each document is a dated entry tied to the item named by PcId
 * and PcDescricao, with company and transaction ids and names alongside. BsonElement attributes
 * give the stored names, and BsonRepresentation gives the BSON types.
 */
namespace FenteDex.DashBoard.Api.Models.Basemodels;

using FenteDex.Library.BaseObjects;

using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.EntityFrameworkCore;

using System;

[Collection("fin14_movimentacoesplanoconta")]
public class MovimentacoesPlanoConta : EntityBase
{
    [BsonId]
	[BsonRepresentation(BsonType.Int64)]
	public long Id { get; set; }

    /// <summary>
    /// Anterior and Partida are plain bools, so an absent element reads as false.
    /// </summary>
    [BsonRepresentation(BsonType.Boolean)]
    [BsonElement("fin14_anterior")]
	public bool Anterior { get; set; }

    /// <summary>
    /// A BSON date keeps millisecond precision only, so finer ticks are dropped when stored.
    /// </summary>
    [BsonRepresentation(BsonType.DateTime)]
    [BsonElement("fin14_data")]
	public DateTime Data { get; set; }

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
    [BsonElement("fin14_historico")]
	public string Historico { get; set; }

    [BsonRepresentation(BsonType.Boolean)]
    [BsonElement("fin14_partida")]
	public bool Partida { get; set; }

    [BsonRepresentation(BsonType.String)]
    [BsonElement("tip14_id")]
	public string PcId { get; set; }

    [BsonRepresentation(BsonType.String)]
    [BsonElement("tip14_descricao")]
	public string PcDescricao { get; set; }

    [BsonRepresentation(BsonType.String)]
    [BsonElement("fin14_tipo")]
	public string Tipo { get; set; }

    [BsonRepresentation(BsonType.String)]
    [BsonElement("sis06_id")]
	public string TransacaoId { get; set; }

    [BsonRepresentation(BsonType.String)]
    [BsonElement("sis06_Nome")]
	public string TransacaoNome { get; set; }

    /// <summary>
    /// Valor is read from the element fin17_valor, while the other entry fields use the fin14_
    /// prefix. A query on this amount must therefore name fin17_valor.
    /// </summary>
    [BsonRepresentation(BsonType.Decimal128)]
    [BsonElement("fin17_valor")]
	public decimal Valor { get; set; }

    public MovimentacoesPlanoConta() {
    }
}
