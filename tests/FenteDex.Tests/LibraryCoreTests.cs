/*
 * Exercises the shared library through xUnit facts: the JSON and XML converters, enumeration
 * classes, SQL splitting and OData-to-SQL translation, password hashing, list utilities, parsing
 * and IO extensions, bearer-token reading, the service locator, Hangfire job activation and
 * duplicate-job blocking, and assembly info reading. The small fixture types declared first supply
 * payloads, enumeration values with integer and string keys, a settings subclass and an attributed
 * job method. Each fact builds its own inputs. The settings, file and assembly facts write to
 * disk; the file and assembly facts use fresh folders under the temp path. One fact swaps the
 * current culture and sets it back afterwards.
 */
using FenteDex.Library.BaseObjects;
using FenteDex.Library.Converters;
using FenteDex.Library.Extensions;
using FenteDex.Library.Hangfire;
using FenteDex.Library.Helpers;
using Hangfire;
using Hangfire.InMemory;
using Hangfire.States;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.OData.Query;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.OData.ModelBuilder;

namespace FenteDex.Tests;

/// <summary>
/// Plain payload shared by the converter, XML, OData and service-locator facts; its property names
/// match the aliases in SqlPessoas, which is how OData property names get mapped to SQL columns.
/// </summary>
public class Pessoa
{
    public int Id { get; set; }
    public string Nome { get; set; }
    public decimal Valor { get; set; }
}

/// <summary>
/// Integer-keyed enumeration whose first declared value has the larger key (Azul = 2, Verde = 1),
/// so the GetAll fact can tell declaration order from value order; Verde's name holds an apostrophe
/// that ToSqlCaseWhen must escape.
/// </summary>
public class Cor : Enumeration
{
    public static readonly Cor Azul = new(2, "Azul");
    public static readonly Cor Verde = new(1, "Verde d'água");
    public Cor() { }
    public Cor(int value, string name) : base(value, name) { }
}

/// <summary>
/// String-keyed enumeration, used to check that equality and comparison also work when the key is a
/// code rather than an int.
/// </summary>
public class Sigla : Enumeration
{
    public static readonly Sigla Litro = new("L", "Litro");
    public static readonly Sigla Quilo = new("KG", "Quilo");
    public Sigla() { }
    public Sigla(string code, string name) : base(code, name) { }
}

/// <summary>
/// Settings subclass round-tripped by Save and Load in XmlHelper_And_SettingsBase_RoundTrip.
/// </summary>
public class Preferencias : SettingsBase
{
    public string Tema { get; set; }
    public int Tamanho { get; set; }
}

/// <summary>
/// Job type whose only method carries the JobManager attribute; the Hangfire fact expects that
/// attribute to refuse a second Enqueue while a job for this method is still live.
/// </summary>
public class Tarefas
{
    [JobManager("TESTE_JOB")]
    public void Executa() { }
}

public class LibraryCoreTests
{
    [Fact]
    public void Converters_RoundTrip_AndBadInputGivesDefault()
    {
        var pessoa = new Pessoa { Id = 7, Nome = "Ana", Valor = 1.5m };

        // Input that is not valid JSON or XML is expected to come back as null, not to throw.
        var json = pessoa.SerializeJson();
        Assert.Equal("Ana", json.Deserializejson<Pessoa>().Nome);
        Assert.Null("{não é json".Deserializejson<Pessoa>());

        var xml = pessoa.SerializeXml();
        Assert.Equal(1.5m, xml.DeserializeXml<Pessoa>().Valor);
        Assert.Null("<Pessoa><Id>x".DeserializeXml<Pessoa>());
        // A null object is expected to serialize to an empty string rather than throw.
        Assert.Equal(string.Empty, ((object)null).SerializeXml());
    }

    [Fact]
    public void XmlHelper_And_SettingsBase_RoundTrip()
    {
        var xml = XmlHelper.DoSerializer(new Pessoa { Id = 3, Nome = "Bia" }, string.Empty);
        Assert.StartsWith("<", xml);
        Assert.Equal("Bia", XmlHelper.UnSerializer<Pessoa>(xml).Nome);
        Assert.Equal(3, ((Pessoa)XmlHelper.UnSerializer(xml, typeof(Pessoa))).Id);

        // Save runs on one instance and Load on a fresh one, so the values must persist outside
        // the instance; Load's result has to be cast back to the subclass.
        new Preferencias { Tema = "escuro", Tamanho = 14 }.Save();
        var lidas = (Preferencias)new Preferencias().Load();
        Assert.Equal("escuro", lidas.Tema);
        Assert.Equal(14, lidas.Tamanho);
    }

    [Fact]
    public void Enumeration_GetAll_Equals_CompareTo_ToSqlCaseWhen()
    {
        // GetAll is expected to follow declaration order: Azul (2) comes before Verde (1), which
        // is not ascending key order.
        Assert.Equal(new[] { "Azul", "Verde d'água" }, Enumeration.GetAll<Cor>().Select(x => x.Name));
        // Equality compares only the key: a Cor built with key 2 and another name equals Azul.
        Assert.Equal(Cor.Azul, new Cor(2, "outro nome"));
        Assert.NotEqual(Cor.Azul, Cor.Verde);
        // CompareTo orders by key: Azul (2) against Verde (1) gives a positive result.
        Assert.True(Cor.Azul.CompareTo(Cor.Verde) > 0);
        Assert.NotEqual(Sigla.Litro, Sigla.Quilo);
        Assert.Equal(Sigla.Litro, new Sigla("L", "outro nome"));
        // For string keys the fact checks only that distinct codes do not compare as zero, not
        // which way they order.
        Assert.NotEqual(0, Sigla.Litro.CompareTo(Sigla.Quilo));

        // The expected fragments show each key quoted as a string literal, the apostrophe in the
        // name doubled for SQL, and an empty-string ELSE for unmatched keys.
        var sql = Enumeration.ToSqlCaseWhen<Cor>("t.cor");
        Assert.Contains("(CASE t.cor", sql);
        Assert.Contains("WHEN '2' THEN 'Azul'", sql);
        Assert.Contains("WHEN '1' THEN 'Verde d''água'", sql);
        Assert.Contains("ELSE ''", sql);
    }

    /// <summary>
    /// Each clause after SELECT starts on a new line indented by two spaces; QueryStruct is
    /// expected to turn that newline and indent into one leading space, so "\n  FROM pessoas p"
    /// becomes " FROM pessoas p".
    /// </summary>
    private const string SqlPessoas = "SELECT p.id AS Id, p.nome AS Nome, p.valor AS Valor\n  FROM pessoas p\n  WHERE p.ativo = 1\n  ORDER BY p.nome";

    [Fact]
    public void QueryStruct_SplitsMultiLineSql()
    {
        var query = new QueryStruct(SqlPessoas);

        Assert.Equal("SELECT p.id AS Id, p.nome AS Nome, p.valor AS Valor", query.SelectInfo.Inner);
        Assert.Equal(" FROM pessoas p", query.FromInfo.Inner);
        Assert.Equal(" WHERE p.ativo = 1", query.WhereInfo.Inner);
        Assert.Equal(" ORDER BY p.nome", query.OrderByInfo.Inner);
        // A clause missing from the SQL reports Index -1.
        Assert.Equal(-1, query.GroupByInfo.Index);
    }

    /// <summary>
    /// Builds an EDM model with Pessoa as an entity set, puts the given query string on a fresh
    /// DefaultHttpContext request and returns options bound to that request; the null path is fine
    /// because the facts only read the query options.
    /// </summary>
    private static ODataQueryOptions<Pessoa> OData(string querystring)
    {
        var builder = new ODataConventionModelBuilder();
        builder.EntitySet<Pessoa>("Pessoas");
        var http = new DefaultHttpContext();
        http.Request.QueryString = new QueryString(querystring);
        return new ODataQueryOptions<Pessoa>(new ODataQueryContext(builder.GetEdmModel(), typeof(Pessoa), null), http.Request);
    }

    [Fact]
    public void ODataParseToSql_FilterOrderAndPaging()
    {
        // The OData property names map to the SELECT's column expressions (Nome to p.nome, Valor
        // to p.valor), contains becomes LIKE '%n%' and eq null becomes IS NULL. $orderby keeps the
        // property name as written, and $skip=20 with $top=10 becomes OFFSET 20 ROWS FETCH NEXT 10
        // ROWS ONLY.
        var sql = SqlPessoas.ODataParseToSql(OData("?$filter=Nome eq 'Ana' and (contains(Nome,'n') or Valor eq null)&$orderby=Nome desc&$top=10&$skip=20"));

        Assert.StartsWith("SELECT p.id AS Id, p.nome AS Nome, p.valor AS Valor FROM pessoas p WHERE p.ativo = 1", sql);
        Assert.Contains("(p.nome = 'Ana' AND p.nome LIKE '%n%' OR p.valor IS NULL)", sql);
        Assert.EndsWith(" ORDER BY Nome desc OFFSET 20 ROWS FETCH NEXT 10 ROWS ONLY", sql);

        // Without a WHERE clause one is added. The numeric value is still quoted ('5'). With no
        // $orderby, an ORDER BY on the first column (p.id) is added, since OFFSET/FETCH needs one,
        // and the missing $skip becomes OFFSET 0.
        var semwhere = "SELECT p.id AS Id, p.nome AS Nome FROM pessoas p".ODataParseToSql(OData("?$filter=Id eq 5&$top=3"));
        Assert.Equal("SELECT p.id AS Id, p.nome AS Nome FROM pessoas p WHERE  (p.id = '5') ORDER BY p.id OFFSET 0 ROWS FETCH NEXT 3 ROWS ONLY", semwhere);
        Assert.Contains("(p.nome IS NOT NULL)", SqlPessoas.ODataParseToSql(OData("?$filter=Nome ne null")));
        // Literal values are expected to reach the SQL unchanged inside their quotes.
        Assert.Contains("(p.nome = 'Edmundo')", SqlPessoas.ODataParseToSql(OData("?$filter=Nome eq 'Edmundo'")));
        Assert.Contains("(p.nome = 'MINAS')", SqlPessoas.ODataParseToSql(OData("?$filter=Nome eq 'MINAS'")));
        // Valor maps here to the aggregate SUM(p.valor), and the expected SQL holds no trace of
        // the filter value 10.
        Assert.DoesNotContain("10", "SELECT SUM(p.valor) AS Valor FROM pessoas p".ODataParseToSql(OData("?$filter=Valor gt 10")));
    }

    [Fact]
    public void ODataParseToSql_ConcurrentSelectsKeepTheirColumns()
    {
        // One options instance is shared by 2000 parallel calls whose SELECTs map Nome to
        // different columns; each result must use its own query's column, so translation must not
        // keep the column mapping anywhere the calls share.
        var options = OData("?$filter=Nome eq 'Ana'");
        Parallel.For(0, 2000, i =>
        {
            var coluna = i % 2 == 0 ? "p.nome" : "c.razao";
            Assert.Contains($"({coluna} = 'Ana')", $"SELECT p.id AS Id, {coluna} AS Nome FROM pessoas p".ODataParseToSql(options));
        });
    }

    [Fact]
    public void SecurityExtensions_HashAndSalt()
    {
        var hash = "segredo".CreatePasswordHash();
        Assert.True("segredo".VerifyPassword(hash));
        Assert.False("outra".VerifyPassword(hash));

        var salt = SecurityExtensions.GeraSalt();
        // With the same salt Encrypt is expected to give the same output each time; with a freshly
        // generated salt the output differs.
        Assert.Equal("segredo".Encrypt(salt), "segredo".Encrypt(salt));
        Assert.NotEqual("segredo".Encrypt(salt), "segredo".Encrypt(SecurityExtensions.GeraSalt()));
    }

    [Fact]
    public void ListExtensions_ShuffleAndSubsetSum()
    {
        var lista = Enumerable.Range(1, 20).ToList();
        // Shuffle works in place and keeps the same elements, so sorting gives back 1..20.
        lista.Shuffle();
        Assert.Equal(Enumerable.Range(1, 20), lista.OrderBy(x => x));

        // FisherYatesShuffle(8) is expected to return 8 distinct elements taken from the source
        // list.
        var escolhidos = Enumerable.Range(1, 20).ToList().FisherYatesShuffle(8);
        Assert.Equal(8, escolhidos.Distinct().Count());
        Assert.All(escolhidos, x => Assert.InRange(x, 1, 20));

        var valores = new List<decimal> { 3.5m, 10m, 2.25m, 7m };
        // Only 3.5 + 2.25 + 7 sums to 12.75 (10 plus any other item overshoots or misses), so
        // Solve has to find that subset, and SelectedIndexes must point at the same items in the
        // original list.
        var achou = valores.Solve(12.75m);
        Assert.True(achou.Success);
        Assert.Equal(12.75m, achou.Sum);
        Assert.Equal(achou.SelectedItems, achou.SelectedIndexes.Select(i => valores[i]));

        // The smallest item is 2.25, so no subset reaches 1; Success is false and the selection is
        // empty.
        var nada = valores.Solve(1m);
        Assert.False(nada.Success);
        Assert.Empty(nada.SelectedItems);
    }

    [Fact]
    public void Extensions_DecimalExceptionObjectIoBytes()
    {
        var cultura = System.Globalization.CultureInfo.CurrentCulture;
        // pt-BR uses a comma as the decimal separator, yet the expected strings use a dot, so both
        // formatters must ignore the current culture; FormatQtdDFe pads to four decimals and
        // FormatValueDFe uses the requested count.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("pt-BR");
        Assert.Equal("1234.5670", 1234.567m.FormatQtdDFe());
        Assert.Equal("1234.567", 1234.567m.FormatValueDFe(3));
        System.Globalization.CultureInfo.CurrentCulture = cultura;

        var erro = new InvalidOperationException("fora", new Exception("dentro"));
        // The messages are expected outermost first, each followed by a newline.
        Assert.Equal($"fora{Environment.NewLine}dentro{Environment.NewLine}", erro.FullMessageException());
        Assert.StartsWith("2fora", erro.FullMessageWs_CreatePadronize());
        Assert.StartsWith("0x", new Exception("x").FullMessageWs_CreatePadronize());

        Assert.Equal(12.5m, "12.5".ParseValue(typeof(decimal)));
        // For nullable targets an unparsable string gives null instead of throwing; an empty
        // string parsed as Guid gives Guid.Empty.
        Assert.Null("abc".ParseValue(typeof(int?)));
        Assert.Equal(42, "42".ParseValue(typeof(int?)));
        Assert.Null("x".ParseValue(typeof(DateTime?)));
        Assert.Equal(Guid.Empty, "".ParseValue(typeof(Guid)));
        // IsEqual compares the arrays element by element.
        Assert.True(new object[] { 1, "a" }.IsEqual(new object[] { 1, "a" }));
        Assert.False(new object[] { 1, "a" }.IsEqual(new object[] { 1, "b" }));

        var arquivo = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "f.txt");
        // Create is expected to make the missing temp folder along with the file. Right after
        // Create the file reports locked; after File.WriteAllText it does not.
        Assert.True(arquivo.Create());
        Assert.True(Directory.Exists(Path.GetDirectoryName(arquivo)));
        Assert.True(arquivo.IsLocked());
        File.WriteAllText(arquivo, "x");
        Assert.False(arquivo.IsLocked());

        Assert.Equal("ção", new byte[] { 0xC3, 0xA7, 0xC3, 0xA3, 0x6F }.UTF8ToString());
    }

    [Fact]
    public void HttpRequest_TryRetrieveToken()
    {
        var http = new DefaultHttpContext();
        Assert.False(http.Request.TryRetrieveToken(out _));

        // A header holding the literal text "null" counts as no token.
        http.Request.Headers["Authorization"] = "null";
        Assert.False(http.Request.TryRetrieveToken(out _));

        // The "Bearer " prefix is stripped, leaving only the token.
        http.Request.Headers["Authorization"] = "Bearer abc.def";
        Assert.True(http.Request.TryRetrieveToken(out var token));
        Assert.Equal("abc.def", token);
    }

    [Fact]
    public void DefaultServiceLocator_GetGetAllCreateScope()
    {
        var services = new ServiceCollection();
        // With two singletons for one service type, Microsoft DI resolves the last one for a
        // single Get and both, in registration order, for GetAll.
        services.AddSingleton<IComparable>("um");
        services.AddSingleton<IComparable>("dois");
        services.AddScoped<Pessoa>();
        var locator = new DefaultServiceLocator(services.BuildServiceProvider());

        Assert.Equal("dois", locator.Get<IComparable>());
        Assert.Equal(new[] { "um", "dois" }, locator.GetAll<IComparable>());
        using var scope = locator.CreateScope();
        // A scoped service is the same instance within one scope and a different one from the root
        // provider used by locator.Get.
        Assert.Same(scope.ServiceProvider.GetService<Pessoa>(), scope.ServiceProvider.GetService<Pessoa>());
        Assert.NotSame(scope.ServiceProvider.GetService<Pessoa>(), locator.Get(typeof(Pessoa)));
    }

    [Fact]
    public void Hangfire_DIActivatorAndJobManager()
    {
        var tarefas = new Tarefas();
        // DIActivator is expected to resolve job types from the service provider, so the
        // registered singleton comes back rather than a new instance.
        var activator = new DIActivator(new ServiceCollection().AddSingleton(tarefas).BuildServiceProvider());
        Assert.Same(tarefas, activator.ActivateJob(typeof(Tarefas)));

        var storage = new InMemoryStorage();
        var client = new BackgroundJobClient(storage);
        var primeiro = client.Enqueue<Tarefas>(x => x.Executa());
        Assert.NotNull(primeiro);
        // While the first job is still live, a second Enqueue of the same attributed method is
        // expected to return null.
        Assert.Null(client.Enqueue<Tarefas>(x => x.Executa()));

        // Once the first job is deleted it no longer blocks, and the next Enqueue gets an id.
        client.ChangeState(primeiro, new DeletedState());
        var terceiro = client.Enqueue<Tarefas>(x => x.Executa());
        Assert.NotNull(terceiro);

        // um job que esgotou as tentativas fica no conjunto como Failed e não impede outro
        using var conexao = storage.GetConnection();
        // Before each failure the retry counter is set so the failure counts as final.
        conexao.SetJobParameter(terceiro, "RetryCount", "10");
        client.ChangeState(terceiro, new FailedState(new Exception("falhou")));
        var quarto = client.Enqueue<Tarefas>(x => x.Executa());
        Assert.NotNull(quarto);
        conexao.SetJobParameter(quarto, "RetryCount", "10");
        client.ChangeState(quarto, new FailedState(new Exception("falhou")));
        // Moving the failed terceiro back to Enqueued makes it live again, so the last Enqueue is
        // refused once more.
        client.ChangeState(terceiro, new EnqueuedState());
        Assert.Null(client.Enqueue<Tarefas>(x => x.Executa()));
    }

    [Fact]
    public void UpdateCommonsHelper_FileDataInfo()
    {
        var assembly = typeof(Json).Assembly;
        // File_DataInfo reads the assembly name and its file product version from the path alone.
        var info = UpdateCommonsHelper.File_DataInfo(assembly.Location);

        Assert.Equal("FenteDex.Library.Core", info.Name);
        Assert.Equal(System.Diagnostics.FileVersionInfo.GetVersionInfo(assembly.Location).ProductVersion, info.Version);
        Assert.NotNull(info.Assemblies);

        var pasta = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "api")).FullName;
        // The library DLL is copied into a fresh "api" folder next to a fake DLL that is not a
        // managed assembly; reading the real one must still work with that file beside it.
        File.Copy(assembly.Location, Path.Combine(pasta, "FenteDex.Library.Core.dll"));
        File.WriteAllText(Path.Combine(pasta, "nativo.dll"), "não gerenciado");
        Assert.Equal("FenteDex.Library.Core", UpdateCommonsHelper.File_DataInfo(Path.Combine(pasta, "FenteDex.Library.Core.dll")).Name);

        File.WriteAllText(Path.Combine(pasta, "FenteDex.Vendas.Api.dll"), "v");
        File.WriteAllText(Path.Combine(pasta, "FenteDex.Estoque.Api.dll"), "e");
        var memoria = new NLog.Targets.MemoryTarget { Layout = "${message}" };
        var config = new NLog.Config.LoggingConfiguration();
        config.AddRuleForAllLevels(memoria);
        var log = new NLog.LogFactory { Configuration = config }.GetLogger("modulos");
        // InfoTs_Modulos is given the parent of the "api" folder. The NLog memory target captures
        // its messages, and one of them is expected to contain "updateclientmodulesinfo" and both
        // fake module file names.
        UpdateCommonsHelper.InfoTs_Modulos(Path.GetDirectoryName(pasta), Guid.NewGuid(), FenteDex.Library.DataObjects.MQProxys.eUpdateInfo.Server, log);
        Assert.Contains(memoria.Logs, x => x.Contains("updateclientmodulesinfo") && x.Contains("FenteDex.Estoque.Api.dll") && x.Contains("FenteDex.Vendas.Api.dll"));
    }
}
