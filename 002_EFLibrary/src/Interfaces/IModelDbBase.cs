/*
 * Defines what a database context offers beyond EF Core. That includes its connection and current
 * transaction, session info, schema, version and tenant identifiers, raw SQL execution and
 * queries, and entity metadata lookups. It also covers embedded resource reading, system-info
 * reads, script running, bulk and seed loading, and the UpdateDb upgrade. HasPendingUpdate
 * compares the stored database version with DbVersion, and UpdateDb writes DbVersion.
 */
using Dapper;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using System;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;
using System.Reflection;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.DataObjects;
using FenteDex.Library.DataObjects.Config;
using FenteDex.Library.Interfaces;
using FenteDex.EFLibrary.Core.Interfaces;

namespace FenteDex.EFLibrary.Interfaces
{
    public interface IModelDbBase : IDisposable
    {
        /// <summary>
        /// Retorna o SIS00.Id
        /// </summary>
        string AppId { get; }
     
        DbTransaction CurrentTransaction { get; }
        DbConnection DbConnection { get; }

        ISessionInfo SessionInfo { get; }

        /// <summary>
        /// Compared by HasPendingUpdate with the stored sis00 version and written to that row by
        /// UpdateDb.
        /// </summary>
        string DbVersion { get; }
        string DefaultSchema { get; }
        string TenantId { get; }


        int ExecuteSqlCommand(string sql, params object[] parameters);
        /// <summary>
        /// A call with only the SQL text binds to this overload, because C# prefers it over the
        /// expanded params form.
        /// </summary>
        int ExecuteSqlCommand(string sql, CommandType cmdtype = CommandType.Text, DynamicParameters? parameters = null);
        IEnumerable<T> Query<T>(string sql, object? param = null);
        T? QueryFirstOrDefault<T>(string sql, object? param = null);
        IEnumerable<T> QueryInTenant<T>(string tenantid, string sql, object param = null);

        string[] GetEntityMembers(Type entity);
        string[] GetPKNames(Type entity);
        DbSet<TEntity> SetEntity<TEntity>() where TEntity : EntityBase;
        string GetResourceContentString(string name);

        T? GetSis00Value<T>(string column);

        bool HasPendingUpdate(string appid);

        void BulkData<T>(IEnumerable<T> data) where T : class;
        void ExecuteScripts(Assembly assembly, string scripttype, string? filter = null);
        void SeedData<T>(string resource, bool keepidentity = false) where T : EntityBase;
        
        void UpdateDb(AppConfig config);

        string? GetSelect(string name);
        string GetProvider();
        void Hangfire_CreateJob(JobData data);
        void SetSessionContext(string key, string value);
    }
}
