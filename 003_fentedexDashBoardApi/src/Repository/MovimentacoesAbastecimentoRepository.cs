/*
 * Stores MovimentacoesAbastecimento records received as JSON and turns them into line-chart
 * series. AddOrUpdatePayload deserializes a list and hands it to the base repository's MergeAll.
 * AbastecimentosProgressao selects records in a date range, leaving out TipoUso "AFR" and
 * optionally filtering by EmpresaId. It then builds one series per ProdutoNome, bucketing points
 * by the period in filter.TipoPeriodo and measuring them as filter.TipoOrigem asks.
 */
using FenteDex.DashBoard.Api.Infrastructure;
using FenteDex.DashBoard.Api.Models.Basemodels;
using FenteDex.DashBoard.Api.Models.Proxies;
using FenteDex.Library.Converters;
using FenteDex.Library.Extensions;

namespace FenteDex.DashBoard.Api.Repository
{
    public class MovimentacoesAbastecimentoRepository : BaseRepository<MovimentacoesAbastecimento, Model.ModelDb>
    {
        public MovimentacoesAbastecimentoRepository() : base(null)
        {
        }

        public int AddOrUpdatePayload(string jsonData)
        {
            try
            {
                var Lst = Json.Deserializejson<List<MovimentacoesAbastecimento>>(jsonData);
                // Id is the key selector given to MergeAll, and its return value is passed
                // straight back.
                return MergeAll(Lst, a => a.Id);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
            // Any exception, including malformed JSON, is logged and turns into a return of 0
            // instead of propagating.
            return 0;
        }

        public object AbastecimentosProgressao(Proxy_Filter filter)
        {
            DateTime dtInicial = filter.DataInicial.ToDateTime();
            // Pushes the end bound to 23:59:59 of DataFinal's day so movements during that last
            // day still match.
            DateTime dtFinal = filter.DataFinal.ToDateTime().AddHours(23).AddMinutes(59).AddSeconds(59);
            // An empty or null EmpresaId applies no company filter.
            var Abastecimentos = SearchAll(a => !new[] { "AFR" }.Contains(a.TipoUso) && a.DataMovimento >= dtInicial && a.DataMovimento <= dtFinal && (string.IsNullOrEmpty(filter.EmpresaId) ? true : a.EmpresaId == filter.EmpresaId));

            var chartData = Abastecimentos.GroupBy(g => new
            {
                Descricao = g.ProdutoNome
            }).ToList().Select(s => new Proxy_Chart
            {
                Label = s.Key.Descricao,
                Opacity = "1",
                Type = enum_TypeChart.Line.ToString()
            }).ToList();

            foreach (var item in chartData)
            {
                // X is day of month (DA), day of week with Sunday as 0 (SN), month (MS), year
                // (AO), or hour otherwise. Buckets ignore the larger units, so with DA movements
                // on the 3rd of two different months both add to x=3. Y is the record count (ATD),
                // the sum of Quantidade (QTD), or the sum of ValorTotal otherwise.
                item.Data = Abastecimentos.Where(w => w.ProdutoNome == item.Label).GroupBy(g => new
                {
                    Param =
                        filter.TipoPeriodo == "DA" ? g.DataMovimento.Day :
                        filter.TipoPeriodo == "SN" ? (int)g.DataMovimento.DayOfWeek :
                        filter.TipoPeriodo == "MS" ? g.DataMovimento.Month :
                        filter.TipoPeriodo == "AO" ? g.DataMovimento.Year :
                        g.DataMovimento.Hour,
                }).Select(s => new Proxy_ChartDataAxis
                {
                    EixoX = s.Key.Param,
                    EixoY =
                        filter.TipoOrigem == "ATD" ? (decimal)s.Count() :
                        filter.TipoOrigem == "QTD" ? s.Sum(a => a.Quantidade) :
                                                     s.Sum(a => a.ValorTotal),
                }).OrderBy(a => a.EixoX).ToList();
            }
            return chartData;
        }
    }
}
