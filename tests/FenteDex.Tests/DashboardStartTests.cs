/*
 * Runs the Dashboard's real entry point inside the test process against the MQ API and checks the
 * handshake and the storage. A publisher on datatrackhub records each SubscriberReady it receives;
 * the test waits for the Dashboard's announcement, sends a known and an unknown payload, reads the
 * stored sales back through a repository in this process, and finally checks that tenants lacking
 * integration ids announce nothing.
 */
using System.Threading.Channels;
using FenteDex.DashBoard.Api.Models.Proxies;
using FenteDex.DashBoard.Api.Repository;
using FenteDex.DashBoard.Api.Repository.Services;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.DataObjects.Config;
using FenteDex.Library.DataObjects.DataTrack;
using FenteDex.Library.Interfaces;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;

namespace FenteDex.Tests;

/// <summary>
/// End to end: the MQ API, a publisher on its DataTrackHub, and the Dashboard's own start as the subscriber.
/// </summary>
[Collection("MariaDb")]
public class DashboardStartTests(MqDatabase database)
{
    /// <summary>
    /// Calls ImReady with a session built only from the given tenant, outside the running
    /// Dashboard, so incomplete tenant configs can be tried.
    /// </summary>
    private static Task ImReady(TenantConfig tenant)
    {
        var services = new ServiceCollection().AddSingleton<ISessionInfo>(new SessionInfo(new AppConfig { Tenant = tenant })).BuildServiceProvider();
        return new SubscriberServices(services.GetRequiredService<IServiceScopeFactory>()).ImReady(null);
    }

    [Fact]
    public async Task Start_AnnouncesTheSubscriber_AndStoresWhatThePublisherSends()
    {
        var tenant = MqDatabase.Config.Tenant;
        var integracao = tenant.IntegracaoConfig;
        await using var publicador = await database.ConnectAsync("datatrackhub", integracao.PublisherId, "DTK");
        var prontos = Channel.CreateUnbounded<SubscriberInfo>();
        publicador.On<SubscriberInfo, bool>("SubscriberReady", info => prontos.Writer.TryWrite(info));

        // Not awaited: app.Run blocks, so the entry point keeps a pool thread for the rest of the
        // test; port 5190 is fixed.
        _ = Task.Run(() => typeof(SubscriberServices).Assembly.EntryPoint.Invoke(null, [new[] { "--urls", "http://127.0.0.1:5190" }]));

        // Fails the test if no announcement arrives within 30 seconds.
        var pronto = await prontos.Reader.ReadAsync().AsTask().WaitAsync(TimeSpan.FromSeconds(30));
        Assert.Equal((integracao.SubscriberId, integracao.PublisherId, tenant.ChaveAutorizacao, tenant.Id), (pronto.Id, pronto.PublisherId, pronto.ChaveAutorizacao, pronto.TenantId));

        var vendas = JsonConvert.SerializeObject(new[]
        {
            new { Id = "E2E-1", EmpresaId = "EMP-E2E", DataMovimento = DateTime.Parse("2026-11-10 10:00"), Situacao = -1, Item_Produto_Tipo = "CMB", Item_ProdutoNome = "Etanol", Item_ProdutoQtde = 4m, Item_ProdutoValorTotal = 20m },
            new { Id = "E2E-2", EmpresaId = "EMP-E2E", DataMovimento = DateTime.Parse("2026-11-11 10:00"), Situacao = -1, Item_Produto_Tipo = "CMB", Item_ProdutoNome = "Etanol", Item_ProdutoQtde = 2m, Item_ProdutoValorTotal = 10m }
        });
        // True only because HubListner stored both rows and answered true back through the hub.
        Assert.True(await publicador.InvokeAsync<bool>("SendPayLoad", integracao.SubscriberId, new PayloadMessage { Destino = "MovimentacoesDocumentoVenda", Dados = vendas }));

        var filtro = new Proxy_Filter { EmpresaId = "EMP-E2E", DataInicial = "2026-11-01", DataFinal = "2026-11-30" };
        // Etanol totals 20 + 10 = 30, readable here because the Dashboard runs in this process.
        using (var repository = new MovimentacoesDocumentoDeVendaRepository())
            Assert.Equal(("Etanol", 30m), ((List<Proxy_ChartPie>)repository.VendasTotalizadas(filtro)).Select(x => (x.Item, x.Valor)).Single());

        var desconhecido = JsonConvert.SerializeObject(new[] { new { Id = "E2E-3", EmpresaId = "EMP-E2E", DataMovimento = DateTime.Parse("2026-11-12 10:00"), Situacao = -1, Item_Produto_Tipo = "CMB", Item_ProdutoNome = "Etanol", Item_ProdutoValorTotal = 5m } });
        // An unknown Destino answers false and stores nothing, so the total below stays 30 and
        // E2E-3's 5 is absent.
        Assert.False(await publicador.InvokeAsync<bool>("SendPayLoad", integracao.SubscriberId, new PayloadMessage { Destino = "Desconhecido", Dados = desconhecido }));
        using (var repository = new MovimentacoesDocumentoDeVendaRepository())
            Assert.Equal(30m, ((List<Proxy_ChartPie>)repository.VendasTotalizadas(filtro)).Single().Valor);

        await ImReady(new TenantConfig { Id = tenant.Id });
        await ImReady(new TenantConfig { Id = tenant.Id, IntegracaoConfig = new IntegracaoConfig { PublisherId = integracao.PublisherId } });
        // Gives any stray SubscriberReady time to reach the channel before checking it is empty.
        await Task.Delay(500);
        Assert.False(prontos.Reader.TryRead(out _));
    }
}
