/*
 * Reads fuel stock balance records of type "EST-CMB" and turns them into stacked-column chart
 * series. Both chart methods select records in the filter's date range and optional company, keep
 * the latest snapshot date, and get sales figures from
 * MovimentacoesDocumentoDeVendaRepository.ValorVendasCombustivel. Before those calls they
 * overwrite the caller's filter dates. EstoqueCombustivel draws one column per tank for the
 * snapshot day. EstoqueCombustivelSelecionado draws seven daily columns for one tank, running its
 * stock down by sales and adding purchase suggestions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using FenteDex.DashBoard.Api.Infrastructure;
using FenteDex.DashBoard.Api.Models.Basemodels;
using FenteDex.DashBoard.Api.Models.Proxies;
using FenteDex.Library.Converters;
using Z.ExtensionMethods;

namespace FenteDex.DashBoard.Api.Repository
{
    public class MovimentacoesSaldoRepository : BaseRepository<MovimentacoesSaldo, Model.ModelDb>
    {
        /// <summary>
        /// Deserialization or merge errors are logged, and the method returns 0 instead of
        /// throwing.
        /// </summary>
        public int AddOrUpdatePayload(string jsonData)
        {
            try
            {
                var payload = Json.Deserializejson<List<MovimentacoesSaldo>>(jsonData);
                return this.MergeAll(payload, a => a.Id);
            }
            catch (Exception exc)
            {
                Logger.Error(exc);
            }
            return 0;
        }

        public object EstoqueCombustivel(Proxy_Filter filter)
        {
            var dtInicial = filter.DataInicial.ToDateTime();
            // The final date moves to 23:59:59, so every record on the last day falls in range.
            var dtFinal = filter.DataFinal.ToDateTime().AddHours(23).AddMinutes(59).AddSeconds(59);
            // An empty EmpresaId applies no company filter.
            var dataBase = this.SearchAll(a => a.Data >= dtInicial && a.Data <= dtFinal && a.Tipo == "EST-CMB" && (string.IsNullOrEmpty(filter.EmpresaId) ? true : a.EmpresaId == filter.EmpresaId));
            // Only the latest snapshot date is used; with no records in range the method returns
            // null, not empty series.
            var data = dataBase.OrderByDescending(a => a.Data).FirstOrDefault();
            if (data == null)
                return null;
            var eixoRealizado = new Proxy_Chart()
            {
                Label = "Venda Realizada",
                Color = Proxy_Chart.GetColor(typeColor: enum_Color.rajah),
                ColumnFacet = enum_Chart2D.Cylinder.ToString(),
                Opacity = "1",
                Type = enum_TypeChart.StackingColumn.ToString(),
                Data = [],
            };
            using (var df = new MovimentacoesDocumentoDeVendaRepository())
            {
                // IdRef holds "product|tank": the text before '|' is the product id, and the text
                // after it is the tank number padded to three digits, so "15|2" gives product 15
                // and tank "002". Grouping drops duplicate rows for the same tank, product,
                // capacity and description.
                var grupos = dataBase.Where(w => w.Data == data.Data).Select(g => new
                {
                    idTanque = g.IdRef.Substring(g.IdRef.IndexOf('|') + 1).ToInt16().ToString("000"),
                    idProduto = g.IdRef.Substring(0, g.IdRef.IndexOf('|')).ToInt64(),
                    g.ValorParametro,
                    g.Descricao
                }).GroupBy(a => new { a.idTanque, a.idProduto, a.ValorParametro, a.Descricao }).Select(a => new { a.Key.idTanque, a.Key.idProduto, a.Key.ValorParametro, a.Key.Descricao }).ToList();
                // The caller's filter is narrowed to the snapshot day for the sales lookups and
                // keeps these dates after the method returns.
                filter.DataInicial = data.Data.ToString();
                filter.DataFinal = data.Data.ToString();
                foreach (var d in grupos)
                {
                    eixoRealizado.Data.Add(new Proxy_ChartDataAxis()
                    {
                        Id = d.idTanque,
                        EixoX = d.idTanque + " - " + d.Descricao,
                        EixoY = Math.Round(df.ValorVendasCombustivel(filter, d.idProduto, false), 3)
                    });
                }
            }
            var eixoCapacidade = new List<Proxy_ChartDataAxis>();
            var eixoCapacidadeCritica = new List<Proxy_ChartDataAxis>();
            var eixoEspacoDisponivel = new List<Proxy_ChartDataAxis>();
            var dtBase = data.Data;
            // Each sales point is matched back to its tank's snapshot rows by the same three-digit
            // code, giving stock (sum of Valor) and capacity (ValorParametro).
            foreach(var d in eixoRealizado.Data)
            {
                var eixoSaldos = dataBase.Where(w => w.Data == data.Data && w.IdRef.Substring(w.IdRef.IndexOf('|') + 1).ToInt16().ToString("000") == d.Id).GroupBy(g => new
                {
                    idTanque = g.IdRef.Substring(g.IdRef.IndexOf('|') + 1).ToInt16().ToString("000"),
                    g.ValorParametro,
                    g.Descricao
                }).Select(s => new
                {
                    IdTanque = s.Key.idTanque,
                    ValueColumn = s.Key.idTanque + " - " + s.Key.Descricao,
                    ValorEstoque = Math.Round(s.Sum(a => a.Valor), 3),
                    Capacidade = s.Key.ValorParametro
                }).OrderBy(a => a.IdTanque).ToList();
                foreach(var esq in eixoSaldos) 
                {
                    var valorEstoque = esq.ValorEstoque;
                    // Stock left after the day's sales. With capacity 10000 and sales 500, stock
                    // 3000 gives 2500, which is not critical because 20% of capacity is 2000.
                    // Stock 2000 gives 1500, which is critical.
                    var valorEstoqueSeguranca = valorEstoque - (decimal)d.EixoY;
                    var estoqueCritico = esq.Capacidade * new decimal(0.2) > valorEstoqueSeguranca;
                    // Remaining stock goes to Estoque when not critical and to Estoque Critico
                    // when critical. It goes to neither when it is zero or negative.
                    eixoCapacidade.AddRange([
                        new Proxy_ChartDataAxis(){ Id = d.Id, EixoX=d.EixoX.ToString(), EixoY = Math.Round(estoqueCritico ? 0 : valorEstoqueSeguranca > 0 ? valorEstoqueSeguranca : 0, 3) }
                    ]);
                    eixoCapacidadeCritica.AddRange([
                        new Proxy_ChartDataAxis(){ Id = d.Id, EixoX=d.EixoX.ToString(), EixoY = Math.Round(!estoqueCritico ? 0 : valorEstoqueSeguranca > 0 ? valorEstoqueSeguranca : 0, 3) }
                    ]);
                    var capacidade = esq.Capacidade;
                    // When sales exceed stock, the sales point already held in eixoRealizado is
                    // cut down to the stock (or 0). For example, stock 300, sales 500 and capacity
                    // 10000 give sales 300 and free space 9700.
                    if (valorEstoqueSeguranca < 0)
                    {
                        d.EixoY = valorEstoque > 0 ? valorEstoque : 0;
                        capacidade = capacidade - (decimal)d.EixoY;
                    }
                    else
                    {
                        capacidade = capacidade - valorEstoque;
                    }
                    // Free space is capacity minus what is shown, so the stacked bars add up to
                    // capacity: 2500 + 500 + 7000 = 10000 in the first example.
                    eixoEspacoDisponivel.Add(new Proxy_ChartDataAxis() { Id = d.Id, EixoX = d.EixoX.ToString(), EixoY = Math.Round(capacidade, 3) });
                }
            }
            // List order sets the stacking order of the series.
            return new List<Proxy_Chart>()
            {
                new Proxy_Chart()
                {
                    Label = "Estoque",
                    Color = Proxy_Chart.GetColor(typeColor: enum_Color.keppel),
                    ColumnFacet = enum_Chart2D.Cylinder.ToString(),
                    Opacity = "1",
                    Type = enum_TypeChart.StackingColumn.ToString(),
                    Data = eixoCapacidade,
                },
                new Proxy_Chart()
                {
                    Label = "Estoque Critico",
                    Color = Proxy_Chart.GetColor(typeColor: enum_Color.deepBlush),
                    ColumnFacet = enum_Chart2D.Cylinder.ToString(),
                    Opacity = "1",
                    Type = enum_TypeChart.StackingColumn.ToString(),
                    Data = eixoCapacidadeCritica,
                },
                eixoRealizado,
                new Proxy_Chart()
                {
                    Label = "Espaço Disponivel",
                    Color = Proxy_Chart.GetColor(typeColor: enum_Color.silver),
                    ColumnFacet = enum_Chart2D.Cylinder.ToString(),
                    Opacity = "1",
                    Type = enum_TypeChart.StackingColumn.ToString(),
                    Data = eixoEspacoDisponivel,
                }
            };
        }

        public object EstoqueCombustivelSelecionado(Proxy_Filter filter)
        {
            var dtInicial = filter.DataInicial.ToDateTime();
            var dtFinal = filter.DataFinal.ToDateTime().AddHours(23).AddMinutes(59).AddSeconds(59);
            var dataBase = this.SearchAll(a => a.Data >= dtInicial && a.Data <= dtFinal && a.Tipo == "EST-CMB" && (string.IsNullOrEmpty(filter.EmpresaId) ? true : a.EmpresaId == filter.EmpresaId));
            // ParametroId is read as "tank - text". The trimmed part before the first '-' must
            // equal the three-digit tank code, so "002 - Tanque" selects tank "002".
            dataBase = dataBase.Where(a => a.IdRef.Substring(a.IdRef.IndexOf('|') + 1).ToInt16().ToString("000") == filter.ParametroId.Substring(0, filter.ParametroId.IndexOf('-')).Trim());
            var data = dataBase.OrderByDescending(a => a.Data).FirstOrDefault();
            if (data == null)
                return null;
            var eixoRealizado = new Proxy_Chart()
            {
                Label = "Projeção de Venda",
                Color = Proxy_Chart.GetColor(typeColor: enum_Color.rajah),
                ColumnFacet = enum_Chart2D.Cylinder.ToString(),
                Opacity = "1",
                Type = enum_TypeChart.StackingColumn.ToString(),
                Data = [ ]
            };
            using (var df = new MovimentacoesDocumentoDeVendaRepository())
            {
                var dtVenda = data.Data;
                // Seven projected days. With TipoPeriodo "SN", day x reads the sales of one past
                // day, from 7 days before the snapshot (x = 0) to the day before it (x = 6). With
                // any other value, every iteration reads the same window from 7 days before
                // through the snapshot date.
                for (int x = 0; x < 7; x++)
                {
                    if(filter.TipoPeriodo == "SN")
                    {
                        filter.DataInicial = data.Data.AddDays((-1 * (7 - x))).ToString();
                        filter.DataFinal = filter.DataInicial;
                    }
                    else
                    {
                        filter.DataInicial = data.Data.AddDays(-7).ToString();
                        filter.DataFinal = data.Data.ToString();
                    }
                    // Labels start at the snapshot date and advance one day per point, so past
                    // sales are placed on the following days.
                    eixoRealizado.Data.Add(new Proxy_ChartDataAxis()
                    {
                        Id = filter.ParametroId.Substring(0, filter.ParametroId.IndexOf('-')).Trim(),
                        EixoX = $"{dtVenda:dd/MM/yy}",
                        EixoY = Math.Round(df.ValorVendasCombustivel(filter, data.IdRef.Substring(0, data.IdRef.IndexOf('|')).Trim().ToInt64(), true), 3)
                    });
                    dtVenda = dtVenda.AddDays(1);
                }
            }
            var eixoCapacidade = new List<Proxy_ChartDataAxis>();
            var eixoEspacoDisponivel = new List<Proxy_ChartDataAxis>();
            var eixoSugestao = new List<Proxy_ChartDataAxis>();
            var eixoCritica = new List<Proxy_ChartDataAxis>();
            // totalEstoque carries over from day to day as a running stock, while estoqueParametro
            // is rebuilt from capacity each day.
            var totalEstoque = Math.Round(data.Valor, 3);
            var estoqueParametro = Math.Round(data.ValorParametro, 3);
            foreach(var d in eixoRealizado.Data)
            {
                // Each day, stock drops by the projected sales, and estoqueParametro becomes
                // capacity minus sales minus remaining stock, which is the free space.
                totalEstoque -= Math.Round((decimal)d.EixoY, 3);
                estoqueParametro -= Math.Round((decimal)d.EixoY, 3);
                estoqueParametro -= totalEstoque;
                // A day is critical when stock is below 20% of capacity.
                var estoqueCritico = data.ValorParametro * new decimal(0.2) > totalEstoque;
                eixoCapacidade.AddRange([
                    new Proxy_ChartDataAxis(){ Id = d.Id, EixoX=d.EixoX.ToString(), EixoY = Math.Round(estoqueCritico ? 0 : totalEstoque > 0 ? totalEstoque : 0, 3) }
                ]);
                eixoCritica.AddRange([
                    new Proxy_ChartDataAxis(){ Id = d.Id, EixoX=d.EixoX.ToString(), EixoY = Math.Round(!estoqueCritico ? 0 : totalEstoque > 0 ? totalEstoque : 0, 3) }
                ]);
                if (estoqueCritico)
                {
                    // A purchase is suggested only on critical days, when a positive purchase
                    // amount is given and it fits in the free space.
                    if (filter.ValorParametro != null && filter.ValorParametro > 0 && estoqueParametro > filter.ValorParametro)
                    {
                        // Negative stock is subtracted from the suggested amount, but the full
                        // amount is added to stock and removed from free space. Example: capacity
                        // 10000, stock 3000, sales 600 a day, purchase 5000. Day one gives stock
                        // 2400, space 7000, not critical. Day two gives stock 1800, critical,
                        // space 7600, suggestion 5000, then stock 6800 and space 2600, and 1800 +
                        // 5000 + 600 + 2600 = 10000.
                        eixoSugestao.AddRange([
                            new Proxy_ChartDataAxis()
                            {
                                Id = d.Id,
                                EixoX = d.EixoX.ToString(),
                                EixoY = Math.Round((filter.ValorParametro.Value - (totalEstoque >= 0 ? 0 : Math.Abs(totalEstoque))),3),
                            }
                        ]);
                        totalEstoque += filter.ValorParametro.Value;
                        estoqueParametro -= filter.ValorParametro.Value;
                    }
                }
                // Free space is clamped at 0, then reset to capacity for the next day.
                eixoEspacoDisponivel.Add(new Proxy_ChartDataAxis() { Id = d.Id, EixoX = d.EixoX.ToString(), EixoY = Math.Round(estoqueParametro > 0 ? estoqueParametro : 0, 3) });
                estoqueParametro = data.ValorParametro;
            }
            // Sugestão a Comprar has points only on days a purchase was suggested.
            return new List<Proxy_Chart>()
            {
                new Proxy_Chart()
                {
                    Label = "Estoque",
                    Color = Proxy_Chart.GetColor(typeColor: enum_Color.keppel),
                    ColumnFacet = enum_Chart2D.Cylinder.ToString(),
                    Opacity = "1",
                    Type = enum_TypeChart.StackingColumn.ToString(),
                    Data = eixoCapacidade,
                },
                new Proxy_Chart()
                {
                    Label = "Estoque Critico",
                    Color = Proxy_Chart.GetColor(typeColor: enum_Color.deepBlush),
                    ColumnFacet = enum_Chart2D.Cylinder.ToString(),
                    Opacity = "1",
                    Type = enum_TypeChart.StackingColumn.ToString(),
                    Data = eixoCritica
                },
                new Proxy_Chart()
                {
                    Label = "Sugestão a Comprar",
                    Color = Proxy_Chart.GetColor(typeColor: enum_Color.mariner),
                    ColumnFacet = enum_Chart2D.Cylinder.ToString(),
                    Opacity = "1",
                    Type = enum_TypeChart.StackingColumn.ToString(),
                    Data = eixoSugestao
                },
                eixoRealizado,
                new Proxy_Chart()
                {
                    Label = "Espaço Disponivel",
                    Color = Proxy_Chart.GetColor(typeColor: enum_Color.silver),
                    ColumnFacet = enum_Chart2D.Cylinder.ToString(),
                    Opacity = "1",
                    Type = enum_TypeChart.StackingColumn.ToString(),
                    Data = eixoEspacoDisponivel
                }
            };
        }
    }
}
