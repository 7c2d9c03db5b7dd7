/*
 * Stores incoming title movements and builds the title summaries shown on the dashboard. A JSON
 * payload is deserialized and merged by Id. Both queries filter by a date range, the action type
 * in TipoAcao and optional document and company ids. Titulo returns formatted open and settled
 * totals plus the distinct documents found. TituloDetalhes groups the matching rows into pie
 * slices with percentage labels.
 */
using FenteDex.DashBoard.Api.Infrastructure;
using FenteDex.DashBoard.Api.Model;
using FenteDex.DashBoard.Api.Models.Basemodels;
using System.Collections.Generic;
using FenteDex.DashBoard.Api.Models.Proxies;
using System;
using FenteDex.Library.Converters;
using System.Linq;

namespace FenteDex.DashBoard.Api.Repository
{
    public class MovimentacoesTituloRepository : BaseRepository<MovimentacoesTitulo, ModelDb>
    {
        public MovimentacoesTituloRepository() : base(null)
        {
        }

        /// <summary>
        /// Processo genérico para qualquer entity que extendeu MongoBaseEntityBase para Mongodb
        /// </summary>
        /// <param name="jsonData"></param>
        /// <returns></returns>
        public int AddOrUpdatePayload(string jsonData)
        {
            try
            {
                // Any deserialization or merge failure falls into the catch, so a bad payload is
                // logged and reported as 0 instead of being thrown.
                List<MovimentacoesTitulo> objs = Json.Deserializejson<List<MovimentacoesTitulo>>(jsonData);

                // Rows are matched on Id, and MergeAll's count is returned to the caller.
                return this.MergeAll(objs, a => a.Id);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }

            return 0;
        }

        public object Titulo(Proxy_Filter filter)
        {
            DateTime dtInicial = filter.DataInicial.ToDateTime();

            // Example: a final date parsed as midnight becomes 23:59:59 of that same day, so
            // movements later that day still fall inside the range.
            DateTime dtFinal = filter.DataFinal.ToDateTime().AddHours(23).AddMinutes(59).AddSeconds(59);

            IEnumerable<MovimentacoesTitulo> list = this.SearchAll(a => a.DataMovimento >= dtInicial && a.DataMovimento <= dtFinal
                && a.Tipo == filter.TipoAcao
                && (string.IsNullOrEmpty(filter.DocumentoId) ? true : a.DocInfo_Id == filter.DocumentoId)
                && (string.IsNullOrEmpty(filter.EmpresaId) ? true : a.EmpresaId == filter.EmpresaId)
                );

            // Situation "Q" counts as open, and every other situation counts as settled.
            // GetValueOrDefault below turns a null sum into 0, and "N2" formats the number with
            // two decimals in the current culture.
            var ValEmAberto = list?.Where(a => a.Situacao == "Q").Sum(a => a.Valor);
            var ValBaixado = list?.Where(a => a.Situacao != "Q").Sum(a => a.Valor);
            // Grouping on the id and name pair yields each document once, even when it has many
            // titles.
            var Patrons = list?.GroupBy(a => new { a.DocInfo_Id, a.DocInfo_Nome })?.Select(a => new { a.Key.DocInfo_Id, a.Key.DocInfo_Nome }).ToList();

            return new
            {
                ValorEmAberto = ValEmAberto.GetValueOrDefault().ToString("N2"),
                ValorTotalBaixado = ValBaixado.GetValueOrDefault().ToString("N2"),
                Lista = Patrons
            };
        }

        public object TituloDetalhes(Proxy_Filter filter)
        {
            DateTime dtInicial = filter.DataInicial.ToDateTime();

            DateTime dtFinal = filter.DataFinal.ToDateTime().AddHours(23).AddMinutes(59).AddSeconds(59);

            // Example: "Q;B" becomes ["Q","B"], and a row matches when its Situacao is either
            // code.
            string[] situacao = (filter.SituacaoId ?? string.Empty).Split(";");

            IEnumerable<MovimentacoesTitulo> list = this.SearchAll(a => a.DataMovimento >= dtInicial && a.DataMovimento <= dtFinal
                && a.Tipo == filter.TipoAcao
                && (string.IsNullOrEmpty(filter.DocumentoId) ? true : a.DocInfo_Id == filter.DocumentoId)
                && (string.IsNullOrEmpty(filter.SituacaoId) || filter.SituacaoId == "*" ? true : situacao.Contains(a.Situacao))
                && (string.IsNullOrEmpty(filter.ParametroId) || filter.ParametroId == "*" ? true : a.DocInfo_Id == filter.ParametroId)
                && (string.IsNullOrEmpty(filter.EmpresaId) ? true : a.EmpresaId == filter.EmpresaId)
                );

            // The description joins the name and the extra info with " - " only when extra info
            // exists. The first ToList materializes the groups before the sums are taken in
            // memory.
            List<Proxy_ChartPie> gridData = list
                .GroupBy(g => new { Id = g.DocInfo_Id, Descricao = g.DocInfo_Nome + (string.IsNullOrEmpty(g.DocInfo_InfoAdicional) ? string.Empty : " - ") + g.DocInfo_InfoAdicional })
                .ToList()
                .Select(s => new Proxy_ChartPie
                {
                    Id = s.Key.Id,
                    Item = s.Key.Descricao,
                    Valor = s.Sum(a => a.Valor)
                })
                .ToList();

            decimal valorTotal = gridData.Sum(a => a.Valor);
            gridData.ForEach(a =>
            {
                a.ValorTotal = valorTotal;
                // Example: a slice of 25 in a total of 200 gives "12.5%". When the total is 0 the
                // label is "0%", which avoids dividing by zero.
                a.Label = $"{(valorTotal == 0 ? 0 : Math.Round((a.Valor * 100) / valorTotal, 3))}%";
            });

            return gridData;
        }
    }
}
