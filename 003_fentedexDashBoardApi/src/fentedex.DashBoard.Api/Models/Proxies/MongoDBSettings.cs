namespace FenteDex.DashBoard.Api.Models.Proxies
{
    public class MongoDBSerttings
    {
        public MongoDBSerttings()
        {
        }

        public string Uri { get; set; }
        public string Database { get; set; }
    }
}
