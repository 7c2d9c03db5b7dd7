using FenteDex.Library.BaseObjects;
using FenteDex.Library.DataObjects.Config;
using FenteDex.Library.Interfaces;
using FenteDex.MQ.EFModel;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using MySqlConnector;

namespace FenteDex.Tests;

/// <summary>
/// The MQ database of appsettings.json on MariaDB, emptied once and brought up to date by ModelDbBase.UpdateDb.
/// </summary>
public class MqDatabase
{
    public static readonly AppConfig Config = new ConfigurationBuilder().AddJsonFile("appsettings.json").Build()
        .GetSection("AppConfig").Get<AppConfig>();

    public IServiceProvider Services { get; } = new ServiceCollection()
        .AddSingleton<ISessionInfo>(new SessionInfo(Config)).BuildServiceProvider();

    public MqDatabase()
    {
        var cnn = new MySqlConnectionStringBuilder(Config.Tenant.DbCnnString);
        var database = cnn.Database;
        cnn.Database = "";
        using (var connection = new MySqlConnection(cnn.ConnectionString))
        {
            connection.Open();
            using var command = connection.CreateCommand();
            command.CommandText = $"DROP DATABASE IF EXISTS {database}; CREATE DATABASE {database}";
            command.ExecuteNonQuery();
        }

        using var db = NewDb();
        db.UpdateDb(Config);
    }

    public ModelDb NewDb() => new(Services);
}

[CollectionDefinition("MariaDb")]
public class MariaDbCollection : ICollectionFixture<MqDatabase>
{
}
