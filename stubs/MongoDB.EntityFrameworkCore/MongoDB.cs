// Stand-in for MongoDB.EntityFrameworkCore (not served, and no MongoDB server runs here): only what the
// Dashboard calls. UseMongoDB hands on to EF Core's InMemory provider under the database's name, so every
// context of that name shares one store for the life of the process; [Collection] only names the collection.
// Like MongoDB, it stores null in a non-nullable property: InMemory's null checks are off.
using Microsoft.EntityFrameworkCore;

namespace MongoDB.EntityFrameworkCore
{
    [AttributeUsage(AttributeTargets.Class)]
    public class CollectionAttribute(string name) : Attribute
    {
        public string Name { get; } = name;
    }
}

namespace MongoDB.EntityFrameworkCore.Extensions
{
    public static class MongoDbContextOptionsExtensions
    {
        public static DbContextOptionsBuilder UseMongoDB(this DbContextOptionsBuilder optionsBuilder, string connectionString, string databaseName)
        {
            return optionsBuilder.UseInMemoryDatabase(databaseName, o => o.EnableNullChecks(false));
        }
    }
}
