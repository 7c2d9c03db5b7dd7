/*
 * Carries the filter values a dashboard request sends to the repositories. Every field is text,
 * and the repositories convert or split it themselves. An empty field usually turns its condition
 * off.
 */
namespace FenteDex.DashBoard.Api.Models.Proxies
{
    public class Proxy_Filter
    {
        public Proxy_Filter()
        {
        }

        public string EmpresaId { get; set; }
        /// <summary>
        /// Both dates are parsed with ToDateTime, and DataFinal is pushed to 23:59:59 so its whole
        /// day is included.
        /// </summary>
        public string DataInicial { get; set; }
        public string DataFinal { get; set; }
        public string DocumentoId { get; set; }
        public string NomeTipoDocumento { get; set; }
        public string NomeTipoOrigem { get; set; }
        public string NomeTipoPeriodo { get; set; }
        public string NomeTipoProduto { get; set; }
        public string ParametroId { get; set; }
        /// <summary>
        /// Accepts several codes separated by ";", and "*" matches every situation.
        /// </summary>
        public string SituacaoId { get; set; }
        public string TipoAcao { get; set; }
        public string TipoDocumento { get; set; }
        public string TipoOrigem { get; set; }
        public string TipoPeriodo { get; set; }
        public string TipoProduto { get; set; }

        public int? QtdComparativa { get; set; } = null;
        public decimal? ValorParametro { get; set; } = null;
    }
}
