using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.MessageQueue
{
    /// <summary>
    /// One row per open connection, keyed by socket id. The null! initialisers only silence
    /// nullable warnings. Id, ClienteId, ClienteTipo and AppConnected map to required columns, and
    /// DataAdd has no configured default, so all must be assigned before saving.
    /// </summary>
    public class Conexao : EntityBase
    {
        /// <summary>
        /// Identificador da conexão (id do socket)
        /// </summary>
        public string Id { get; set; } = null!;

        /// <summary>
        /// Identificador do cliente que está conectado
        /// </summary>
        public string ClienteId { get; set; } = null!;

        /// <summary>
        /// Nome do cliente que está conectado
        /// </summary>
        /// <example>USUARIO01</example>
        public string? ClienteName { get; set; }

        /// <summary>
        /// Tipo do cliente, BRO, SRO ou ADM
        /// </summary>
        public string ClienteTipo { get; set; } = null!;

        /// <summary>
        /// Aplicativo que se conectou (o caminho do executável)
        /// </summary>
        /// <example>osr8run.exe</example>
        public string AppConnected { get; set; } = null!;

        /// <summary>
        /// Data da criação do registro
        /// </summary>
        public DateTime DataAdd { get; set; }

        /// <summary>
        /// Lista das empresas que a controller está trabalhando (para SROs)
        /// </summary>
        public string? Empresas { get; set; }

        /// <summary>
        /// Informações sobre o uso da controller
        /// </summary>
        public string? ResouceUse { get; set; }
    }
}
