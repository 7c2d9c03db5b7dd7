/*
 * Declares typed repository operations for one EntityBase type: add-or-update, update, delete by
 * string id, and key lookup. It also covers queries by delegate or by string with arguments,
 * reloading an entry, and key searches scoped by a Guid empresaid. As it extends IRepository, each
 * repository also exposes UserToken and is disposable.
 */
using System;
using System.Collections.Generic;
using FenteDex.Library.BaseObjects;


namespace FenteDex.EFLibrary.Infrastructure.Interfaces
{
    public interface IRepositoryBase<TEntity> : IRepository where TEntity : EntityBase
    {


        object AddOrUpdate(TEntity entity);

        bool Any(Func<TEntity, bool> predicate);
        bool CheckValueExists<T>(string query, params object[] args) where T : EntityBase;
        bool Delete(string id);
        TEntity Find(params object[] keyValues);
        IEnumerable<TEntity> GetAll();
        IEnumerable<TEntity> Get(Func<TEntity, bool> predicate);
        IEnumerable<TEntity> Get(string predicate, params object[] args);
        TEntity RefresEntry(TEntity entity);
        object Search(Guid empresaid, params object[] keyValues);
        TEntity? SearchTyped(Guid? empresaid, params object[] keyValues);
        void Update(TEntity entity);
    }
}
