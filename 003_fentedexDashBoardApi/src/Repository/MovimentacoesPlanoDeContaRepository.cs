/*
 * Deserializes a JSON list of account-plan movements and passes it to MergeAll keyed by Id,
 * logging any exception and returning 0 instead. ValorDespesa totals the Valor of movements in the
 * filter's date range whose PcId starts with "310.", optionally limited to one company, adding
 * type "C" and subtracting every other type.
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
    public class MovimentacoesPlanoDeContaRepository : BaseRepository<MovimentacoesPlanoConta, Model.ModelDb>
    {
        public int AddOrUpdatePayload(string jsonData)
        {
            try
            {
                var payload = Json.Deserializejson<List<MovimentacoesPlanoConta>>(jsonData);
                return this.MergeAll(payload, a => a.Id);
            }
            catch (Exception exc)
            {
                Logger.Error(exc);
            }
            return 0;
        }

        public decimal ValorDespesa(Proxy_Filter filter) 
        {
            var dtInicial = filter.DataInicial.ToDateTime();
            // Moving the final date to 23:59:59 keeps records stamped at any time on the last day
            // inside the range.
            var dtFinal = filter.DataFinal.ToDateTime().AddHours(23).AddMinutes(59).AddSeconds(59);
            var dataBase = this.SearchAll(a => a.Data >= dtInicial && a.Data <= dtFinal && a.PcId.StartsWith("310.") && (string.IsNullOrEmpty(filter.EmpresaId) ? true : a.EmpresaId == filter.EmpresaId));
            return dataBase.Sum(a => a.Valor * (a.Tipo == "C" ? 1 : -1));
        }
    }
}
