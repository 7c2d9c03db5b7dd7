/*
 * Entity for a system-information record: a Guid key plus optional MQUrl, database-version and
 * system-version strings.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.MessageQueue
{
    /// <summary>
    /// Registro com informações do sistema
    /// </summary>
    public class InformacaoDoSistema : EntityBase
    {
        public Guid Id { get; set; }

        public string? MQUrl { get; set; }

        public string? VersaoDb { get; set; }

        public string? VersaoSistema { get; set; }
    }
}
