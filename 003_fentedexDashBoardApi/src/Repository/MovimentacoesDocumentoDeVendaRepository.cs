/*
 * Turns stored sales-document movements into chart series and pie slices for a management
 * dashboard, and accepts JSON batches of those movements. AddOrUpdatePayload deserializes a list
 * and hands it to the base class's MergeAll keyed by Id. Each reporting method starts the same
 * way: it widens the filter's end date to the last second of that day, reads movements through
 * SearchAll by date window and optional company, groups them, and projects Proxy_Chart or
 * Proxy_ChartPie objects. Most methods also keep only rows with Situacao == -1 and measure a sale
 * as total minus discount plus surcharge. The "Selecionado" variants take the key of a bar or
 * slice picked in the matching parent chart from ParametroId and break that subset down further.
 */
using FenteDex.DashBoard.Api.Infrastructure;
using FenteDex.DashBoard.Api.Model;
using FenteDex.DashBoard.Api.Models.Basemodels;
using FenteDex.DashBoard.Api.Models.Proxies;
using FenteDex.Library.Converters;

namespace FenteDex.DashBoard.Api.Repository
{
    /// <summary>
    /// SearchAll and MergeAll come from BaseRepository, typed here with MovimentacoesDocumentoVenda
    /// as the entity and ModelDb as the second type argument.
    /// </summary>
    public class MovimentacoesDocumentoDeVendaRepository : BaseRepository<MovimentacoesDocumentoVenda, ModelDb>
    {
        #region [ CONSTRUTOR ]

        public MovimentacoesDocumentoDeVendaRepository() : base()
        {
        }

        #endregion

        #region [ METODOS ]

        /// <summary>
        /// Returns MergeAll's count on success. Returns 0 when deserialization or the merge throws,
        /// after logging the exception, so a caller cannot tell a failure apart from a batch that
        /// changed nothing.
        /// </summary>
        public int AddOrUpdatePayload(string jsonData)
        {
            try
            {
                var data = Json.Deserializejson<List<MovimentacoesDocumentoVenda>>(jsonData);

                // Passes Id as the key selector, so incoming rows are matched to existing ones by
                // Id.
                return MergeAll(data, i => i.Id);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }

            return 0;
        }

        #endregion

        #region [ GERENCIAL ]

        public object GerencialPontoEquilibrioLucroXDespesa(Proxy_Filter filter)
        {
            DateTime dtInicial = filter.DataInicial.ToDateTime();
            // Moves the end of the range to 23:59:59 so movements later in the final day still
            // match. For example, DataFinal 31/01 becomes 31/01 23:59:59, while DataInicial stays
            // at midnight.
            DateTime dtFinal = filter.DataFinal.ToDateTime().AddHours(23).AddMinutes(59).AddSeconds(59);

            // Disposed when the method returns. The expense series uses it only when the filter
            // carries no positive ValorParametro.
            using var planoConta = new MovimentacoesPlanoDeContaRepository();

            // An empty or null EmpresaId makes the company test true, so movements from all
            // companies are included.
            var movimentacao = SearchAll(a =>
                                         a.Situacao == -1 &&
                                         a.DataMovimento >= dtInicial && a.DataMovimento <= dtFinal &&
                                         (string.IsNullOrEmpty(filter.EmpresaId) ? true : a.EmpresaId == filter.EmpresaId));

            List<Proxy_Chart> charts = new()
            {
                new Proxy_Chart()
                {
                    // Each point starts as one calendar day's net sales, rounded to 3 decimals.
                    // The loop below turns these values into a running total. Id keeps the full
                    // dd/MM/yyyy date so that a click on a point can be parsed back by the
                    // "Selecionado" method.
                    Label = "Lucro Acumulado Mês",
                    Type = enum_TypeChart.Column.ToString(),
                    Color = Proxy_Chart.GetColor(enum_Color.keppel),
                    Opacity = "1",
                    Data = movimentacao.GroupBy(g => new { Param = g.DataMovimento.Date }).OrderBy(g => g.Key.Param).ToList().Select(s => new Proxy_ChartDataAxis
                    {
                        Id = s.Key.Param.ToString("dd/MM/yyyy"),
                        EixoX = s.Key.Param.ToString("dd/MM/yy"),
                        EixoY = Math.Round(s.Sum(b => b.Item_ProdutoValorTotal - b.Item_ProdutoValorDesconto + b.Item_ProdutoValorAcrescimo), 3)
                    })
                    .ToList()
                },
                new Proxy_Chart()
                {
                    Label = "Despesa",
                    Type = enum_TypeChart.Area.ToString(),
                    Opacity = "0.5",
                    Color = Proxy_Chart.GetColor(enum_Color.rajah),
                    Data = movimentacao.GroupBy(g => new { Param = g.DataMovimento.Date }).OrderBy(g => g.Key.Param).ToList().Select(s => new Proxy_ChartDataAxis
                    {
                        Id = s.Key.Param.ToString("dd/MM/yyyy"),
                        EixoX = s.Key.Param.ToString("dd/MM/yy"),
                        EixoY = filter.ValorParametro > 0 ? filter.ValorParametro : planoConta.ValorDespesa(filter)
                    })
                    .ToList()
                }
            };

            // Only Column charts, meaning only the profit series, are accumulated. The expense
            // series stays flat, with the same value on every day. Daily values 100, 50 and 30
            // become 100, 150 and 180, so the day where the profit line crosses the expense line
            // reads as the break-even point.
            foreach (var ch in charts.Where(a => a.Type == enum_TypeChart.Column.ToString()))
            {
                Decimal soma = 0;

                foreach (var ct in ch.Data)
                {
                    // EixoY was assigned a rounded sum above; it is converted back to decimal
                    // before being added to the running total.
                    soma += ct.EixoY.ToDecimal();
                    ct.EixoY = soma;
                }
            }

            return charts;
        }

        /// <summary>
        /// Same two series as GerencialPontoEquilibrioLucroXDespesa, limited to the single day the
        /// user selected.
        /// </summary>
        public object GerencialPontoEquilibrioLucroXDespesaSelecionado(Proxy_Filter filter)
        {
            DateTime dtInicial = filter.DataInicial.ToDateTime();
            DateTime dtFinal = filter.DataFinal.ToDateTime().AddHours(23).AddMinutes(59).AddSeconds(59);

            // ParametroId must be in the dd/MM/yyyy form written into the parent chart's point Id,
            // for example "05/03/2024". Any other form makes ParseExact throw a FormatException.
            DateTime dtSelecionada = DateTime.ParseExact(filter.ParametroId, "dd/MM/yyyy", null);

            using var planoConta = new MovimentacoesPlanoDeContaRepository();

            // The date-equality test narrows the data to one day. Each series therefore has at
            // most one point, and the running total below equals that day's own value.
            var movimentacao = SearchAll(a =>
                                         a.Situacao == -1 &&
                                         a.DataMovimento >= dtInicial && a.DataMovimento <= dtFinal &&
                                         a.DataMovimento.Date == dtSelecionada &&
                                         (string.IsNullOrEmpty(filter.EmpresaId) ? true : a.EmpresaId == filter.EmpresaId));

            List<Proxy_Chart> charts = new()
            {
                new Proxy_Chart()
                {
                    Label = "Lucro Acumulado Mês",
                    Type = enum_TypeChart.Column.ToString(),
                    Color = Proxy_Chart.GetColor(enum_Color.keppel),
                    Opacity = "1",
                    Data = movimentacao.GroupBy(g => new { Param = g.DataMovimento.Date }).OrderBy(g => g.Key.Param).ToList().Select(s => new Proxy_ChartDataAxis
                    {
                        Id = s.Key.Param.ToString("dd/MM/yyyy"),
                        EixoX = s.Key.Param.ToString("dd/MM/yy"),
                        EixoY = Math.Round(s.Sum(b => b.Item_ProdutoValorTotal - b.Item_ProdutoValorDesconto + b.Item_ProdutoValorAcrescimo), 3)
                    })
                    .ToList()
                },
                new Proxy_Chart()
                {
                    Label = "Despesa",
                    Type = enum_TypeChart.Area.ToString(),
                    Opacity = "0.5",
                    Color = Proxy_Chart.GetColor(enum_Color.rajah),
                    Data = movimentacao.GroupBy(g => new { Param = g.DataMovimento.Date }).OrderBy(g => g.Key.Param).ToList().Select(s => new Proxy_ChartDataAxis
                    {
                        Id = s.Key.Param.ToString("dd/MM/yyyy"),
                        EixoX = s.Key.Param.ToString("dd/MM/yy"),
                        EixoY = filter.ValorParametro > 0 ? filter.ValorParametro : planoConta.ValorDespesa(filter)
                    })
                    .ToList()
                }
            };

            // Kept for parity with the parent method. With a single point, the accumulated value
            // equals the daily value.
            foreach(var ch in charts.Where(a => a.Type == enum_TypeChart.Column.ToString()))
            {
                Decimal soma = 0;

                foreach(var ct in ch.Data)
                {
                    soma += ct.EixoY.ToDecimal();
                    ct.EixoY = soma;
                }
            }

            return charts;
        }

        /// <summary>
        /// Pairs each day's net sales with the quantity sold that day. Neither series is
        /// accumulated, and no point Id is set, so these points carry no date key for a drill-down.
        /// </summary>
        public object GerencialPontoEquilibrioLucroxVolume(Proxy_Filter filter)
        {
            DateTime dtInicial = filter.DataInicial.ToDateTime();
            DateTime dtFinal = filter.DataFinal.ToDateTime().AddHours(23).AddMinutes(59).AddSeconds(59);

            using var planoConta = new MovimentacoesPlanoDeContaRepository();

            var movimentacao = SearchAll(a => 
                                         a.Situacao == -1 && 
                                         a.DataMovimento >= dtInicial && a.DataMovimento <= dtFinal &&
                                         (string.IsNullOrEmpty(filter.EmpresaId) ? true : a.EmpresaId == filter.EmpresaId));

            List<Proxy_Chart> charts = new()
            {
                new Proxy_Chart()
                {
                    // Each day's own net value is not turned into a running total, unlike the
                    // break-even chart.
                    Label = "Lucro Bruto Dia",
                    Type = enum_TypeChart.Column.ToString(),
                    Color = Proxy_Chart.GetColor(enum_Color.keppel),
                    Opacity = "1",
                    Data = movimentacao.GroupBy(g => new { Param = g.DataMovimento.Date }).OrderBy(g => g.Key.Param).ToList().Select(s => new Proxy_ChartDataAxis
                    {
                        EixoX = s.Key.Param.ToString("dd/MM/yy"),
                        EixoY = Math.Round(s.Sum(b => b.Item_ProdutoValorTotal - b.Item_ProdutoValorDesconto + b.Item_ProdutoValorAcrescimo), 3)
                    }).ToList()
                },
                new Proxy_Chart()
                {
                    Label = "Volume Vendido",
                    Type = enum_TypeChart.Area.ToString(),
                    Opacity = "0.5",
                    Color = Proxy_Chart.GetColor(enum_Color.rajah),
                    Data = movimentacao.GroupBy(g => new { Param = g.DataMovimento.Date }).OrderBy(g => g.Key.Param).ToList().Select(s => new Proxy_ChartDataAxis
                    {
                        EixoX = s.Key.Param.ToString("dd/MM/yy"),
                        EixoY = Math.Round(s.Sum(b => b.Item_ProdutoQtde), 3)
                    }).ToList()
                }
            };

            return charts;
        }

        /// <summary>
        /// Builds one stacked-column chart per distinct Item_Produto_Tipo. "CMB" gets the fuel
        /// label and colour; every other type is labelled "Produto". Two different non-CMB types
        /// therefore produce two charts that share the same label.
        /// </summary>
        public object VendasComparativo(Proxy_Filter filter)
        {
            DateTime dtInicial = filter.DataInicial.ToDateTime();
            DateTime dtFinal = filter.DataFinal.ToDateTime().AddHours(23).AddMinutes(59).AddSeconds(59);

            var movimentacao = SearchAll(a => 
                                         a.Situacao == -1 && 
                                         a.DataMovimento >= dtInicial && a.DataMovimento <= dtFinal &&
                                         (string.IsNullOrEmpty(filter.EmpresaId) ? true : a.EmpresaId == filter.EmpresaId));

            var charts = movimentacao.GroupBy(g => new { Descricao = g.Item_Produto_Tipo }).ToList()
                .Select(s => new Proxy_Chart
                {
                    Item = s.Key.Descricao,
                    Color = Proxy_Chart.GetColor(s.Key.Descricao == "CMB" ? enum_Color.ming : enum_Color.keppel),
                    Opacity = "1",
                    Label = s.Key.Descricao == "CMB" ? "Combustível" : "Produto",
                    Type = enum_TypeChart.StackingColumn.ToString()
                }).ToList();

            foreach (var item in charts)
            {
                // The bucket key depends on TipoPeriodo: DA is day of month, SN is day of week
                // (Sunday = 0), MS is month, AO is year, and any other value falls back to hour.
                // DA merges the same day number across months, so 5 Jan and 5 Feb both land in
                // bucket 5.
                item.Data = movimentacao.Where(w => w.Item_Produto_Tipo == item.Item)
                    .GroupBy(g => new
                    {
                        Param = filter.TipoPeriodo == enum_TipoPeriodo.DA.ToString() ? g.DataMovimento.Day :
                                filter.TipoPeriodo == enum_TipoPeriodo.SN.ToString() ? (int)g.DataMovimento.DayOfWeek :
                                filter.TipoPeriodo == enum_TipoPeriodo.MS.ToString() ? g.DataMovimento.Month :
                                filter.TipoPeriodo == enum_TipoPeriodo.AO.ToString() ? g.DataMovimento.Year : g.DataMovimento.Hour
                    })
                    .Select(s => new Proxy_ChartDataAxis
                    {
                        EixoX = s.Key.Param,
                        EixoY = Math.Round(s.Sum(a => a.Item_ProdutoValorTotal - a.Item_ProdutoValorDesconto + a.Item_ProdutoValorAcrescimo), 3)
                    })
                    .OrderBy(a => a.EixoX)
                    .ToList();
            }

            return charts;
        }

        public object VendasComparativoSelecionado(Proxy_Filter filter)
        {
            DateTime dtInicial = filter.DataInicial.ToDateTime();
            DateTime dtFinal = filter.DataFinal.ToDateTime().AddHours(23).AddMinutes(59).AddSeconds(59);

            // ParametroId is the numeric bucket key from the parent chart's x axis. Text that is
            // not an integer makes int.Parse throw.
            int parameterIdInt = int.Parse(filter.ParametroId);

            // Uses the same TipoPeriodo-to-bucket mapping as VendasComparativo. This keeps the
            // movements retrieved here matched to the bar that was clicked.
            var movimentacao = SearchAll(a => 
                                         a.Situacao == -1 && 
                                         a.DataMovimento >= dtInicial && a.DataMovimento <= dtFinal &&
                                         (filter.TipoPeriodo == enum_TipoPeriodo.DA.ToString() ? a.DataMovimento.Day == parameterIdInt :
                                          filter.TipoPeriodo == enum_TipoPeriodo.SN.ToString() ? (int)a.DataMovimento.DayOfWeek == parameterIdInt :
                                          filter.TipoPeriodo == enum_TipoPeriodo.MS.ToString() ? a.DataMovimento.Month == parameterIdInt :
                                          filter.TipoPeriodo == enum_TipoPeriodo.AO.ToString() ? a.DataMovimento.Year == parameterIdInt :
                                         (a.DataMovimento.Hour == parameterIdInt)) &&
                                         (string.IsNullOrEmpty(filter.EmpresaId) ? true : a.EmpresaId == filter.EmpresaId)).ToList();

            // Fuel rows are described by product name and other rows by product group. Because
            // Tipo is part of the key, the same description under two types yields two separate
            // entries. Results are sorted by that description.
            var charts = movimentacao.GroupBy(g => new { Descricao = g.Item_Produto_Tipo == "CMB" ? g.Item_ProdutoNome : g.Item_Produto_Grupo, Tipo = g.Item_Produto_Tipo })
                .Select(s => new Proxy_Chart
                {
                    Label = s.Key.Descricao,
                    Valor = Math.Round(s.Sum(a => a.Item_ProdutoValorTotal - a.Item_ProdutoValorDesconto + a.Item_ProdutoValorAcrescimo), 3),
                }).OrderBy(a => a.Label).ToList();

            return charts;
        }

        /// <summary>
        /// Builds one pie slice per seller (id and name). An empty TipoProduto or "*" turns the
        /// product-type filter off.
        /// </summary>
        public object VendasFuncionario(Proxy_Filter filter)
        {
            DateTime dtInicial = filter.DataInicial.ToDateTime();
            DateTime dtFinal = filter.DataFinal.ToDateTime().AddHours(23).AddMinutes(59).AddSeconds(59);

            var movimentacao = SearchAll(a => 
                                         a.Situacao == -1 && 
                                         (string.IsNullOrEmpty(filter.TipoProduto) || filter.TipoProduto == "*" ? true : a.Item_Produto_Tipo == filter.TipoProduto) && 
                                         a.DataMovimento >= dtInicial && a.DataMovimento <= dtFinal &&
                                         (string.IsNullOrEmpty(filter.EmpresaId) ? true : a.EmpresaId == filter.EmpresaId));

            var charts = movimentacao.GroupBy(g => new { IdFuncionario = g.VendedorId, Descricao = g.VendedorNome })
                .Select(s => new Proxy_ChartPie
                {
                    Id = s.Key.IdFuncionario,
                    Item = s.Key.Descricao,
                    Valor = filter.TipoOrigem == "ATD" ? s.Count() : 
                            filter.TipoOrigem ==  "QTD" ? s.Sum(a => a.Item_ProdutoQtde) : 
                            s.Sum(a => a.Item_ProdutoValorTotal - a.Item_ProdutoValorDesconto + a.Item_ProdutoValorAcrescimo),
                }).ToList();

            // Each slice receives the grand total and a percentage label, rounded to 3 decimals.
            // For example, 25 out of 200 gives 12.5 followed by "%". A zero total yields "0%"
            // instead of dividing by zero.
            var valorTotal = charts.Sum(a => a.Valor);
            charts.ForEach(a =>
            {
                a.ValorTotal = valorTotal;
                a.Label = $"{(valorTotal == 0 ? 0 : Math.Round(((a.Valor * 100) / valorTotal), 3))}%";
            });

            return charts;
        }

        /// <summary>
        /// Drill-down from VendasFuncionario. ParametroId is matched against VendedorId, the same
        /// value put into the parent slice's Id. The seller's sales are then split by fuel name or
        /// product group, with the same measure and percentage rules as the parent.
        /// </summary>
        public object VendasFuncionarioSelecionado(Proxy_Filter filter)
        {
            DateTime dtInicial = filter.DataInicial.ToDateTime();
            DateTime dtFinal = filter.DataFinal.ToDateTime().AddHours(23).AddMinutes(59).AddSeconds(59);

            var movimentacao = SearchAll(a => 
                                         a.Situacao == -1 && 
                                         (string.IsNullOrEmpty(filter.TipoProduto) || filter.TipoProduto == "*" ? true : a.Item_Produto_Tipo == filter.TipoProduto) && 
                                         a.DataMovimento >= dtInicial && a.DataMovimento <= dtFinal && 
                                         a.VendedorId == filter.ParametroId &&
                                         (string.IsNullOrEmpty(filter.EmpresaId) ? true : a.EmpresaId == filter.EmpresaId));

            var charts = movimentacao.GroupBy(g => new { Descricao = g.Item_Produto_Tipo == "CMB" ? g.Item_ProdutoNome : g.Item_Produto_Grupo, Tipo = g.Item_Produto_Tipo })
                .Select(s => new Proxy_ChartPie
                {
                    Item = s.Key.Descricao,
                    Valor = filter.TipoOrigem == "ATD" ? s.Count() :
                            filter.TipoOrigem == "QTD" ? s.Sum(a => a.Item_ProdutoQtde) :
                            s.Sum(a => a.Item_ProdutoValorTotal - a.Item_ProdutoValorDesconto + a.Item_ProdutoValorAcrescimo),
                }).ToList();

            var valorTotal = charts.Sum(a => a.Valor);
            charts.ForEach(a =>
            {
                a.ValorTotal = valorTotal;
                a.Label = $"{(valorTotal == 0 ? 0 : Math.Round(((a.Valor * 100) / valorTotal), 3))}%";
            });

            return charts;
        }

        /// <summary>
        /// Splits one seller's sales by payment method. Unlike the seller pies, this method applies
        /// no TipoProduto filter.
        /// </summary>
        public object VendasFuncionarioFormasPgto(Proxy_Filter filter)
        {
            DateTime dtInicial = filter.DataInicial.ToDateTime();
            DateTime dtFinal = filter.DataFinal.ToDateTime().AddHours(23).AddMinutes(59).AddSeconds(59);


            var movimentacao = SearchAll(a => 
                                         a.Situacao == -1 && 
                                         a.DataMovimento >= dtInicial && a.DataMovimento <= dtFinal &&
                                         a.VendedorId == filter.ParametroId &&
                                         (string.IsNullOrEmpty(filter.EmpresaId) ? true : a.EmpresaId == filter.EmpresaId));

            // Additional payment info joins the grouping key only when the document type id is
            // "CT". Those rows split into one entry per value, for example "name - info", while
            // other methods collapse into their plain name.
            var charts = movimentacao.GroupBy(g => new { formaPgto = g.Pagamento_DocInfo_Nome, formaPgtoInfAdt = g.Pagamento_DocInfo_Id == "CT" ? g.Pagamento_InfoAdicional : string.Empty })
                .Select(s => new Proxy_Chart
                {
                    Item = s.Key.formaPgto + (string.IsNullOrEmpty(s.Key.formaPgtoInfAdt) ? string.Empty : " - ") + s.Key.formaPgtoInfAdt,
                    Label = s.Key.formaPgto + (string.IsNullOrEmpty(s.Key.formaPgtoInfAdt) ? string.Empty : " - ") + s.Key.formaPgtoInfAdt,
                    Valor = Math.Round(filter.TipoOrigem == "ATD" ? s.Count() :
                            filter.TipoOrigem == "QTD" ? s.Sum(a => a.Item_ProdutoQtde) :
                            s.Sum(a => a.Pagamento_DocInfo_Valor), 3),
                }).OrderBy(a => a.Label).ToList();

            return charts;
        }

        /// <summary>
        /// Builds one line series per fuel name or product group. Item stores the product type so
        /// that the data pass below knows which field the label came from.
        /// </summary>
        public object VendasProgressao(Proxy_Filter filter)
        {
            DateTime dtInicial = filter.DataInicial.ToDateTime();
            DateTime dtFinal = filter.DataFinal.ToDateTime().AddHours(23).AddMinutes(59).AddSeconds(59);

            var movimentacao = SearchAll(a => 
                                         a.Situacao == -1 && 
                                         (string.IsNullOrEmpty(filter.TipoProduto) || filter.TipoProduto == "*" ? true : a.Item_Produto_Tipo == filter.TipoProduto) && 
                                         a.DataMovimento >= dtInicial && a.DataMovimento <= dtFinal &&
                                         (string.IsNullOrEmpty(filter.EmpresaId) ? true : a.EmpresaId == filter.EmpresaId));

            var charts = movimentacao.GroupBy(g => new { Descricao = g.Item_Produto_Tipo == "CMB" ? g.Item_ProdutoNome : g.Item_Produto_Grupo, Tipo = g.Item_Produto_Tipo })
                .Select(s => new Proxy_Chart
                {
                    Item = s.Key.Tipo,
                    Label = s.Key.Descricao,
                    Opacity = "1",
                    Type = enum_TypeChart.Line.ToString()
                }).ToList();

            foreach (var item in charts)
                item.Data = movimentacao.Where(w => item.Label == (item.Item == "CMB" ? w.Item_ProdutoNome : w.Item_Produto_Grupo))
                    .GroupBy(g => new
                    {
                        Param = filter.TipoPeriodo == enum_TipoPeriodo.HR.ToString() ? g.DataMovimento.Hour :
                                filter.TipoPeriodo == enum_TipoPeriodo.DA.ToString() ? g.DataMovimento.Day :
                                filter.TipoPeriodo == enum_TipoPeriodo.SN.ToString() ? (int)g.DataMovimento.DayOfWeek :
                                filter.TipoPeriodo == enum_TipoPeriodo.MS.ToString() ? g.DataMovimento.Month :
                                filter.TipoPeriodo == enum_TipoPeriodo.AO.ToString() ? g.DataMovimento.Year : 0
                    })
                    .Select(s => new Proxy_ChartDataAxis
                    {
                        EixoX = s.Key.Param,
                        EixoY = (filter.TipoOrigem == "ATD" ? s.Count() :
                                 filter.TipoOrigem == "QTD" ? s.Sum(a => a.Item_ProdutoQtde) :
                                 s.Sum(a => a.Item_ProdutoValorTotal - a.Item_ProdutoValorDesconto + a.Item_ProdutoValorAcrescimo))
                    })
                    .OrderBy(a => a.EixoX)
                    .ToList();

            return charts;
        }

        /// <summary>
        /// Builds pie shares per fuel name or product group over the filtered period. Measure and
        /// percentage labels follow the same TipoOrigem and zero-total rules as VendasFuncionario.
        /// </summary>
        public object VendasTotalizadas(Proxy_Filter filter)
        {
            DateTime dtInicial = filter.DataInicial.ToDateTime();
            DateTime dtFinal = filter.DataFinal.ToDateTime().AddHours(23).AddMinutes(59).AddSeconds(59);

            var movimentacao = SearchAll(a => 
                                         a.Situacao == -1 && 
                                         (string.IsNullOrEmpty(filter.TipoProduto) || filter.TipoProduto == "*" ? true : a.Item_Produto_Tipo == filter.TipoProduto) && 
                                         a.DataMovimento >= dtInicial && a.DataMovimento <= dtFinal &&
                                         (string.IsNullOrEmpty(filter.EmpresaId) ? true : a.EmpresaId == filter.EmpresaId));

            var charts = movimentacao.GroupBy(g => new { Descricao = g.Item_Produto_Tipo == "CMB" ? g.Item_ProdutoNome : g.Item_Produto_Grupo, Tipo = g.Item_Produto_Tipo })
                .Select(s => new Proxy_ChartPie
                {
                    Item = s.Key.Descricao,
                    Valor = filter.TipoOrigem == "ATD" ? s.Count() :
                            filter.TipoOrigem == "QTD" ? s.Sum(a => a.Item_ProdutoQtde) :
                            s.Sum(a => a.Item_ProdutoValorTotal - a.Item_ProdutoValorDesconto + a.Item_ProdutoValorAcrescimo),
                }).ToList();

            var valorTotal = charts.Sum(a => a.Valor);
            charts.ForEach(a => 
            { 
                a.ValorTotal = valorTotal; 
                a.Label = $"{(valorTotal == 0 ? 0 : Math.Round(((a.Valor * 100) / valorTotal), 3))}%";
            });

            return charts;
        }

        /// <summary>
        /// Payment-method pie, optionally limited to one slice picked in VendasTotalizadas.
        /// ParametroId "*" keeps all rows. Otherwise a fuel row must match by product name and any
        /// other row by product group, mirroring how those slices were described.
        /// </summary>
        public object VendasFormasPgto(Proxy_Filter filter)
        {
            DateTime dtInicial = filter.DataInicial.ToDateTime();
            DateTime dtFinal = filter.DataFinal.ToDateTime().AddHours(23).AddMinutes(59).AddSeconds(59);

            var movimentacao = SearchAll(a => 
                                         a.Situacao == -1 && 
                                         (string.IsNullOrEmpty(filter.TipoProduto) || filter.TipoProduto == "*" ? true : a.Item_Produto_Tipo == filter.TipoProduto) && 
                                         a.DataMovimento >= dtInicial && a.DataMovimento <= dtFinal && 
                                         (filter.ParametroId == "*" ? true :
                                         a.Item_Produto_Tipo == "CMB" ? a.Item_ProdutoNome == filter.ParametroId : 
                                         a.Item_Produto_Grupo == filter.ParametroId) &&
                                         (string.IsNullOrEmpty(filter.EmpresaId) ? true : a.EmpresaId == filter.EmpresaId));

            var charts = movimentacao.GroupBy(g => new { formaPgto = g.Pagamento_DocInfo_Nome, formaPgtoInfAdt = g.Pagamento_DocInfo_Id == "CT" ? g.Pagamento_InfoAdicional : string.Empty })
                .Select(s => new Proxy_ChartPie
                {
                    Item = s.Key.formaPgto + (string.IsNullOrEmpty(s.Key.formaPgtoInfAdt) ? string.Empty : " - ") + s.Key.formaPgtoInfAdt,
                    Valor = Math.Round(filter.TipoOrigem == "ATD" ? s.Count() :
                            filter.TipoOrigem == "QTD" ? s.Sum(a => a.Item_ProdutoQtde) :
                            s.Sum(a => a.Pagamento_DocInfo_Valor), 3)
                }).OrderBy(o => o.Item).ToList();

            // The percentages are computed from values already rounded to 3 decimals, so the
            // slices may not add up to exactly 100.
            var valorTotal = charts.Sum(a => a.Valor);
            charts.ForEach(a =>
            {
                a.ValorTotal = valorTotal;
                a.Label = $"{(valorTotal == 0 ? 0 : Math.Round(((a.Valor * 100) / valorTotal), 3))}%";
            });

            return charts;
        }

        /// <summary>
        /// Returns the quantity sold of one fuel product within the filter's period and company.
        /// This query does not test Situacao.
        /// </summary>
        public decimal ValorVendasCombustivel(Proxy_Filter filter, long idProduto, bool isMedia = false)
        {
            DateTime dtInicial = filter.DataInicial.ToDateTime();
            DateTime dtFinal = filter.DataFinal.ToDateTime().AddHours(23).AddMinutes(59).AddSeconds(59);

            // Quantities are first summed per calendar day and rounded to 3 decimals. Despite its
            // name, QtdeMedia holds that day's total.
            var movimentacao = SearchAll(a => a.DataMovimento >= dtInicial && a.DataMovimento <= dtFinal && a.Item_Produto_Tipo == "CMB" && a.Item_ProdutoId == idProduto &&
                                         (string.IsNullOrEmpty(filter.EmpresaId) ? true : a.EmpresaId == filter.EmpresaId))
                .GroupBy(g => g.DataMovimento.Date)
                .Select(a => new { Data = a.Key, QtdeMedia = Math.Round(a.Sum(b => b.Item_ProdutoQtde), 3) });

            // With isMedia set, the method averages the daily totals; otherwise it adds them up.
            // Days of 100.5 and 200 give 150.25 or 300.5. When no day qualifies, DefaultIfEmpty
            // supplies a single 0, so the average is 0 instead of an exception.
            if (isMedia)
                return movimentacao.Select(a => Math.Round(a.QtdeMedia, 3)).DefaultIfEmpty().Average();
            else
                return movimentacao.Sum(a => Math.Round(a.QtdeMedia, 3));
        }

        #endregion
    }
}
