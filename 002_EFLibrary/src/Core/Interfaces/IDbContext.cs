/*
 * Declares untyped data operations over EntityBase: add-or-update, delete, find by key, list all,
 * and string-predicate checks and queries.
 */
using System;
using System.Collections.Generic;
using FenteDex.Library.BaseObjects;

namespace FenteDex.EFLibrary.Core.Interfaces
{
    public interface IDbContext : IDisposable
    {
        bool AddOrUpdate(EntityBase entity);
        bool Any(string predicate);
        bool Delete(EntityBase entity);
        EntityBase Find(object key);
        IEnumerable<EntityBase> GetAll();
        IEnumerable<EntityBase> Get(string predicate);
    }


}
