using FenteDex.Library.BaseObjects;
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.EntityFrameworkCore;
using System;

namespace FenteDex.DashBoard.Api.Models.Basemodels
{
    /// <summary>
    /// Armazena todos os dados para execução do aplicativo
    /// </summary>
    [Collection("sis00_informacoesdosistema")]
    public class InformacaoDoSistema : EntityBase
    {
        /// <summary>
        /// Stored as a BSON string. GetInfos in SistemaRepository reads only the first document of
        /// this collection, so any further documents are never seen through AppInfo.
        /// </summary>
        [BsonId , BsonRepresentation(BsonType.String)]
        public string Id { get; set; }

        /// <summary>
        /// Identificador Unico da ativação, que vai ser utilizado pelas regras para identificar o sistema e o cliente
        /// </summary>
        [BsonElement("sis00_ativacaoid"), BsonRepresentation(BsonType.String)]
        public string AtivacaoId { get; set; }

        /// <summary>
        /// String de conexão com Queue Manager do RabbitMQ
        /// </summary>
        [BsonElement("sis00_mqurl") , BsonRepresentation(BsonType.String)]
        public string MQUrl { get; set; }

        /// <summary>
        /// Versão do banco de dados da API
        /// </summary>
        [BsonElement("sis00_versaodb") , BsonRepresentation(BsonType.String)]
        public string VersaoDb { get; set; }

        /// <summary>
        /// Versão do sistema
        /// </summary>
        [BsonElement("sis00_versaosistema") , BsonRepresentation(BsonType.String)]
        public string VersaoSistema { get; set; }
    }
}
