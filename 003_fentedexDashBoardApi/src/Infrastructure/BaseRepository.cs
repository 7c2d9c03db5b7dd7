/*
 * Generic repository over one EF context of type TContext, created when none is passed and
 * disposed with the repository either way. SearchAll materializes its matches before returning,
 * and MergeAll upserts by a caller-given key and saves once.
 */
using System.Linq.Expressions;
using FenteDex.EFLibrary.BaseObjects;
using FenteDex.Library.BaseObjects;
using NLog;

namespace FenteDex.DashBoard.Api.Infrastructure
{
    /// <summary>
    /// repositório base: um contexto próprio por repositório
    /// </summary>
    public abstract class BaseRepository<TEntity, TContext> : IDisposable
        where TEntity : EntityBase
        where TContext : ModelDbBase, new()
    {
        #region Fields
        private Logger _logger;

        #endregion Fields

        #region Constructors
        protected BaseRepository(TContext context = null)
        {
            ModelContext = context ?? new TContext();
        }

        #endregion Constructors

        #region Properties
        public TContext ModelContext { get; }

        /// <summary>
        /// Created on first use and named after the runtime subclass, so each repository logs under
        /// its own type.
        /// </summary>
        public Logger Logger => _logger ??= LogManager.GetLogger(GetType().FullName);

        #endregion Properties

        #region Methods
        /// <summary>
        /// registros que atendem ao filtro, já lidos
        /// </summary>
        public IEnumerable<TEntity> SearchAll(Expression<Func<TEntity, bool>> predicate)
        {
            return ModelContext.Set<TEntity>().Where(predicate).ToList();
        }

        /// <summary>
        /// atualiza o registro gravado com a mesma chave ou inclui o novo; retorna a quantidade gravada
        /// </summary>
        public int MergeAll<TKey>(IEnumerable<TEntity> items, Func<TEntity, TKey> key)
        {
            var list = items.ToList();
            var keys = list.Select(key).ToHashSet();
            // The key is a compiled delegate EF cannot translate, so the whole table is read and
            // filtered in memory; two stored rows with the same key make ToDictionary throw.
            var stored = ModelContext.Set<TEntity>().AsEnumerable().Where(x => keys.Contains(key(x))).ToDictionary(key);

            foreach (var item in list)
            {
                if (stored.TryGetValue(key(item), out var row))
                    ModelContext.Entry(row).CurrentValues.SetValues(item);
                else
                    ModelContext.Add(item);
            }

            ModelContext.SaveChanges();
            // Counts the input items, not the rows changed: items keyed 1 and 2 with only 1 stored
            // give one update, one insert and a result of 2.
            return list.Count;
        }

        public void Dispose()
        {
            ModelContext.Dispose();
        }

        #endregion Methods
    }

    public static class ObjectExtensions
    {
        public static string ToStringOrDefault(this object value) => value?.ToString() ?? string.Empty;
    }
}
