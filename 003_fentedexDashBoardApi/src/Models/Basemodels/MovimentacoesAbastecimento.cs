using FenteDex.Library.BaseObjects;
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.EntityFrameworkCore;
using System;

namespace FenteDex.DashBoard.Api.Models.Basemodels
{
    /// <summary>
    /// Contém todos os detalhes do abastecimento, por bico
    /// </summary>
    [Collection("cmb06_movimentacoesabastecimento")]
    public class MovimentacoesAbastecimento : EntityBase
    {
        /// <summary>
        /// The key is a 64-bit integer, while the bico, bomba and empresa references are strings.
        /// Money and quantity fields use Decimal128, which round-trips a C# decimal without the
        /// rounding a BSON double would add. DataMovimento is a BSON DateTime, which holds
        /// milliseconds since the epoch in UTC, so finer precision is lost on save.
        /// </summary>
        [BsonId , BsonRepresentation(BsonType.Int64)]
        public Int64 Id { get; set; }
        /// <summary>
        /// Identificador do bico que foi utilizado para bombeamento de produtos
        /// </summary>
        [BsonElement("cmb02_bicoid") , BsonRepresentation(BsonType.String)]
        public string BicoId { get; set; }

        /// <summary>
        /// Identificador da bomba que foi utilizado para bombeamento de produtos
        /// </summary>
        [BsonElement("cmb01_bombaid") , BsonRepresentation(BsonType.String)]
        public string BombaId { get; set; }

        /// <summary>
        /// Data e Hora que a abastecimento aconteceu na bomba
        /// </summary>
        [BsonElement("cmb06_datamovimento") , BsonRepresentation(BsonType.DateTime)]
        public DateTime DataMovimento { get; set; }

        /// <summary>
        /// Identificado da empresa para qual a venda faz referência
        /// </summary>
        [BsonElement("ent01_empresaid") , BsonRepresentation(BsonType.String)]
        public string EmpresaId { get; set; }

        /// <summary>
        /// Campo Nome da entidade que contém a empresa
        /// </summary>
        [BsonElement("ent01_empresaalias") , BsonRepresentation(BsonType.String)]
        public string EmpresaAlias { get; set; }

        /// <summary>
        /// Campo Nome da entidade que contém a empresa
        /// </summary>
        [BsonElement("ent01_empresanome") , BsonRepresentation(BsonType.String)]
        public string EmpresaNome { get; set; }

        /// <summary>
        /// Campo RZSOCIAL da entidade que contém a volme de vendas
        /// </summary>
        [BsonElement("ent01_empresarazaosocial") , BsonRepresentation(BsonType.String)]
        public string EmpresaRazaoSocial { get; set; }

        /// <summary>
        /// True caso seja um abastecimento manual
        /// </summary>
        [BsonElement("cmb06_ismanual") , BsonRepresentation(BsonType.Boolean)]
        public bool IsManual { get; set; }

        /// <summary>
        /// Identificador do produto que foi vendido
        /// </summary>
        [BsonElement("prd01_produtoid") , BsonRepresentation(BsonType.Int64)]
        public Int64 ProdutoId { get; set; }

        /// <summary>
        /// Nome do campo IDPROD da coluna NOME na entidade que contém o produto
        /// </summary>
        [BsonElement("prd01_produtonome") , BsonRepresentation(BsonType.String)]
        public string ProdutoNome { get; set; }

        /// <summary>
        /// Nome do campo IDPROD da coluna UNDMED
        /// </summary>
        [BsonElement("prd01_produtounidade") , BsonRepresentation(BsonType.String)]
        public string ProdutoUnidade { get; set; }

        /// <summary>
        /// Quantidade abastecida
        /// </summary>
        [BsonElement("cmb06_quantidade") , BsonRepresentation(BsonType.Decimal128)]
        public decimal Quantidade { get; set; }

        /// <summary>
        /// Tanque no qual a gasolina foi retirada no momento da medição
        /// </summary>
        [BsonElement("est09_tanque") , BsonRepresentation(BsonType.String)]
        public string Tanque { get; set; }

        /// <summary>
        /// Tipo do uso, pode ser Pista ou Interno e para distinção do que foi somado para atingir a totalização
        /// </summary>
        [BsonElement("cmb06_tipouso") , BsonRepresentation(BsonType.String)]
        public string TipoUso { get; set; }

        /// <summary>
        /// Valor utilizado na venda, pode ser que este valor venha por tabela de preço e não venha do token de publicação.
        /// </summary>
        [BsonElement("cmb06_vplaplicada") , BsonRepresentation(BsonType.Decimal128)]
        public decimal VplAplicado { get; set; }

        /// <summary>
        /// Valor originalmente enviado pelo token de publicação.
        /// </summary>
        [BsonElement("cmb06_vploriginal") , BsonRepresentation(BsonType.Decimal128)]
        public decimal VplOriginal { get; set; }

        /// <summary>
        /// Valor de custo do produto.
        /// </summary>
        [BsonElement("cmb06_valorcusto") , BsonRepresentation(BsonType.Decimal128)]
        public decimal ValorCusto { get; set; }

        /// <summary>
        /// Campo Valor total no documento de venda
        /// </summary>
        [BsonElement("cmb06_valortotal") , BsonRepresentation(BsonType.Decimal128)]
        public decimal ValorTotal { get; set; }

        /// <summary>
        /// Parameterless constructor that the BSON serializer uses to create instances before it
        /// fills in the properties. If a constructor with parameters is added, this one must stay.
        /// </summary>
        public MovimentacoesAbastecimento()
        {
        }
    }
}
