/*
 * Compares an entity graph against the rows that the server context finds by primary key. It sorts
 * each visited entity into added, changed or unchanged lists and records field-level differences.
 * TrackEntry walks the graph recursively, up to four levels deep, and shares one TrackedEntity so
 * that each instance is visited once; collection properties also yield added and deleted relation
 * entries, matched by key. UpdateEntriesTrack then attaches the entity to the local context and
 * sets an EntityState on every entry tracked by either context. SaveChanges writes the server
 * context before the local one and then detaches everything from the server context.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using NLog;
using FenteDex.EFLibrary.BaseObjects;
using FenteDex.EFLibrary.Extensions;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.Extensions;
using FenteDex.Library.Interfaces;

namespace FenteDex.EFLibrary.Helpers.Tracker;

public class EntityTracker : IDisposable
{
    public enum PropertyDirection
    {
        From,

        To
    }

    /// <summary>
    /// The top-level call counts as depth 1, so roots, children, grandchildren and
    /// great-grandchildren are inspected; a fifth level is skipped entirely and not even
    /// classified.
    /// </summary>
    private const int MaxDepthLevel = 4;
    /// <summary>
    /// Shared across recursive TrackEntry calls: each call increments it, and each caller
    /// decrements it after a child returns, so it follows the current recursion depth.
    /// </summary>
    private int _currentDepthLevel;
    private ModelDbBase _localcontext;
    private Logger? _logger;
    private ModelDbBase _serverContext;

    public List<EntityBase> AddedEntries { get; set; } = new();

    public List<EntityBase> AddedRelationsEntries { get; set; } = new();

    public List<EntityBase> ChangedEntries { get; set; } = new();

    public List<EntityBase> DeletedEntries { get; set; } = new();

    public List<EntityChange> EntitiesChanged { get; private set; } = new();

    public List<EntityBase> UnchangedEntries { get; set; } = new();

    public EntityTracker(ModelDbBase localcontext, ModelDbBase servercontext)
    {
        _serverContext = servercontext;
        _localcontext = localcontext;
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            AddedEntries = null;
            AddedRelationsEntries = null;
            ChangedEntries = null;
            DeletedEntries = null;
            EntitiesChanged = null;
            UnchangedEntries = null;


            // Only the server context is saved and disposed here; the local context passed to the
            // constructor is left untouched.
            _serverContext.SaveChanges();
            _serverContext.Dispose();
        }
    }

    /// <summary>
    /// Returns the entries of the first list that have no key match in the second, comparing
    /// GetPKValues arrays via IsEqual; a null second list returns the whole first list. For
    /// example, new keys {1,2} against db keys {2,3}, called both ways, give {1} as added relations
    /// and {3} as deleted.
    /// </summary>
    private List<EntityBase> CompareEntitiesList(IEnumerable<EntityBase> firstlist,
        IEnumerable<EntityBase> secondlist)
    {
        var difList = new List<EntityBase>();
        foreach (var entFirst in firstlist)
        {
            var inserted = false;
            var pksFirst = GetPKValues(entFirst);
            if (secondlist != null)
                foreach (var entSecond in secondlist)
                {
                    var pksSecond = GetPKValues(entSecond);
                    if (pksFirst.IsEqual(pksSecond))
                    {
                        inserted = true;
                        break;
                    }
                }

            if (!inserted) difList.Add(entFirst);
        }

        return difList;
    }

    /// <summary>
    /// Find returns an entity the server context already tracks, or else queries the store by key,
    /// and returns null when no row exists; TrackEntry treats that null as a new entity.
    /// </summary>
    private object GetDbEntry(Type dbset, object[] keyvalues)
    {
        return _serverContext.Find(dbset, keyvalues);
    }

    private string[] GetEntityMembers(EntityBase entity)
    {
        return _serverContext.GetEntityMembers(entity.GetType());
    }

    /// <summary>
    /// Key names that have no matching property are skipped, so the result can be shorter than the
    /// list of key names.
    /// </summary>
    private IEnumerable<object> GetKeyValues(EntityBase entity, string[] keynames)
    {
        foreach (var keyname in keynames)
            if (entity.GetProperty(keyname) != null)
                yield return entity.GetPropertyValue(keyname);
    }

    private void HandleContextEntries(DbContext context)
    {
        foreach (var entry in context.ChangeTracker.Entries())
        {
            EntityState state;

            // The checks run in this order, so an entity held in several lists takes Added first,
            // then Modified, then Deleted; an entity in none of them is set Unchanged.
            if (AddedEntries.Contains(entry.Entity))
                state = EntityState.Added;
            else if (ChangedEntries.Contains(entry.Entity))
                state = EntityState.Modified;
            else if (DeletedEntries.Contains(entry.Entity))
                state = EntityState.Deleted;
            else
                state = EntityState.Unchanged;

            TryChangeState(entry, state);
        }
    }

    private void TryChangeState(EntityEntry entry, EntityState state)
    {
        try
        {
            entry.State = state;
        }
        catch (Exception ex)
        {
            // Setting a state can fail when another tracked entry has the same key; in that case
            // this entry is detached so it is not saved, and the exception is logged rather than
            // rethrown.
            if (ex.Message.Contains("same primary key")) entry.State = EntityState.Detached;
            Logger.Error(ex);
        }
    }

    public object[] GetPKValues(EntityBase entity)
    {
        var pknames = _serverContext.GetPKNames(entity.GetType());
        return GetKeyValues(entity, pknames).ToArray();
    }

    public void Clear()
    {
        AddedEntries.Clear();
        AddedRelationsEntries.Clear();
        ChangedEntries.Clear();
        DeletedEntries.Clear();
        EntitiesChanged.Clear();
        UnchangedEntries.Clear();
    }

    public void Detach(DbContext context, bool all = false)
    {
        if (!all)
        {
            // Groups tracked entries by type name plus their keys joined with ";" and keeps only
            // the groups that occur more than once.
            var dupeEntries = context.ChangeTracker.Entries()
                .GroupBy(x => new
                {
                    Tipo = x.Entity.GetType().Name,
                    PKs = GetPKValues(x.Entity as EntityBase).StringJoin(";")
                }).Where(g => g.Count() > 1)
                .Select(x => new
                {
                    x.Key.Tipo,
                    x.Key.PKs
                }).ToList();

            if (dupeEntries.Any())
            {
                // Each duplicate group is removed once it is matched, so only the first entry of
                // each group is detached; with three entries sharing a key, one is detached and
                // two stay tracked.
                foreach (var item in context.ChangeTracker.Entries())
                {
                    var itm = dupeEntries.FirstOrDefault(x =>
                        x.Tipo == item.Entity.GetType().Name &&
                        x.PKs == GetPKValues(item.Entity as EntityBase).StringJoin(";"));
                    if (itm != null)
                    {
                        item.State = EntityState.Detached;
                        dupeEntries.Remove(itm);
                    }
                }
            }
        }
        else
        {
            foreach (var entry in context.ChangeTracker.Entries())
                if (entry.Entity != null)
                    entry.State = EntityState.Detached;
        }
    }

    public void SaveChanges()
    {
        _serverContext.SaveChanges();
        _localcontext.SaveChanges();

        // Detaching every server entry afterwards makes later Find calls read the saved rows from
        // the store instead of returning earlier tracked copies.
        _currentDepthLevel = 0;
        Detach(_serverContext, true);
    }

    public void TrackEntry(EntityBase entity, TrackedEntity trackedEntity = null)
    {
        var isChanged = false;
        // A call without a TrackedEntity starts a new walk, so the depth is reset here and a fresh
        // visited set is created below.
        if (trackedEntity == null)
            _currentDepthLevel = 0;
        _currentDepthLevel++;
        if (_currentDepthLevel <= MaxDepthLevel)
        {
            if (trackedEntity == null)
                trackedEntity = new TrackedEntity();

            // An instance already visited in this walk, for example through a back-reference, is
            // not inspected or classified again.
            if (!trackedEntity.TryToTrack(entity))
                return;

            var entityMembers = GetEntityMembers(entity);
            var pks = GetPKValues(entity);
            var dbentity = GetDbEntry(entity.GetType(), pks);


            // Only properties listed as members of the entity's type in the server model are
            // compared.
            foreach (var prop in entity.GetProperties().Where(p => entityMembers.Contains(p.Name)))
                if (typeof(IEntityBase).IsAssignableFrom(prop.PropertyType))
                {
                    var childEntity = entity.GetPropertyValue(prop.Name) as EntityBase;
                    if (childEntity != null)
                    {
                        TrackEntry(childEntity, trackedEntity);
                        // Restores this call's depth after the child walk incremented it.
                        _currentDepthLevel--;
                    }
                }
                else if (typeof(IEnumerable<IEntityBase>).IsAssignableFrom(prop.PropertyType))
                {
                    if (entity.GetPropertyValue(prop.Name) != null)
                    {
                        var entitiesnew =
                            new List<EntityBase>((IEnumerable<EntityBase>)entity.GetPropertyValue(prop.Name));
                        var entitiesdb = new List<EntityBase>();
                        if (dbentity != null && dbentity.GetPropertyValue(prop.Name) != null)
                            entitiesdb =
                                new List<EntityBase>((IEnumerable<EntityBase>)dbentity.GetPropertyValue(prop.Name));

                        foreach (var childEntity in entitiesnew)
                        {
                            TrackEntry(childEntity, trackedEntity);
                            _currentDepthLevel--;
                        }

                        // Relation changes are recorded here but do not set isChanged, so a parent
                        // whose only difference is its collection ends up in UnchangedEntries.
                        AddedRelationsEntries.AddRange(CompareEntitiesList(entitiesnew, entitiesdb));
                        DeletedEntries.AddRange(CompareEntitiesList(entitiesdb, entitiesnew));
                    }
                }
                else
                {
                    // Scalar values are compared only when a stored row exists, so a new entity
                    // records no field changes.
                    if (dbentity != null)
                        if (prop.GetValue(entity) != null || dbentity.GetPropertyValue(prop.Name) != null)
                        {
                            // The first two clauses catch one-sided nulls, so Equals is reached
                            // only when both values are non-null; equality then follows each value
                            // type's Equals.
                            if (prop.GetValue(entity) != null && dbentity.GetPropertyValue(prop.Name) == null ||
                                prop.GetValue(entity) == null && dbentity.GetPropertyValue(prop.Name) != null ||
                                !prop.GetValue(entity).Equals(dbentity.GetPropertyValue(prop.Name)))
                            {
                                EntitiesChanged.Add(new EntityChange
                                {
                                    Field = prop.Name,
                                    KeyValues = pks,
                                    NewValue = prop.GetValue(entity),
                                    OldValue = dbentity.GetPropertyValue(prop.Name),
                                    Table = entity.ToString()
                                });
                                isChanged = true;
                            }
                        }
                }

            // Classification happens after the children were tracked, so children are added to the
            // lists before their parent.
            if (dbentity == null)
                AddedEntries.Add(entity);
            else if (isChanged)
                ChangedEntries.Add(entity);
            else
                UnchangedEntries.Add(entity);
        }
    }

    /// <summary>
    /// Expects TrackEntry to have filled the lists first. Attaching to the local context, dropping
    /// duplicate-key entries and then setting states in both contexts prepares them for
    /// SaveChanges.
    /// </summary>
    public void UpdateEntriesTrack(EntityBase entity)
    {
        _localcontext.Attach(entity);
        Detach(_localcontext);
        HandleContextEntries(_localcontext);
        HandleContextEntries(_serverContext);
    }

    #region Properties

    /// <summary>
    /// Created on first access and named after the runtime type, so subclasses log under their own
    /// name.
    /// </summary>
    public Logger? Logger
    {
        get
        {
            if (_logger == null)
                _logger = LogManager.GetLogger(GetType().FullName);
            return _logger;
        }
    }

    #endregion
}
