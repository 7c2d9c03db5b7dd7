/*
 * Stores MovimentacoesContaCorrente records received as a JSON list by merging them into the base
 * repository, keyed on Id.
 */
using FenteDex.DashBoard.Api.Infrastructure;
using FenteDex.DashBoard.Api.Models.Basemodels;
using FenteDex.Library.Converters;

namespace FenteDex.DashBoard.Api.Repository
{
    public class MovimentacoesContaCorrenteRepository: BaseRepository<MovimentacoesContaCorrente, Model.ModelDb>
    {
        public MovimentacoesContaCorrenteRepository() : base(null) { }

        public int AddOrUpdatePayload(string jsonData)
        {
            try
            {
                var Lst = Json.Deserializejson<List<MovimentacoesContaCorrente>>(jsonData);
                return MergeAll(Lst, a => a.Id);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
            // If deserializing or merging throws, the exception is logged and 0 is returned
            // instead.
            return 0;
        }
    }
}
