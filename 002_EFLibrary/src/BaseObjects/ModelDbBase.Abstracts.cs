/*
 * Base for the EF contexts: subclasses supply DbVersion and the Hangfire_CreateJob hook, and
 * TenantId is null when the session, its config or its tenant is missing.
 */
using FenteDex.Library.DataObjects;

namespace FenteDex.EFLibrary.BaseObjects
{
    public abstract partial class ModelDbBase
    {
        #region Construtores
        protected ModelDbBase()
        {
        }

        #endregion

        #region Propriedades

        public abstract string DbVersion { get; }

        public string TenantId => this._sessionInfo?.AppConfig?.Tenant?.Id;

        #endregion

        #region Metodos Abstratos
        public abstract void Hangfire_CreateJob(JobData data);

        #endregion
    }
}
