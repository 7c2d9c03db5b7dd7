/*
 * Reads the stored system information and passes update checks and updates through to the model
 * context. AppInfo loads the first InformacaoDoSistema record on first access and caches it.
 */
using FenteDex.DashBoard.Api.Infrastructure;
using FenteDex.DashBoard.Api.Model;
using FenteDex.DashBoard.Api.Models.Basemodels;
using FenteDex.Library.DataObjects.Config;
using System.Linq;

namespace FenteDex.DashBoard.Api.Repository
{
    public class SistemaRepository : BaseRepository<InformacaoDoSistema, ModelDb>
    {
        #region Fields
        private InformacaoDoSistema _appinfo;
        
        #endregion Fields

        #region Properties

        public InformacaoDoSistema AppInfo
        {
            get
            {
                // The cache holds only a non-null result, so while no record exists every read
                // queries the database again.
                if (null == _appinfo)
                {
                    _appinfo = GetInfos();
                }

                return _appinfo;
            }
        }
        #endregion Properties

        #region Constructors
        public SistemaRepository() : base(null)
        {
        }
        #endregion Constructors


        #region Methods
        public bool ApplyPendingUpdate(AppConfig appconfig)
        {
            // The result is always true once UpdateDb returns, and any exception from UpdateDb
            // reaches the caller.
            ModelContext.UpdateDb(appconfig);
            return true;
        }

        public InformacaoDoSistema GetInfos()
        {
            return ModelContext.InformacaoDoSistema.FirstOrDefault();
        }

        public bool HasPendingUpdate(string appid)
        {
            return ModelContext.HasPendingUpdate(appid);
        }

        #endregion Methods
    }
}
