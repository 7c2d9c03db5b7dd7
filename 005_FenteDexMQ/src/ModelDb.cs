/*
 * EF context for the MQ database: the session's tenant picks provider and connection string, mq is
 * the default schema, and two configuration classes map the connection and system-information
 * tables.
 */
using FenteDex.BaseModels.MessageQueue;
using FenteDex.EFLibrary.BaseObjects;
using FenteDex.Library.DataObjects;
using FenteDex.MQ.EFModel.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Pomelo.EntityFrameworkCore.MySql.Infrastructure;

namespace FenteDex.MQ.EFModel
{
    public class ModelDb : ModelDbBase
    {
        public ModelDb(IServiceProvider serviceprovider) : base(serviceprovider)
        {
        }

        public override string DefaultSchema => "mq";

        public override string GetProvider() => SessionInfo.AppConfig.Tenant.DbCnnProvider;

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            var cnnstring = SessionInfo.AppConfig.Tenant.DbCnnString;

            // Exact, case-sensitive match; any other value, null included, falls to SQL Server.
            if (GetProvider() == "MySql")
            {
                // MariaDB 10.11 is fixed rather than detected, the schema is ignored on this
                // provider, and the pending-model-changes warning is silenced so a model that
                // differs from the migrations does not block the update.
                optionsBuilder.UseMySql(cnnstring, new MariaDbServerVersion(new Version(10, 11)), o => o.SchemaBehavior(MySqlSchemaBehavior.Ignore))
                              .ConfigureWarnings(w => w.Ignore(RelationalEventId.PendingModelChangesWarning));
            }
            else
            {
                optionsBuilder.UseSqlServer(cnnstring);
            }
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            base.OnModelCreating(modelBuilder);

            // Set after the base call so it overrides any default schema the base configuration
            // sets.
            modelBuilder.HasDefaultSchema(DefaultSchema);
            modelBuilder.ApplyConfiguration(new SIS00Configuration());
            modelBuilder.ApplyConfiguration(new SIS01Configuration());
        }

        public override string DbVersion => this.GetType().Assembly.GetName().Version.ToString();

        public override void Hangfire_CreateJob(JobData data)
        {
        }

        #region Properties

        public virtual DbSet<Conexao> Conexoes { get; set; }
        public virtual DbSet<InformacaoDoSistema> InformacaoDoSistema { get; set; }

        #endregion Properties
    }
}
