/*
 * Test fixture that builds `AppConfig` from appsettings.json and a service provider holding a
 * `SessionInfo`. Its constructor recreates the tenant database and migrates it through `UpdateDb`.
 * `NewDb` hands out fresh contexts on the same services. Tests that need the API call
 * `StartApiAsync` or `ConnectAsync`, which start the API once and poll until it answers, and
 * `WaitUntil` polls until a condition holds.
 */
using FenteDex.Library.BaseObjects;
using FenteDex.Library.DataObjects.Config;
using FenteDex.Library.Interfaces;
using FenteDex.MQ.EFModel;
using FenteDex.MQ.Api.Hubs;
using FenteDex.MQ.Repository;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using MySqlConnector;

namespace FenteDex.Tests;

/// <summary>
/// The MQ database of appsettings.json on MariaDB, emptied once and brought up to date by ModelDbBase.UpdateDb;
/// on demand, the MQ API's own start serving on the tenant's UrlMq in this process.
/// </summary>
public class MqDatabase
{
    /// <summary>
    /// Static and shared by all tests, so any test that changes it must restore it.
    /// </summary>
    public static readonly AppConfig Config = new ConfigurationBuilder().AddJsonFile("appsettings.json").Build()
        .GetSection("AppConfig").Get<AppConfig>();

    public IServiceProvider Services { get; } = new ServiceCollection()
        .AddSingleton<ISessionInfo>(new SessionInfo(Config)).BuildServiceProvider();

    public MqDatabase()
    {
        // The database name is taken out of the connection string so the connection opens at
        // server level, because the database may not exist yet.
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

    private Task _api;

    public Task StartApiAsync()
    {
        // The lock lets concurrent callers share one start task, so the API is started only once.
        lock (this)
            return _api ??= StartApi();
    }

    private static async Task StartApi()
    {
        var url = Config.Tenant.UrlMq;
        // Runs the API assembly's entry point with the tenant URL on the thread pool, without
        // waiting for it.
        _ = Task.Run(() => typeof(SystemHub).Assembly.EntryPoint.Invoke(null, [new[] { "--urls", url }]));

        using var http = new HttpClient();
        // Retries up to 150 failed negotiate calls, 200 ms apart, which is about 30 seconds. After
        // that the filter no longer matches and the exception propagates.
        for (var i = 0; ; i++)
        {
            try
            {
                (await http.PostAsync(url + "/systemhub/negotiate?negotiateVersion=1", null)).EnsureSuccessStatusCode();
                return;
            }
            catch when (i < 150)
            {
                await Task.Delay(200);
            }
        }
    }

    /// <summary>
    /// A SignalR client of the hub; with a clienteid it returns once the hub has stored its connection.
    /// </summary>
    public async Task<HubConnection> ConnectAsync(string hub, string clienteid, string tipo = null, string empresas = null)
    {
        await StartApiAsync();
        var connection = new HubConnectionBuilder()
            .WithUrl($"{Config.Tenant.UrlMq}/{hub}", o =>
            {
                o.Headers["app"] = "teste.exe";
                if (clienteid != null)
                    o.Headers["clienteid"] = clienteid;
                if (empresas != null)
                    o.Headers["empresas"] = empresas;
            })
            .Build();
        await connection.StartAsync();

        // Waits only when a tipo is given, until the repository lookup returns this client's
        // connection id.
        if (tipo != null)
            await WaitUntil(() => new ConexaoRepository(Services).GetConnectionId(clienteid, tipo) == connection.ConnectionId);
        return connection;
    }

    public static async Task WaitUntil(Func<bool> condition)
    {
        // Fails after 100 checks 50 ms apart, about 5 seconds.
        for (var i = 0; !condition(); i++)
        {
            Assert.True(i < 100, "condição não atendida a tempo");
            await Task.Delay(50);
        }
    }
}

/// <summary>
/// Binds the "MariaDb" name used by `MqDataTests` to this fixture.
/// </summary>
[CollectionDefinition("MariaDb")]
public class MariaDbCollection : ICollectionFixture<MqDatabase>
{
}
