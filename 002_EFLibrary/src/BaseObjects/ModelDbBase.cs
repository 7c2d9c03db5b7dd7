/*
 * Serves as an Entity Framework Core context base that also runs raw SQL through Dapper on the
 * context's own connection, passing EF's current transaction so both kinds of work commit
 * together. Schema upkeep runs through UpdateDb: a hook before migrations, a hook after, seeding,
 * embedded script creation, and last a row in the sis00 system-info table that stores the database
 * and system versions. HasPendingUpdate reads that stored version back and compares it with
 * DbVersion. Embedded .sql and JSON resources are read from assemblies and then run as batches or
 * bulk-merged, with script and seed failures logged rather than thrown.
 */
using Dapper;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Query;
using NLog;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Z.BulkOperations;
using FenteDex.EFLibrary.Extensions;
using FenteDex.EFLibrary.Interfaces;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.DataObjects;
using FenteDex.Library.DataObjects.Config;
using FenteDex.Library.Extensions;
using FenteDex.Library.Interfaces;
using Microsoft.Extensions.DependencyInjection;

namespace FenteDex.EFLibrary.BaseObjects
{
    public abstract partial class ModelDbBase : DbContext, IModelDbBase
    {
        #region Atributos                
        /// <summary>
        /// Set once in the constructor and returned unchanged by SessionInfo.
        /// </summary>
        private ISessionInfo _sessionInfo;
        
        /// <summary>
        /// Shared by every instance and created on first use by the Logger getter.
        /// </summary>
        private static Logger _logger;

        #endregion

        #region Construtores
        /// <summary>
        /// GetService returns null when no ISessionInfo is registered, so SessionInfo can be null.
        /// </summary>
        public ModelDbBase(IServiceProvider serviceprovider)
        {
            this._sessionInfo = serviceprovider.GetService<ISessionInfo>();
        }

        #endregion

        #region Propriedades

        /// <summary>
        /// Runs a query on every read; TOP(1) is SQL Server syntax, and the value is null when the
        /// table has no rows.
        /// </summary>
        public virtual string AppId
        {
            get
            {
                var query = $"SELECT TOP(1) sis00_id FROM {this.DefaultSchema}.sis00_informacoesdosistema";

                return QueryFirstOrDefault<string>(query);
            }
        }

        /// <summary>
        /// Null when EF has no open transaction; every Dapper call here passes it, so raw SQL joins
        /// a transaction started with Database.BeginTransaction.
        /// </summary>
        public DbTransaction CurrentTransaction
        {
            get
            {
                return this.Database.CurrentTransaction?.GetDbTransaction();
            }
        }


        /// <summary>
        /// The same connection EF uses; Dapper opens it for a command if it is closed.
        /// </summary>
        public DbConnection DbConnection
        {
            get
            {
                return this.Database.GetDbConnection();
            }
        }

        public ISessionInfo SessionInfo
        {
            get
            {                
                return this._sessionInfo;
            }
        }

        public static Logger Logger
        {
            get
            {
                if (_logger == null)
                {
                    _logger = LogManager.GetLogger("ModelDbConnectionFactory");
                }
                return _logger;
            }
        }

        /// <summary>
        /// Prefixed to every sis00 query in this class, so an override moves all of them to another
        /// schema.
        /// </summary>
        public virtual string DefaultSchema
        {
            get
            {
                return "dbo";
            }
        }

        #endregion

        #region Metodos Abstratos
        /// <summary>
        /// These base versions are defaults for providers to override: no select text, an empty
        /// provider, a null tenant query result and no session context.
        /// </summary>
        public virtual string? GetSelect(string name) { return null; }

        /// <summary>
        /// An empty provider makes the dbType filter in CreateDbScripts match every resource name,
        /// because Contains with an empty string is true.
        /// </summary>
        public virtual string GetProvider()
        {
            return string.Empty;
        }

        public virtual IEnumerable<T> QueryInTenant<T>(string tenantid, string sql, object param = null)
        {
            return null;
        }

        public DbSet<TEntity> SetEntity<TEntity>() where TEntity : EntityBase
        {
            return this.Set<TEntity>();
        }

        public virtual void SetSessionContext(string key, string value)
        {

        }

        #endregion

        #region Metodos Protegidos

        /// <summary>
        /// Existing hints followed by a space are removed first, so hints are not doubled. Then
        /// WITH (NOLOCK) goes before the next WHERE, join keyword or ON after each FROM or join
        /// keyword. Example: 'SELECT a FROM t x INNER JOIN u y ON x.k = y.k WHERE z' becomes
        /// 'SELECT a FROM t x WITH (NOLOCK) INNER JOIN u y WITH (NOLOCK) ON x.k = y.k WHERE z'.
        /// </summary>
        protected virtual string Handle_WITHNOLOCK(string value)
        {
            string valuerestored = value.Replace("WITH (NOLOCK) ", "");

            int offset = 0;
            string pattern_from = @"(?i)\bfrom\b\s|\binner\b\s|\bleft\b\s|\bright\b\s|\bfull\b\s|\bcross\b\s";
            string pattern_alias_end = @"(?i)\bwhere\b\s|\binner\b\s|\bleft\b\s|\bright\b\s|\bfull\b\s|\bcross\b\s|(?<=\s)on\b\s";

            // aplica as alteraçãoes nos froms
            foreach (Match m_from in Regex.Matches(valuerestored, pattern_from))
            {
                // Match positions refer to the string before any insertion, so offset adds the
                // length of every hint inserted so far.
                int index = m_from.Index + m_from.Value.Length + offset;

                // captura os aliases
                var m_alias_end = Regex.Matches(valuerestored.Substring(index), pattern_alias_end).FirstOrDefault();

                // If no terminator follows the table, as with a final FROM that has no WHERE,
                // nothing is inserted for it.
                if (m_alias_end != null)
                {
                    valuerestored = valuerestored.Insert(index + m_alias_end.Index, "WITH (NOLOCK) ");
                    offset += "WITH (NOLOCK) ".Length;
                }

            }

            return valuerestored;
        }

        /// <summary>
        /// Runs embedded .sql resources whose names end in .sql, contain Procedures, Functions,
        /// Triggers or Views, and contain the database type, in name order. Example: provider
        /// SqlClient selects names containing SqlServer. UpdateDb calls this without an assembly,
        /// so the base version runs nothing there, and an override must pass an assembly.
        /// </summary>
        protected virtual void CreateDbScripts(AppConfig config, Assembly? assembly = null)
        {
            if (assembly == null)
                return;

            try
            {
                var provider = this.GetProvider();
                var dbType = provider == "SqlClient" ? "SqlServer" : provider;


                foreach (string resourceName in assembly.GetManifestResourceNames()
                                                        .Where(x => x.EndsWith(".sql"))
                                                        .Where(x => x.Contains("Procedures") || x.Contains("Functions") || x.Contains("Triggers") || x.Contains("Views"))
                                                        .Where(x => x.Contains(dbType))
                                                        .OrderBy(x => x)
                                                        .ToList())
                {

                    Logger.Info("Criando o script: " + resourceName);


                    try
                    {
                        using (var stream = assembly.GetManifestResourceStream(resourceName))
                        using (var reader = new StreamReader(stream, Encoding.UTF8))
                        {

                            // A resource can hold several statements separated by --SPLIT-HERE
                            // markers, and each part runs as its own command.
                            foreach (var item in reader.ReadToEnd().Split("--SPLIT-HERE"))
                            {

                                if (!string.IsNullOrEmpty(item))
                                {
                                    var text = item.Trim();

                                    // The placeholders take the tenant's database names; a null
                                    // config.Tenant throws here, and only this resource is
                                    // skipped.
                                    text = text.Replace("{db_name}", config.Tenant.DbName);
                                    text = text.Replace("{db_name_hfr}", config.Tenant.DbNameHfr);


                                    // A part that ends in a line holding only GO loses those two
                                    // letters, because GO is a client batch separator and not a
                                    // statement the server runs.
                                    if (Regex.IsMatch(text, @"(^|\n)\s*GO$"))
                                    {
                                        text = text.Remove(text.Length - 2);
                                    }

                                    // A call with only the SQL text binds to the CommandType
                                    // overload, because C# prefers a normal-form match over an
                                    // expanded params match.
                                    ExecuteSqlCommand(text.Trim());
                                }
                            }

                        }
                    }
                    catch (Exception ex)
                    {
                        // Failures are logged per resource and the loop continues, so later
                        // scripts still run.
                        Logger.Error(ex.FullMessageException() + " - (" + resourceName + ")");
                    }
                }

            }
            catch (Exception ex)
            {
                Logger.Error(ex.FullMessageException());
            }


        }

        protected virtual void PreUpdate(string dbversion)
        {

        }

        protected virtual void PosUpdate(string dbversion)
        {

        }

        protected virtual void SeedingData()
        {

        }

        /// <summary>
        /// The COUNT is read as a bool: 0 leads to an INSERT, and 1 or more to an UPDATE of the row
        /// for config.AppId. DbVersion is written in both cases, so HasPendingUpdate later finds it
        /// matching.
        /// </summary>
        protected virtual void UpdateSystemInfo(AppConfig config)
        {
            string query = $"SELECT COUNT(sis00_id) FROM {this.DefaultSchema}.sis00_informacoesdosistema WHERE sis00_id = @appid";

            var inited = this.QueryFirstOrDefault<bool>(query, new { appid = $"{config.AppId}" });

            // Without a tenant, the MQ url column is written as NULL.
            string? mqurl = config.Tenant != null ? $"{config.Tenant.UrlMq}" : null;

            if (inited == false)
            {
                query = $"INSERT INTO {this.DefaultSchema}.sis00_informacoesdosistema(sis00_id, sis00_mqurl, sis00_versaodb, sis00_versaosistema) VALUES (@appid, @mqurl, @dbversion, @version)";

            }
            else
            {
                query = $"UPDATE {this.DefaultSchema}.sis00_informacoesdosistema SET sis00_mqurl = @mqurl , sis00_versaodb = @dbversion, sis00_versaosistema = @version " +
                        $"WHERE sis00_id = @appid";

            }

            this.ExecuteSqlCommand(query, CommandType.Text, new DynamicParameters(new { appid = $"{config.AppId}", mqurl, dbversion = DbVersion, version = $"{config.Version}" }));
        }

        #endregion

        #region Metodos Publicos
        /// <summary>
        /// Scalar property names come first, then navigation names; a type absent from the model
        /// gives an empty array.
        /// </summary>
        public string[] GetEntityMembers(Type entity)
        {
            var members = new List<string>();

            var entityType = Model.FindEntityType(entity);

            if (entityType != null)
            {
                var properties = entityType.GetProperties();
                var navigations = entityType.GetNavigations();

                members.AddRange(properties.Select(x => x.Name));
                members.AddRange(navigations.Select(x => x.Name));
            }


            return members.ToArray();
        }

        /// <summary>
        /// Key property names come in the key's own order, which matters for composite keys; the
        /// array is empty when the type is unmapped or has no key.
        /// </summary>
        public string[] GetPKNames(Type entity)
        {

            var entityType = Model.FindEntityType(entity);

            if (entityType != null)
            {

                var pk = entityType.FindPrimaryKey();
                if (pk != null)
                    return pk.Properties.Select(x => x.Name).ToArray();
            }

            return Array.Empty<string>();
        }


        /// <summary>
        /// Carrega o recurso incorporado ao Assembly como texto.
        /// Faz a checagem do Assembly em todos os Assemblies da aplicação.
        /// </summary>
        public string GetResourceContentString(string name)
        {

            // The assembly is found by trimming the name one segment at a time from the right. For
            // 'A.B.Data.json' it tries 'A.B.Data.json', then 'A.B.Data', 'A.B' and 'A', and takes
            // the first loaded assembly whose full name contains the candidate.
            var stringparts = name.Split(".");
            var assemblyName = string.Empty;
            Assembly assembly = null;

            while (stringparts.Any())
            {
                assemblyName = string.Join(".", stringparts);
                assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(x => x.FullName.Contains(assemblyName));
                if (assembly != null)
                    break;

                stringparts = stringparts.SkipLast(1).ToArray();
            }
            if (assembly == null)
            {
                throw new Exception($"Assembly para o recurso {name} não encontrado!");
            }

            // The first manifest name that contains the whole requested name wins, so a name
            // shared by two resources returns whichever is listed first.
            var resname = assembly.GetManifestResourceNames().FirstOrDefault(x => x.Contains(name));

            if (String.IsNullOrEmpty(resname))
            {
                throw new Exception($"Recurso ({name}) não encontrado no Assembly ({assemblyName})!");
            }

            using (Stream stream = assembly.GetManifestResourceStream(resname))
            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
            {
                if (stream != null && reader != null)
                {
                    return reader.ReadToEnd();
                }
            }

            return string.Empty;
        }



        /// <summary>
        /// Obtem uma coluna da tabela informacoesdosistema do tenant atual
        /// </summary>
        public T? GetSis00Value<T>(string column)
        {
            // The column text goes into the SQL as given, not as a parameter; with no WHERE
            // clause, the first returned row is read.
            var sql = $"SELECT {column} FROM {this.DefaultSchema}.sis00_informacoesdosistema ";
            try
            {
                return QueryFirstOrDefault<T>(sql);
            }
            catch
            {
                // Any query error, such as a missing table or column, yields default(T) instead of
                // throwing.
                return default(T);
            }
        }

        /// <summary>
        /// Checa a diferença de versao do BD
        /// </summary>
        /// <param name="appid"></param>
        public bool HasPendingUpdate(string appid)
        {
            var query = $"SELECT sis00_versaodb FROM {this.DefaultSchema}.sis00_informacoesdosistema WHERE sis00_id = @appid";
            string ver;
            try
            {
                ver = QueryFirstOrDefault<string>(query, new { appid });
            }
            catch
            {
                // A failed read is compared as an empty string, and a missing row as null, against
                // DbVersion; any difference reports an update as pending.
                ver = string.Empty;
            }
            if (ver != this.DbVersion)
                return true;

            return false;
        }

        public int ExecuteSqlCommand(string sql, params object[] parameters)
        {
            return this.DbConnection.Execute(sql, parameters, transaction: this.CurrentTransaction);
        }

        /// <summary>
        /// The CommandType overload lets callers run a stored procedure by name; the
        /// ExecuteSqlCommand calls in this class pass none, so they run as text.
        /// </summary>
        public int ExecuteSqlCommand(string sql, CommandType cmdtype = CommandType.Text, DynamicParameters parameters = null)
        {

            return this.DbConnection.Execute(sql, parameters, transaction: this.CurrentTransaction, commandType: cmdtype);
        }

        public IEnumerable<T> Query<T>(string sql, object param = null)
        {

            // Buffered mode reads every row before returning, so the reader is closed before the
            // next command uses the connection.
            return this.DbConnection.Query<T>(sql, param, transaction: this.CurrentTransaction, buffered: true);


        }

        /// <summary>
        /// No CurrentTransaction is attached here; the transaction comes only from the
        /// CommandDefinition.
        /// </summary>
        public async Task<IEnumerable<T>> QueryAsync<T>(CommandDefinition command)
        {
            return await this.DbConnection.QueryAsync<T>(command).ConfigureAwait(false);
        }

        public async Task<IEnumerable<T>> QueryAsync<T>(string sql, DynamicParameters parameters)
        {
            return await this.DbConnection.QueryAsync<T>(sql, parameters, transaction: this.CurrentTransaction).ConfigureAwait(false);
        }

        /// <summary>
        /// Retorna o primeiro valor do Query ou o default do tipo especificado caso nao exista
        /// </summary>
        public T? QueryFirstOrDefault<T>(string sql, object param = null)
        {

            return this.DbConnection.QueryFirstOrDefault<T>(sql, param, transaction: this.CurrentTransaction);
        }

        public virtual void SeedData<T>(string resource, bool keepidentity = false) where T : EntityBase
        {
            try
            {

                Logger.Info($"Inserindo dados de: {resource}");

                var resourcestr = this.GetResourceContentString(resource);

                if (string.IsNullOrEmpty(resourcestr))
                    throw new Exception($"Conteúdo do recurso ({resource}) inválido!");


                // The JSON must be an object whose Data member holds the rows; a null result
                // becomes an exception, which the catch below logs.
                var initialdata = JsonConvert.DeserializeObject<InitialData<T>>(resourcestr) ??
                    throw new Exception($"Não foi possível converter o recursos ({resource})!");

                // IncludeGraph also merges related entities reachable from each row; keepidentity
                // decides whether identity values from the JSON are written.
                this.BulkMerge(initialdata.Data, o =>
                {
                    o.IncludeGraph = true;
                    o.MergeKeepIdentity = keepidentity;
                });



            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so one bad seed resource does not stop
                // UpdateDb.
                Logger.Error(ex.FullMessageException());
            }
        }

        /// <summary>
        /// Atualiza o Database
        /// </summary>
        public void UpdateDb(AppConfig config)
        {
            // Order matters: hooks run around Migrate, then seeding and scripts, and system info
            // comes last. A Migrate error propagates and leaves the stored version unchanged,
            // while seed and script errors are only logged.
            this.PreUpdate(DbVersion);

            //rodar as migrations
            Database.Migrate();

            this.PosUpdate(DbVersion);

            // cria os dados iniciais para a aplicacao
            this.SeedingData();

            // cria os scripts do banco
            this.CreateDbScripts(config);

            this.UpdateSystemInfo(config);

        }

        public void ExecuteScripts(Assembly assembly, string scripttype, string? filter = null)
        {
            try
            {

                List<string> resources;

                // Names must end in .sql and contain scripttype; a non-empty filter narrows them
                // by one more substring.
                var scripts = assembly.GetManifestResourceNames()
                                     .Where(r => r.EndsWith(".sql") && r.Contains(scripttype));

                if (!String.IsNullOrEmpty(filter))
                {
                    resources = scripts.Where(x => x.Contains(filter)).ToList();
                }
                else
                {
                    resources = scripts.ToList();
                }

                foreach (string resourceName in resources)
                {
                    try
                    {
                        using (var stream = assembly.GetManifestResourceStream(resourceName))
                        using (var reader = new StreamReader(stream, Encoding.UTF8))
                        {
                            // Batches are split on lines holding only GO, matched
                            // case-sensitively; blank batches are skipped.
                            foreach (var item in Regex.Split(reader.ReadToEnd(), @"^\s*GO\s*$", RegexOptions.Multiline))
                            {

                                if (!string.IsNullOrEmpty(item.Trim()))
                                {
                                    ExecuteSqlCommand(item.Trim());
                                }
                            }

                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex.FullMessageException() + " - (" + resourceName + ")");
                    }
                }

            }
            catch (Exception ex)
            {
                Logger.Error(ex.FullMessageException());
            }
        }


        /// <summary>
        /// Works like the merge in SeedData, but always keeps identity values and lets exceptions
        /// reach the caller.
        /// </summary>
        public void BulkData<T>(IEnumerable<T> data) where T : class
        {
            this.BulkMerge(data, o =>
            {
                o.IncludeGraph = true;
                o.MergeKeepIdentity = true;
            });
        }

        #endregion

    }


}
