/*
 * Maps one document of the das01_movimentacoessaldo MongoDB collection to a class used with EF
 * Core and the MongoDB driver. Each document is a dated, typed entry for a company, with a
 * description, an IdRef and three Decimal128 amounts: Previsao, Valor and ValorParametro.
 */
namespace FenteDex.DashBoard.Api.Models.Basemodels;

using FenteDex.Library.BaseObjects;

using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.EntityFrameworkCore;

using System;

[Collection("das01_movimentacoessaldo")]
public class MovimentacoesSaldo : EntityBase
{
    /// <summary>
    /// Here _id is stored as a BSON string rather than an ObjectId.
    /// </summary>
    [BsonId]
	[BsonRepresentation(BsonType.String)]
	public string Id { get; set; }

    [BsonRepresentation(BsonType.DateTime)]
    [BsonElement("das01_data")]
	public DateTime Data { get; set; }

    [BsonRepresentation(BsonType.String)]
    [BsonElement("das01_descricao")]
	public string Descricao { get; set; }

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

    /// <summary>
    /// The stored name das01_idRef has a capital R. MongoDB element names are case-sensitive, so it
    /// must match exactly.
    /// </summary>
    [BsonRepresentation(BsonType.String)]
    [BsonElement("das01_idRef")]
	public string IdRef { get; set; }

    [BsonRepresentation(BsonType.Decimal128)]
    [BsonElement("das01_previsao")]
	public decimal Previsao { get; set; }

    [BsonRepresentation(BsonType.String)]
    [BsonElement("das01_tipo")]
	public string Tipo { get; set; }

    /// <summary>
    /// Decimal128 keeps the decimal digits of the amounts exactly, and an absent amount element
    /// reads back as 0.
    /// </summary>
    [BsonRepresentation(BsonType.Decimal128)]
    [BsonElement("das01_valor")]
	public decimal Valor { get; set; }

    [BsonRepresentation(BsonType.Decimal128)]
    [BsonElement("das01_valorparametro")]
	public decimal ValorParametro { get; set; }

    public MovimentacoesSaldo() {
    }
}
