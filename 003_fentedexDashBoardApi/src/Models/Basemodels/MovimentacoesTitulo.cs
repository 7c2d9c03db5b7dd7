using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.EntityFrameworkCore;
using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.DashBoard.Api.Models.Basemodels;

/// <summary>
/// Maps to the "fin03_movimentacoestitulo" collection, and each property reads and writes the
/// element named in its BsonElement attribute, so C# properties can be renamed freely but changing
/// an element string stops existing documents from loading into that property. The key is stored as
/// a BSON Int64, not an ObjectId. Valor uses Decimal128 so amounts keep decimal precision instead
/// of passing through a double. Dates are BSON DateTime values, which hold only whole milliseconds,
/// so finer ticks are lost on a round trip. When a document lacks an element, its property keeps
/// the C# default: null for the nullable members, DateTime.MinValue for DataMovimento and 0 for
/// Valor.
/// </summary>
[Collection("fin03_movimentacoestitulo")]
public class MovimentacoesTitulo : EntityBase
{
    /// <summary><para>Campo: <c>Id</c></para>
    /// <para>Column: <c>fin03_id</c></para>
    /// <para>Type: <c>long</c></para>
    /// <para>Keys: PK</para></summary> 
    [BsonId]
    [BsonRepresentation(BsonType.Int64)]
    public long Id { get; set; }

    /// <summary><para>Campo: <c>DataMovimento</c></para>
    /// <para>Column: <c>fin03_datamovimento</c></para>
    /// <para>Type: <c>System.DateTime</c></para>
    /// <para>Keys: </para></summary>
    [BsonElement("fin03_datamovimento")]
    [BsonRepresentation(BsonType.DateTime)]
    public DateTime DataMovimento { get; set; }

    /// <summary><para>Campo: <c>DataCompensacao</c></para>
    /// <para>Column: <c>fin03_datacompensacao</c></para>
    /// <para>Type: <c>?System.DateTime?</c></para>
    /// <para>Keys: </para></summary>
    [BsonElement("fin03_datacompensacao")]
    [BsonRepresentation(BsonType.DateTime)]
    public DateTime? DataCompensacao { get; set; }

    /// <summary><para>Campo: <c>DataVencimento</c></para>
    /// <para>Column: <c>fin03_datavencimento</c></para>
    /// <para>Type: <c>?System.DateTime?</c></para>
    /// <para>Keys: </para></summary>
    [BsonElement("fin03_datavencimento")]
    [BsonRepresentation(BsonType.DateTime)]
    public DateTime? DataVencimento { get; set; }

    /// <summary><para>Campo: <c>DocInfo_Id</c></para>
    /// <para>Column: <c>aux10_id</c></para>
    /// <para>Type: <c>?string?</c></para>
    /// <para>Keys: </para></summary>
    [BsonElement("aux10_id")]
    [BsonRepresentation(BsonType.String)]
    public string? DocInfo_Id { get; set; }

    /// <summary><para>Campo: <c>DocInfo_Nome</c></para>
    /// <para>Column: <c>aux10_nome</c></para>
    /// <para>Type: <c>?string?</c></para>
    /// <para>Keys: </para></summary>
    [BsonElement("aux10_nome")]
    [BsonRepresentation(BsonType.String)]
    public string? DocInfo_Nome { get; set; }

    /// <summary><para>Campo: <c>DocInfo_InfoAdicional</c></para>
    /// <para>Column: <c>fin03_infoadicional</c></para>
    /// <para>Type: <c>?string?</c></para>
    /// <para>Keys: </para></summary>
    [BsonElement("fin03_infoadicional")]
    [BsonRepresentation(BsonType.String)]
    public string? DocInfo_InfoAdicional { get; set; }

    /// <summary><para>Campo: <c>EmpresaId</c></para>
    /// <para>Column: <c>ent01_empresaid</c></para>
    /// <para>Type: <c>?string?</c></para>
    /// <para>Keys: </para></summary>
    [BsonElement("ent01_empresaid")]
    [BsonRepresentation(BsonType.String)]
    public string? EmpresaId { get; set; }

    /// <summary><para>Campo: <c>EmpresaAlias</c></para>
    /// <para>Column: <c>ent01_empresaalias</c></para>
    /// <para>Type: <c>?string?</c></para>
    /// <para>Keys: </para></summary>
    [BsonElement("ent01_empresaalias")]
    [BsonRepresentation(BsonType.String)]
    public string? EmpresaAlias { get; set; }

    /// <summary><para>Campo: <c>EmpresaNome</c></para>
    /// <para>Column: <c>ent01_empresanome</c></para>
    /// <para>Type: <c>?string?</c></para>
    /// <para>Keys: </para></summary>
    [BsonElement("ent01_empresanome")]
    [BsonRepresentation(BsonType.String)]
    public string? EmpresaNome { get; set; }

    /// <summary><para>Campo: <c>EmpresaRazaoSocial</c></para>
    /// <para>Column: <c>ent01_empresarazaosocial</c></para>
    /// <para>Type: <c>?string?</c></para>
    /// <para>Keys: </para></summary>
    [BsonElement("ent01_empresarazaosocial")]
    [BsonRepresentation(BsonType.String)]
    public string? EmpresaRazaoSocial { get; set; }

    /// <summary><para>Campo: <c>EntidadeId</c></para>
    /// <para>Column: <c>ent01_entidadeid</c></para>
    /// <para>Type: <c>?string?</c></para>
    /// <para>Keys: </para></summary>
    [BsonElement("ent01_entidadeid")]
    [BsonRepresentation(BsonType.String)]
    public string? EntidadeId { get; set; }

    /// <summary><para>Campo: <c>EntidadeNome</c></para>
    /// <para>Column: <c>ent01_entidadenome</c></para>
    /// <para>Type: <c>?string?</c></para>
    /// <para>Keys: </para></summary>
    [BsonElement("ent01_entidadenome")]
    [BsonRepresentation(BsonType.String)]
    public string? EntidadeNome { get; set; }

    /// <summary><para>Campo: <c>EntidadeRazaoSocial</c></para>
    /// <para>Column: <c>ent01_entidaderazaosocial</c></para>
    /// <para>Type: <c>?string?</c></para>
    /// <para>Keys: </para></summary>
    [BsonElement("ent01_entidaderazaosocial")]
    [BsonRepresentation(BsonType.String)]
    public string? EntidadeRazaoSocial { get; set; }

    /// <summary><para>Campo: <c>Historico</c></para>
    /// <para>Column: <c>fin03_historico</c></para>
    /// <para>Type: <c>?string?</c></para>
    /// <para>Keys: </para></summary>
    [BsonElement("fin03_historico")]
    [BsonRepresentation(BsonType.String)]
    public string Historico { get; set; }

    /// <summary><para>Campo: <c>Situacao</c></para>
    /// <para>Column: <c>fin03_situacao</c></para>
    /// <para>Type: <c>?string?</c></para>
    /// <para>Keys: </para></summary>
    [BsonElement("fin03_situacao")]
    [BsonRepresentation(BsonType.String)]
    public string Situacao { get; set; }

    /// <summary><para>Campo: <c>Tipo</c></para>
    /// <para>Column: <c>fin03_tipo</c></para>
    /// <para>Type: <c>?string?</c></para>
    /// <para>Keys: </para></summary>
    [BsonElement("fin03_tipo")]
    [BsonRepresentation(BsonType.String)]
    public string Tipo { get; set; }

    /// <summary><para>Campo: <c>TransacaoId</c></para>
    /// <para>Column: <c>sis06_id</c></para>
    /// <para>Type: <c>?string?</c></para>
    /// <para>Keys: </para></summary>
    [BsonElement("sis06_id")]
    [BsonRepresentation(BsonType.String)]
    public string? TransacaoId { get; set; }

    /// <summary><para>Campo: <c>TransacaoNome</c></para>
    /// <para>Column: <c>sis06_Nome</c></para>
    /// <para>Type: <c>?string?</c></para>
    /// <para>Keys: </para></summary>
    [BsonElement("sis06_Nome")]
    [BsonRepresentation(BsonType.String)]
    public string? TransacaoNome { get; set; }

    /// <summary><para>Campo: <c>Valor</c></para>
    /// <para>Column: <c>fin03_valor</c></para>
    /// <para>Type: <c>decimal</c></para>
    /// <para>Keys: </para></summary>
    [BsonElement("fin03_valor")]
    [BsonRepresentation(BsonType.Decimal128)]
    public decimal Valor { get; set; }

}
