/*
 * Sets up the MongoDB-backed Entity Framework context for the dashboard. It registers the
 * system-info entity and the six movement collections. On configuration it reads appsettings.json
 * from the current working directory. It takes the "Host" value stored on the AppDomain, and the
 * first dot-separated part of that value selects the connection string by name, with
 * DefaultConnection used when no entry has that name. The database name comes from the path of
 * that Mongo URL. Repositories built on this context query the DbSet properties declared at the
 * end.
 */
using FenteDex.DashBoard.Api.Infrastructure;
using FenteDex.EFLibrary.BaseObjects;
using FenteDex.EFLibrary.Interfaces;
using FenteDex.DashBoard.Api.Models.Basemodels;
using FenteDex.Library.DataObjects;
using Hangfire;
using MongoDB.Driver;
using System;
using MongoDB.EntityFrameworkCore.Extensions;
using Microsoft.EntityFrameworkCore;
using System.Linq;
using Microsoft.Extensions.Configuration;
using System.IO;

namespace FenteDex.DashBoard.Api.Model
{
    public class ModelDb : ModelDbBase, IModelDbBase
    {
        public ModelDb() : base()
        {
        }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            IConfigurationRoot config = new ConfigurationBuilder()
                .SetBasePath(Directory.GetCurrentDirectory())
                .AddJsonFile("appsettings.json")
                .Build();

            // Example: a host value of "alpha.beta" splits into "alpha" and "beta", so "alpha"
            // becomes the connection string name looked up below.
            var host = AppDomain.CurrentDomain.GetData("Host").ToStringOrDefault();
            var hosts = host.Split('.');
            var firstCDNarea = hosts.FirstOrDefault();

            string connectionString = config.GetConnectionString(firstCDNarea);
            if (connectionString == null)
            {
                //Usa o DefaultConnection
                connectionString = config.GetConnectionString("DefaultConnection");
            }

            // MongoUrl parses the connection string, and its DatabaseName is the database segment
            // of the URL, so each connection string must name its database.
            MongoUrl mongoUrl = new MongoUrl(connectionString);
            optionsBuilder.UseMongoDB(connectionString, mongoUrl.DatabaseName);

            // Turning off automatic transactions means SaveChanges does not wrap its writes in a
            // transaction on its own.
            this.Database.AutoTransactionBehavior = AutoTransactionBehavior.Never;
        }

        
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // The base configuration runs first, so the registrations below add to whatever the
            // base model already defines.
            base.OnModelCreating(modelBuilder);

            modelBuilder.Entity<InformacaoDoSistema>();

            modelBuilder.Entity<MovimentacoesAbastecimento>();
            modelBuilder.Entity<MovimentacoesContaCorrente>();
            modelBuilder.Entity<MovimentacoesDocumentoVenda>();
            modelBuilder.Entity<MovimentacoesPlanoConta>();
            modelBuilder.Entity<MovimentacoesSaldo>();
            modelBuilder.Entity<MovimentacoesTitulo>();
        }

        /// <summary>
        /// Reports the version of the assembly that contains this context, not a value read from
        /// the database.
        /// </summary>
        public override string DbVersion => this.GetType().Assembly.GetName().Version.ToString();

        public override void Hangfire_CreateJob(JobData data)
        {
        }

        #region Properties

        public virtual DbSet<InformacaoDoSistema> InformacaoDoSistema { get; set; }
        public virtual DbSet<MovimentacoesAbastecimento> MovimentacoesAbastecimentos { get; set; }
        public virtual DbSet<MovimentacoesContaCorrente> MovimentacoesContaCorrente { get; set; }
        public virtual DbSet<MovimentacoesDocumentoVenda> MovimentacoesDocumentoVenda { get; set; }
        public virtual DbSet<MovimentacoesPlanoConta> MovimentacoesPlanoDeConta { get; set; }
        public virtual DbSet<MovimentacoesSaldo> MovimentacoesSaldo { get; set; }
        public virtual DbSet<MovimentacoesTitulo> MovimentacoesTitulo { get; set; }

        #endregion Properties
    }
}
