/*
 * Holds a MongoDB connection URI and database name as plain settable values.
 */
namespace FenteDex.DashBoard.Api.Models.Proxies
{
    public class MongoDBSettings
    {
        public MongoDBSettings()
        {
        }

        public string Uri { get; set; }
        public string Database { get; set; }
    }
}
