/*
 * Integration tests against the shared MariaDB fixture that check the MQ data layer. They cover
 * the connection repository, migrations and system info, Dapper helpers on the context, the NOLOCK
 * rewriter, entity metadata, embedded seed data, bulk data and scripts, and the entity tracker.
 * Every test gets the one `MqDatabase` instance, so data written by one test stays in place for
 * the others. Each test therefore uses its own ids and table names.
 */
using Dapper;
using FenteDex.BaseModels.MessageQueue;
using FenteDex.EFLibrary.Helpers.Tracker;
using FenteDex.MQ.Repository;

namespace FenteDex.Tests;

/// <summary>
/// Subclass that exposes the protected `Handle_WITHNOLOCK` rewriter so a test can call it directly
/// with a SQL string.
/// </summary>
public class ModelDbComNoLock(IServiceProvider services) : FenteDex.MQ.EFModel.ModelDb(services)
{
    public string ComNoLock(string sql) => Handle_WITHNOLOCK(sql);
}

/// <summary>
/// The collection gives these tests a single `MqDatabase` fixture, built once. xUnit runs the tests
/// of one collection one after another, so they never write to the database at the same time.
/// </summary>
[Collection("MariaDb")]
public class MqDataTests(MqDatabase database)
{
    /// <summary>
    /// `DataAdd` takes the current time on each call, so two objects built from the same id differ
    /// in that field. The tracker test relies on this.
    /// </summary>
    private static Conexao NovaConexao(string id, string cliente = "CLIENTE-X") =>
        new() { Id = id, ClienteId = cliente, ClienteTipo = "TST", AppConnected = "app.exe", DataAdd = DateTime.Now };

    [Fact]
    public void ConexaoRepository_StoredFoundNewestRemoved()
    {
        var repository = new ConexaoRepository(database.Services);

        repository.AddOrUpdate("APP", "CLIENTE-A", "NOME", "cnn-a1", "SYS", "USO", "EMP1");
        Assert.Equal("cnn-a1", repository.GetConnectionId("cliente-a", "SYS"));
        Assert.Null(repository.GetConnectionId("CLIENTE-A", "DTK"));

        // The pause puts the two additions apart in time before the test expects the later id,
        // cnn-a2, to win.
        Thread.Sleep(10);
        repository.AddOrUpdate("APP", "CLIENTE-A", "NOME", "cnn-a2", "SYS", "USO", "EMP1");
        Assert.Equal("cnn-a2", repository.GetConnectionId("Cliente-A", "SYS"));

        // Re-adding cnn-a1 updates the existing row, since `AppConnected` becomes APP2, rather
        // than adding a new one. After this call the test expects cnn-a1 to win again.
        repository.AddOrUpdate("APP2", "CLIENTE-A", "OUTRO", "cnn-a1", "SYS", null, null);
        Assert.Equal("cnn-a1", repository.GetConnectionId("CLIENTE-A", "SYS"));
        using (var db = database.NewDb())
            Assert.Equal("APP2", db.Conexoes.Find("cnn-a1").AppConnected);

        // Removing with a type the connection was not stored under leaves it in place.
        repository.Remove("cnn-a1", "DTK");
        Assert.Equal("cnn-a1", repository.GetConnectionId("CLIENTE-A", "SYS"));
        repository.Remove("cnn-a1", "SYS");
        repository.Remove("cnn-a2", "SYS");
        // Only once both connection ids are removed does the lookup fall back to null.
        Assert.Null(repository.GetConnectionId("CLIENTE-A", "SYS"));
    }

    [Fact]
    public void UpdateDb_AppliesMigrationsAndWritesSystemInfo()
    {
        using var db = database.NewDb();
        var config = MqDatabase.Config;

        // Must list every migration in the model, in order. Adding a migration means adding its id
        // here.
        Assert.Equal(new[] { "20260409120000_001", "20260409143631_002", "20260409163528_003", "20260410212014_004", "20260413010119_005" },
                     db.Query<string>("SELECT MigrationId FROM __EFMigrationsHistory ORDER BY MigrationId"));
        var sis00 = db.QueryFirstOrDefault<dynamic>("SELECT * FROM mq.sis00_informacoesdosistema");
        // The dynamic column is cast to object so `ToString` gives text whatever the column's
        // database type is.
        Assert.Equal(config.AppId, ((object)sis00.sis00_id).ToString());
        Assert.Equal(db.DbVersion, (string)sis00.sis00_versaodb);
        // Expects the `Version` from appsettings.json, which the fixture applied.
        Assert.Equal("1.2.3", (string)sis00.sis00_versaosistema);
        Assert.Equal(config.Tenant.UrlMq, db.GetSis00Value<string>("sis00_mqurl"));

        Assert.False(db.HasPendingUpdate(config.AppId));
        // A pending update is reported for any id that is not the stored `AppId`.
        Assert.True(db.HasPendingUpdate(Guid.NewGuid().ToString()));

        // `Config` is a shared static, so the version is put back to 1.2.3 after the check, for
        // the other tests.
        config.Version = "1.2.4";
        db.UpdateDb(config);
        // Running `UpdateDb` again rewrites the single system row and does not add a second one.
        Assert.Equal(1, db.QueryFirstOrDefault<int>("SELECT COUNT(*) FROM mq.sis00_informacoesdosistema"));
        Assert.Equal("1.2.4", db.GetSis00Value<string>("sis00_versaosistema"));
        config.Version = "1.2.3";
        // An unknown column name gives null instead of throwing.
        Assert.Null(db.GetSis00Value<string>("coluna_que_nao_existe"));
    }

    [Fact]
    public async Task DapperCalls_QueryAndExecute()
    {
        using var db = database.NewDb();
        // The table is never dropped. The test works only because the fixture recreates the
        // database once per run.
        db.ExecuteSqlCommand("CREATE TABLE mq.dapper_teste (id int NOT NULL, nome varchar(20))");
        // Each parameter object runs the insert once, and the affected counts add up to 2.
        Assert.Equal(2, db.ExecuteSqlCommand("INSERT INTO mq.dapper_teste VALUES (@id, @nome)", new { id = 1, nome = "um" }, new { id = 2, nome = "dois" }));
        Assert.Equal(1, db.ExecuteSqlCommand("UPDATE mq.dapper_teste SET nome = @nome WHERE id = @id", System.Data.CommandType.Text, new DynamicParameters(new { id = 2, nome = "DOIS" })));

        Assert.Equal(new[] { "um", "DOIS" }, db.Query<string>("SELECT nome FROM mq.dapper_teste ORDER BY id"));
        Assert.Equal("um", db.QueryFirstOrDefault<string>("SELECT nome FROM mq.dapper_teste WHERE id = @id", new { id = 1 }));
        Assert.Null(db.QueryFirstOrDefault<string>("SELECT nome FROM mq.dapper_teste WHERE id = 3"));
        Assert.Equal(new[] { 2 }, await db.QueryAsync<int>("SELECT id FROM mq.dapper_teste WHERE nome = @nome", new DynamicParameters(new { nome = "DOIS" })));
        Assert.Equal(new[] { 1, 2 }, await db.QueryAsync<int>(new CommandDefinition("SELECT id FROM mq.dapper_teste ORDER BY id")));

        // The transaction is disposed without a commit, so row 3 is rolled back. Reading it inside
        // the block shows that the helpers run on the transaction's connection.
        using (db.Database.BeginTransaction())
        {
            db.ExecuteSqlCommand("INSERT INTO mq.dapper_teste VALUES (@id, @nome)", new { id = 3, nome = "tres" });
            Assert.Equal(new[] { 3 }, await db.QueryAsync<int>("SELECT id FROM mq.dapper_teste WHERE nome = @nome", new DynamicParameters(new { nome = "tres" })));
        }
    }

    [Fact]
    public void Handle_WITHNOLOCK_HintAfterEachAlias()
    {
        var esperado = "SELECT a.x FROM tabela a WITH (NOLOCK) INNER JOIN outra b WITH (NOLOCK) ON b.id = a.id WHERE a.x = 1";
        var db = new ModelDbComNoLock(database.Services);
        Assert.Equal(esperado, db.ComNoLock("SELECT a.x FROM tabela a INNER JOIN outra b ON b.id = a.id WHERE a.x = 1"));
        // An alias that already has the hint is left alone, not hinted twice.
        Assert.Equal(esperado, db.ComNoLock("SELECT a.x FROM tabela a WITH (NOLOCK) INNER JOIN outra b ON b.id = a.id WHERE a.x = 1"));
    }

    [Fact]
    public void EntityMembersAndKeys()
    {
        using var db = database.NewDb();
        Assert.Equal(new[] { "Id" }, db.GetPKNames(typeof(Conexao)));
        Assert.Contains("ClienteId", db.GetEntityMembers(typeof(Conexao)));
        Assert.Contains("ResouceUse", db.GetEntityMembers(typeof(Conexao)));
        // A type that is not an entity gives empty lists rather than an error.
        Assert.Empty(db.GetEntityMembers(typeof(string)));
        Assert.Empty(db.GetPKNames(typeof(string)));
    }

    [Fact]
    public void Resources_SeedBulkAndScripts()
    {
        using (var db = database.NewDb())
        {
            // Manifest resource names take the form assembly namespace, folder, then file, joined
            // by dots.
            Assert.Contains("\"SEED-1\"", db.GetResourceContentString("FenteDex.Tests.Data.conexoes.json"));
            // `Assert.Throws` matches the exact type, so the helper must throw a plain `Exception`
            // for a missing resource.
            Assert.Throws<Exception>(() => db.GetResourceContentString("FenteDex.Tests.Data.nao_existe.json"));

            db.SeedData<Conexao>("FenteDex.Tests.Data.conexoes.json");
        }
        // A fresh context makes `Find` read the database instead of the previous context's tracked
        // objects.
        using (var db = database.NewDb())
        {
            Assert.Equal("DTK", db.Conexoes.Find("SEED-2").ClienteTipo);

            var alterada = NovaConexao("SEED-1", "CLIENTE-BULK");
            // The test expects an upsert: SEED-1 is updated to the new client and BULK-NOVA is
            // inserted.
            db.BulkData(new[] { alterada, NovaConexao("BULK-NOVA", "CLIENTE-BULK") });
        }
        using (var db = database.NewDb())
        {
            Assert.Equal(new[] { "BULK-NOVA", "SEED-1" }, db.Conexoes.Where(x => x.ClienteId == "CLIENTE-BULK").Select(x => x.Id).OrderBy(x => x));
            // 3 means the seed file has exactly two SEED- rows, plus BULK-NOVA.
            Assert.Equal(3, db.Conexoes.Count(x => x.Id.StartsWith("SEED-") || x.Id == "BULK-NOVA"));

            // With the "Criar" filter, only the matching scripts run, which create the table and
            // rows 1 and 2. The later call without a filter adds row 99.
            db.ExecuteScripts(GetType().Assembly, "Scripts", "Criar");
            Assert.Equal(new[] { 1, 2 }, db.Query<int>("SELECT id FROM mq.script_teste ORDER BY id"));
            db.ExecuteScripts(GetType().Assembly, "Scripts");
            Assert.Contains(99, db.Query<int>("SELECT id FROM mq.script_teste"));
        }
    }

    [Fact]
    public void EntityTracker_ChangedAndAddedEntries()
    {
        using (var db = database.NewDb())
        {
            db.Conexoes.Add(NovaConexao("TRACK-1"));
            db.SaveChanges();
        }

        var alterada = NovaConexao("TRACK-1");
        alterada.ClienteName = "NOVO NOME";
        alterada.Empresas = "EMP9";
        var novas = new[] { "TRACK-2", "TRACK-3", "TRACK-4", "TRACK-5" }.Select(x => NovaConexao(x)).ToList();

        var tracker = new EntityTracker(database.NewDb(), database.NewDb());
        tracker.TrackEntry(alterada);
        novas.ForEach(x => tracker.TrackEntry(x));

        // `DataAdd` appears next to the two edited fields because `NovaConexao` stamps a new time.
        Assert.Equal(new[] { "ClienteName", "DataAdd", "Empresas" }, tracker.EntitiesChanged.Select(x => x.Field).OrderBy(x => x));
        Assert.Equal("NOVO NOME", tracker.EntitiesChanged.First(x => x.Field == "ClienteName").NewValue);
        Assert.Equal(new object[] { "TRACK-1" }, tracker.EntitiesChanged[0].KeyValues);
        Assert.Same(alterada, Assert.Single(tracker.ChangedEntries));
        // Added entries keep the order in which they were tracked.
        Assert.Equal(novas, tracker.AddedEntries);

        tracker.UpdateEntriesTrack(alterada);
        novas.ForEach(tracker.UpdateEntriesTrack);
        // The tracker saves only after each entry is handed to `UpdateEntriesTrack`. The check
        // context then sees the update and the four inserts.
        tracker.SaveChanges();

        using var check = database.NewDb();
        Assert.Equal("NOVO NOME", check.Conexoes.Find("TRACK-1").ClienteName);
        Assert.Equal(4, check.Conexoes.Count(x => x.Id.StartsWith("TRACK-") && x.Id != "TRACK-1"));
    }
}
