// Stand-in for Z.EntityFramework.Extensions' BulkMerge (a paid package that is not served):
// only what ModelDbBase calls. It merges through EF Core itself: a row whose key is stored is
// updated, any other is inserted, then the context is saved.
using Microsoft.EntityFrameworkCore;

namespace Z.BulkOperations;

public class BulkOperation<T>
{
    public bool IncludeGraph { get; set; }
    public bool MergeKeepIdentity { get; set; }
}

public static class DbContextBulkExtensions
{
    public static void BulkMerge<T>(this DbContext context, IEnumerable<T> entities, Action<BulkOperation<T>> options) where T : class
    {
        options?.Invoke(new BulkOperation<T>());

        var key = context.Model.FindEntityType(typeof(T)).FindPrimaryKey();
        foreach (var entity in entities)
        {
            var stored = context.Set<T>().Find(key.Properties.Select(p => p.PropertyInfo.GetValue(entity)).ToArray());
            if (stored == null)
                context.Add(entity);
            else
                context.Entry(stored).CurrentValues.SetValues(entity);
        }
        context.SaveChanges();
    }
}
