/*
 * Integration tests that drive the MQ API's SignalR hubs against the shared database collection
 * fixture. Each fact opens real hub connections through database.ConnectAsync, giving a client id
 * and usually a type code. It registers client handlers first, then invokes hub methods from
 * another connection and checks which connection got the call and with what arguments. Ouve and Le
 * turn client callbacks into channels read with a timeout. The facts show that ids route without
 * regard to case, and that an unknown target surfaces as a HubException, a false result or an
 * aborted connection.
 */
using System.Threading.Channels;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.DataObjects.DataTrack;
using FenteDex.Library.DataObjects.MQProxys;
using FenteDex.Library.DataObjects.MQProxys.Monitor;
using FenteDex.Library.DataObjects.MQProxys.poscard.Proxy;
using FenteDex.MQ.Api.Models;
using FenteDex.MQ.Api.Models.Portal;
using FenteDex.MQ.Api.Models.Portal.PortalClientes;
using FenteDex.MQ.Repository;
using Microsoft.AspNetCore.SignalR;
using Microsoft.AspNetCore.SignalR.Client;
using FenteDex.MQ.Api.Models.PortalContador;

namespace FenteDex.Tests;

/// <summary>
/// The MQ API's hubs, with real SignalR clients as callers and targets.
/// </summary>
[Collection("MariaDb")]
public class MqApiTests(MqDatabase database)
{
    /// <summary>
    /// Handlers registered with On only see messages that arrive after registration, so Ouve must
    /// run before the call that triggers the message. The unbounded channel means TryWrite never
    /// fails or blocks the connection's callback.
    /// </summary>
    private static Channel<T> Ouve<T>(HubConnection connection, string metodo)
    {
        var channel = Channel.CreateUnbounded<T>();
        connection.On<T>(metodo, x => channel.Writer.TryWrite(x));
        return channel;
    }

    /// <summary>
    /// Waits at most 10 seconds for the next message, so a missing message fails with a timeout
    /// instead of hanging the run.
    /// </summary>
    private static Task<T> Le<T>(Channel<T> channel) => channel.Reader.ReadAsync().AsTask().WaitAsync(TimeSpan.FromSeconds(10));

    [Fact]
    public async Task Conexoes_StoredUnderTipo_RemovedOnLeave_AbortedWithoutClienteId()
    {
        // The connection row is keyed by the SignalR connection id; the lower-case client id given
        // here is expected to be stored upper-cased.
        var cliente = await database.ConnectAsync("segurancahub", "cliente-conexao", "SEG");
        using (var db = database.NewDb())
        {
            var conexao = db.Conexoes.Find(cliente.ConnectionId);
            Assert.Equal("CLIENTE-CONEXAO", conexao.ClienteId);
            Assert.Equal("TESTE.EXE", conexao.AppConnected);
        }

        await cliente.DisposeAsync();
        // The row is removed after the disconnect is handled on the server, so the fact polls
        // until GetConnectionId for this id and type returns null.
        await MqDatabase.WaitUntil(() => new ConexaoRepository(database.Services).GetConnectionId("CLIENTE-CONEXAO", "SEG") == null);

        // A connection opened without a client id is expected to be closed by the server.
        await using var anonimo = await database.ConnectAsync("segurancahub", null);
        await MqDatabase.WaitUntil(() => anonimo.State == HubConnectionState.Disconnected);

        // a conexão que não se pôde salvar (empresas além da coluna) é abortada, não fica aberta sem registro
        await using var semRegistro = await database.ConnectAsync("segurancahub", "SEM-REGISTRO",
            empresas: string.Join(";", Enumerable.Range(0, 100).Select(i => $"{i:00000000000000}")));
        await MqDatabase.WaitUntil(() => semRegistro.State == HubConnectionState.Disconnected);
    }

    [Fact]
    public async Task SystemHub_HeartBeatAndStatusEmpresa()
    {
        await using var sessao = await database.ConnectAsync("systemhub", "SESSAO-1", "SYS");
        // Hub methods here return the client's own result: the handler answers true only when the
        // hub forwards the id exactly as the caller sent it.
        sessao.On<string, bool>("HeartBeat", id => id == "sessao-1");
        var status = Channel.CreateUnbounded<EmpresaStatus>();
        sessao.On<EmpresaStatus, bool>("StatusEmpresa", s => status.Writer.TryWrite(s));
        await using var painel = await database.ConnectAsync("systemhub", "PAINEL-SYS", "SYS");

        // The lower-case id still reaches the SESSAO-1 connection. An unknown session gives false
        // instead of an exception.
        Assert.True(await painel.InvokeAsync<bool>("HeartBeat", "sessao-1"));
        Assert.False(await painel.InvokeAsync<bool>("HeartBeat", "SESSAO-DESCONHECIDA"));

        // The status object goes to the matching session. The invoke waits for no result, so the
        // value is read back from the channel.
        await painel.InvokeAsync("StatusEmpresa", new EmpresaStatus { Id = "sessao-1", NFeCountFalha = 3 });
        Assert.Equal(3, (await Le(status)).NFeCountFalha);
    }

    [Fact]
    public async Task UpdateHub_CheckVersionToAll_ChunksToTheDirectionsGroup()
    {
        await using var cliente = await database.ConnectAsync("updatehub", "CLIENTE-UPD", "UPD");
        await using var servidor = await database.ConnectAsync("updatehub", "SERVIDOR-UPD", "UPD");
        var versaoCliente = Ouve<UpdateData>(cliente, "CheckVersion");
        var versaoServidor = Ouve<UpdateData>(servidor, "CheckVersion");
        var chunkCliente = Ouve<UpdateData>(cliente, "ObtemChunkClient");
        var chunkClienteNoServidor = Ouve<UpdateData>(servidor, "ObtemChunkClient");
        var chunkServidor = Ouve<UpdateData>(servidor, "ObtemChunkServer");

        // CheckVersion is broadcast to every connection on the hub, caller included.
        await cliente.InvokeAsync("CheckVersion", new UpdateData { Version = "2.0" });
        Assert.Equal("2.0", (await Le(versaoCliente)).Version);
        Assert.Equal("2.0", (await Le(versaoServidor)).Version);

        // eDirection picks the target: Client sends the chunk to the ClientId connection, Server
        // sends it to the ServidorId connection.
        await servidor.InvokeAsync("ObtemChunkClient", new UpdateData { eDirection = eUpdateInfo.Client, ClientId = "CLIENTE-UPD", ServidorId = "SERVIDOR-UPD", ChunkPosition = 4 });
        Assert.Equal(4, (await Le(chunkCliente)).ChunkPosition);

        await cliente.InvokeAsync("ObtemChunkServer", new UpdateData { eDirection = eUpdateInfo.Server, ClientId = "CLIENTE-UPD", ServidorId = "SERVIDOR-UPD", ChunkPosition = 5 });
        Assert.Equal(5, (await Le(chunkServidor)).ChunkPosition);
        // The server's ObtemChunkClient channel stays empty, so the client-direction chunk went
        // only to the client.
        Assert.False(chunkClienteNoServidor.Reader.TryRead(out _));
    }

    [Fact]
    public async Task SegurancaHub_AcessoAtivoToItsGroup_VerificarToAll()
    {
        await using var acesso = await database.ConnectAsync("segurancahub", "ACESSO-1", "SEG");
        await using var outro = await database.ConnectAsync("segurancahub", "OUTRO-SEG", "SEG");
        var noAcesso = Ouve<string>(acesso, "VerificarAcessoAtivo");
        var noOutro = Ouve<string>(outro, "VerificarAcessoAtivo");

        // AcessoAtivo reaches only the connection named in the argument.
        await outro.InvokeAsync("AcessoAtivo", "ACESSO-1");
        Assert.Equal("ACESSO-1", await Le(noAcesso));

        // VerificarAcessoAtivo goes to every connection, caller included.
        await acesso.InvokeAsync("VerificarAcessoAtivo", "TODOS");
        Assert.Equal("TODOS", await Le(noOutro));
        Assert.Equal("TODOS", await Le(noAcesso));

        // acesso sem conexão: a verificação é abortada com a conexão de quem informou
        await Record.ExceptionAsync(() => outro.InvokeAsync("AcessoAtivo", "ACESSO-DESCONHECIDO"));
        await MqDatabase.WaitUntil(() => outro.State == HubConnectionState.Disconnected);
    }

    [Fact]
    public async Task DFeHub_AutorizadoRoutedToTheCompany()
    {
        await using var empresa = await database.ConnectAsync("dfehub", "EMPRESA-DFE", "DTK");
        // The handler returns true only when the hub passes the id as sent and the note number
        // unchanged.
        empresa.On<string, long, bool>("Autorizado", (id, nota) => id == "empresa-dfe" && nota == 77);
        await using var emissor = await database.ConnectAsync("dfehub", "EMISSOR-DFE", "DTK");

        Assert.True(await emissor.InvokeAsync<bool>("Autorizado", "empresa-dfe", 77L));
        // An unknown company surfaces as a HubException on the caller's invoke.
        await Assert.ThrowsAsync<HubException>(() => emissor.InvokeAsync<bool>("Autorizado", "EMPRESA-DESCONHECIDA", 1L));
    }

    [Fact]
    public async Task DataTrackHub_RoutesToTheNamedClientWithTheCallersId()
    {
        await using var publicador = await database.ConnectAsync("datatrackhub", "PUB-DTK", "DTK");
        await using var assinante = await database.ConnectAsync("datatrackhub", "SUB-DTK", "DTK");

        // Each call names its target client. Calls made by the subscriber reach the publisher with
        // the subscriber's stored id (SUB-DTK) as first argument; the publisher's SendPayLoad
        // hands its target id through as given.
        assinante.On<string, string, bool>("StampPayload", (entidade, id) => entidade == "Produto" && id == "10");
        assinante.On<string, PayloadMessage, bool>("PayloadReceived", (sub, data) => sub == "sub-dtk" && data.Dados == "[]");
        publicador.On<PayloadMessage, bool>("DirectPayloadReceived", data => data.Id == 5);
        publicador.On<string, string, int, string, bool>("RegistraPayloadInicial", (sub, map, qtd, status) => sub == "SUB-DTK" && map == "MAP-1" && qtd == 3 && status == "OK");
        publicador.On<string, long, bool>("RegistraPayloadProcessado", (sub, id) => sub == "SUB-DTK" && id == 9);
        publicador.On<string, string, string, bool>("DeleteRequested", (sub, entidade, id) => sub == "SUB-DTK" && entidade == "Produto" && id == "11");
        // The publisher answers an initial-load request with the next order, so asking with 1 must
        // come back as 2 along with the caller's id.
        publicador.On<string, int, PayloadMessage>("PayloadInicialRequested", (sub, ordem) => new PayloadMessage { WhoId = sub, ProximaCarga = ordem + 1 });
        publicador.On<string, string>("RequestPDVsList", sub => "PDVs de " + sub);
        publicador.On<SubscriberInfo, bool>("SubscriberReady", info => info.Id == "SUB-DTK" && info.ChaveAutorizacao == "CHAVE");

        Assert.True(await publicador.InvokeAsync<bool>("StampPayload", "sub-dtk", "Produto", "10"));
        Assert.True(await publicador.InvokeAsync<bool>("SendPayLoad", "sub-dtk", new PayloadMessage { Dados = "[]" }));
        Assert.True(await assinante.InvokeAsync<bool>("DirectSendPayload", "PUB-DTK", new PayloadMessage { Id = 5 }));
        Assert.True(await assinante.InvokeAsync<bool>("RegistraPayloadInicial", "PUB-DTK", "MAP-1", 3, "OK"));
        Assert.True(await assinante.InvokeAsync<bool>("RegistraPayloadProcessado", "PUB-DTK", 9L));
        Assert.True(await assinante.InvokeAsync<bool>("RequestDelete", "PUB-DTK", "Produto", "11"));
        var inicial = await assinante.InvokeAsync<PayloadMessage>("RequestPayloadInicial", "PUB-DTK", 1);
        Assert.Equal(("SUB-DTK", 2), (inicial.WhoId, inicial.ProximaCarga));
        Assert.Equal("PDVs de SUB-DTK", await assinante.InvokeAsync<string>("RequestPDVsList", "PUB-DTK"));
        Assert.True(await assinante.InvokeAsync<bool>("SubscriberReady", new SubscriberInfo { Id = "SUB-DTK", PublisherId = "PUB-DTK", ChaveAutorizacao = "CHAVE" }));

        // An unknown publisher surfaces as a HubException for both a result call and
        // SubscriberReady.
        await Assert.ThrowsAsync<HubException>(() => assinante.InvokeAsync<string>("RequestPDVsList", "PUB-DESCONHECIDO"));
        await Assert.ThrowsAsync<HubException>(() => assinante.InvokeAsync<bool>("SubscriberReady", new SubscriberInfo { PublisherId = "PUB-DESCONHECIDO" }));
    }

    [Fact]
    public async Task MessageHub_ReachesTheOthersInTheChatGroupOnly()
    {
        // These connections pass no type code. The reader announces itself before its status
        // channel exists, so only messages sent after Ouve registers are captured.
        await using var leitor = await database.ConnectAsync("messagehub", "LEITOR-MSG");
        await leitor.InvokeAsync("SendStatusUpdate", "leitor pronto");
        var statuses = Ouve<string>(leitor, "SendStatusUpdate");
        await using var autor = await database.ConnectAsync("messagehub", "AUTOR-MSG");
        await autor.InvokeAsync("SendStatusUpdate", "autor pronto");
        Assert.Equal("autor pronto", await Le(statuses));

        var enviadas = Ouve<MessageChat>(leitor, "MessageSent");
        var recebidas = Ouve<MessageChat>(leitor, "ReceiveMessage");
        var novas = Ouve<string>(leitor, "ReceiveNewMessages");
        var lidas = Channel.CreateUnbounded<string>();
        // Both arguments are joined in order, so "U2>U1" shows the reader and sender ids arrive
        // unswapped.
        leitor.On<string, string>("MessageRead", (r, s) => lidas.Writer.TryWrite(r + ">" + s));
        var erros = Ouve<string>(leitor, "SendError");
        var links = Ouve<ReceiveDownloadLink>(leitor, "ReceiveDownloadLink");
        var doAutor = Ouve<MessageChat>(autor, "ReceiveMessage");

        // One SendMessage is expected to raise MessageSent, ReceiveMessage and ReceiveNewMessages
        // (with the receiver id) on the other connection.
        await autor.InvokeAsync("SendMessage", new MessageChat { Message = "olá", UserReceivedId = "U2", UserSenderId = "U1" });
        Assert.Equal("olá", (await Le(enviadas)).Message);
        Assert.Equal("U1", (await Le(recebidas)).UserSenderId);
        Assert.Equal("U2", await Le(novas));

        await autor.InvokeAsync("MessageRead", "U2", "U1");
        Assert.Equal("U2>U1", await Le(lidas));
        await autor.InvokeAsync("NewMessages", "U3");
        Assert.Equal("U3", await Le(novas));
        await autor.InvokeAsync("SendError", "falhou");
        Assert.Equal("falhou", await Le(erros));
        await autor.InvokeAsync("ReceiveDownloadLink", new ReceiveDownloadLink { Data = "http://127.0.0.1/a.pdf", FileId = "F1" });
        Assert.Equal("F1", (await Le(links)).FileId);
        await autor.InvokeAsync("SendStatusUpdate", "online");
        Assert.Equal("online", await Le(statuses));

        // The author gets no ReceiveMessage copy of its own message.
        Assert.False(doAutor.Reader.TryRead(out _));
    }

    [Fact]
    public async Task MonitorHub_RoutedByClienteIdOrMonitorId()
    {
        await using var monitor = await database.ConnectAsync("monitorhub", "CLIENTE-MNR", "MNR");
        // The handler echoes the first parameter's BicoId and adds a fixed B2, so the result shows
        // the parameters were forwarded.
        monitor.On<QueryParams[], AbastecimentoList[]>("GetAbastecimentosPorPeriodo", q => [new() { BicoId = q[0].BicoId }, new() { BicoId = "B2" }]);
        monitor.On<QueryParams[], decimal>("GetEncerranteFinalBico", q => 1234.567m);
        monitor.On<IEnumerable<SimpleCombo<Guid>>>("GetMonitores", () => [new() { Id = Guid.Empty, Nome = "M1" }]);
        monitor.On<string, string, ProxyBicos[]>("ListaBicos", (idmonitor, terminal) => [new() { Codigo = terminal, Qtde = 2.5 }]);
        await using var painel = await database.ConnectAsync("monitorhub", "PAINEL-MNR", "MNR");

        // Routing uses the ClienteId in the first QueryParams; the lower-case id still reaches
        // CLIENTE-MNR.
        var abastecimentos = await painel.InvokeAsync<AbastecimentoList[]>("GetAbastecimentosPorPeriodo", new[] { new QueryParams { ClienteId = "cliente-mnr", BicoId = "B1" } });
        Assert.Equal(new[] { "B1", "B2" }, abastecimentos.Select(x => x.BicoId));
        Assert.Equal(1234.567m, await painel.InvokeAsync<decimal>("GetEncerranteFinalBico", new[] { new QueryParams { ClienteId = "CLIENTE-MNR" } }));
        Assert.Equal("M1", Assert.Single(await painel.InvokeAsync<SimpleCombo<Guid>[]>("GetMonitores", new[] { new ClienteParams { ClienteId = "CLIENTE-MNR" } })).Nome);
        // For ListaBicos the first argument selects the monitor and the terminal is forwarded,
        // coming back as Codigo.
        var bicos = await painel.InvokeAsync<ProxyBicos[]>("ListaBicos", "CLIENTE-MNR", "T7");
        Assert.Equal(("T7", 2.5), (bicos[0].Codigo, bicos[0].Qtde));

        // Unknown monitors raise HubException on calls that return data, while SetSyncDescargas is
        // expected to return false instead.
        await Assert.ThrowsAsync<HubException>(() => painel.InvokeAsync<decimal>("GetEncerranteFinalBico", new[] { new QueryParams { ClienteId = "MONITOR-DESCONHECIDO" } }));
        await Assert.ThrowsAsync<HubException>(() => painel.InvokeAsync<ProxyBicos[]>("ListaBicos", "MONITOR-DESCONHECIDO", "T7"));
        Assert.False(await painel.InvokeAsync<bool>("SetSyncDescargas", "MONITOR-DESCONHECIDO", Array.Empty<DescarregamentoProxy>()));
    }

    [Fact]
    public async Task PortalClientesHub_RoutedByCompanyOrPortalId()
    {
        var motoristaId = Guid.NewGuid();
        // The company connects with its CNPJ as client id, and the portal's calls are routed by
        // AccessCompany.
        await using var empresa = await database.ConnectAsync("portalclienteshub", "12345678000199", "PTC");
        empresa.On<AccessBasePortal, IEnumerable<FleetDriver>>("GetFrotaMotoristasAsync", a => [new() { Id = motoristaId, Name = a.AccessUser, LimitValue = 150.5m }]);
        empresa.On<AccessBasePortal, FleetVehicle, bool>("CadastrarVeiculoAsync", (a, v) => v.Plate == "ABC1D23" && v.Brand == "VW");
        empresa.On<AccessBasePortal, Guid, bool>("ExcluirMotoristaAsync", (a, id) => id == motoristaId);
        empresa.On<AccessBasePortal, MovimentResponse>("GetMovimentacaoComAnoMesAsync", a => new() { Years = [new() { Value = "2026", Display = "2026" }] });
        // The portal sends three arguments, yet this handler takes four; the fact expects the
        // fourth, Type, to be the caller's type code PTC.
        empresa.On<string, string, string, string, SolicitationPortalDto>("CriarSolicitacaoAsync", (user, code, cnpj, tipo) => new() { PortalUserId = user, CompanyCnpj = cnpj, Type = tipo, Status = LinkStatusEnum.Pending });
        await using var portal = await database.ConnectAsync("portalclienteshub", "PORTAL-PTC", "PTC");
        portal.On<string, SolicitationPortalDto[], bool>("AtualizarSolicitacoesAsync", (user, s) => s[0].Status == LinkStatusEnum.Approved);

        var acesso = new AccessBasePortal { AccessCompany = "12345678000199", AccessUser = "MARIA" };
        var motorista = Assert.Single(await portal.InvokeAsync<FleetDriver[]>("GetFrotaMotoristasAsync", acesso));
        Assert.Equal((motoristaId, "MARIA", 150.5m), (motorista.Id, motorista.Name, motorista.LimitValue));
        Assert.True(await portal.InvokeAsync<bool>("CadastrarVeiculoAsync", acesso, new FleetVehicle { Plate = "ABC1D23", Brand = "VW" }));
        Assert.True(await portal.InvokeAsync<bool>("ExcluirMotoristaAsync", acesso, motoristaId));
        Assert.Equal("2026", (await portal.InvokeAsync<MovimentResponse>("GetMovimentacaoComAnoMesAsync", acesso)).Years.Single().Display);

        var solicitacao = await portal.InvokeAsync<SolicitationPortalDto>("CriarSolicitacaoAsync", "USER-1", "C1", "12345678000199");
        Assert.Equal(("USER-1", "PTC", LinkStatusEnum.Pending), (solicitacao.PortalUserId, solicitacao.Type, solicitacao.Status));
        // The last argument, given in lower case, names the portal connection; the portal's
        // handler receives only the user and the requests, without that id.
        Assert.True(await empresa.InvokeAsync<bool>("AtualizarSolicitacoesAsync", "USER-1", new[] { new SolicitationPortalDto { Status = LinkStatusEnum.Approved } }, "portal-ptc"));

        // An AccessCompany with no connection surfaces as a HubException.
        await Assert.ThrowsAsync<HubException>(() => portal.InvokeAsync<FleetDriver[]>("GetFrotaMotoristasAsync", new AccessBasePortal { AccessCompany = "00000000000000" }));
        await Assert.ThrowsAsync<HubException>(() => empresa.InvokeAsync<bool>("AtualizarSolicitacoesAsync", "USER-1", Array.Empty<SolicitationPortalDto>(), "PORTAL-DESCONHECIDO"));
    }

    [Fact]
    public async Task PortalContadorHub_RoutedByCompanyOrPortalId()
    {
        await using var empresa = await database.ConnectAsync("portalcontadorhub", "98765432000111", "PCO");
        empresa.On<AccessBasePortal, ODataSource<DocumentoFiscalDto>>("GetFiscalsNotes", a => new() { Count = 1, Items = [new() { Id = 55 }] });
        empresa.On<AccessBasePortal, string[], IEnumerable<Lmc>>("GetManyLmcsByIds", (a, ids) => ids.Select(id => new Lmc { Id = id }));
        // The accountant calls DeletarSolicitacoesAsync with user, CNPJ, ids and accountant; the
        // company handler is DeletarSolicitacoesContadorAsync and takes the same arguments without
        // the CNPJ, which is used only for routing.
        empresa.On<string, IEnumerable<Guid>, string, bool>("DeletarSolicitacoesContadorAsync", (user, ids, contador) => ids.Count() == 2 && contador == "CONTADOR-1");
        await using var contador = await database.ConnectAsync("portalcontadorhub", "CONTADOR-PCO", "PCO");
        contador.On<string, SolicitationPortalDto[], bool>("AtualizarSolicitacoesContadorAsync", (user, s) => s.Length == 1);

        var acesso = new AccessBasePortal { AccessCompany = "98765432000111" };
        var notas = await contador.InvokeAsync<ODataSource<DocumentoFiscalDto>>("GetFiscalsNotes", acesso);
        Assert.Equal((1, 55L), (notas.Count, notas.Items.Single().Id));
        Assert.Equal(new[] { "L1", "L2" }, (await contador.InvokeAsync<Lmc[]>("GetManyLmcsByIds", acesso, new[] { "L1", "L2" })).Select(x => x.Id));
        Assert.True(await contador.InvokeAsync<bool>("DeletarSolicitacoesAsync", "USER-1", "98765432000111", new[] { Guid.NewGuid(), Guid.NewGuid() }, "CONTADOR-1"));
        // The company's AtualizarSolicitacoesAsync is routed by the lower-case accountant id and
        // arrives as AtualizarSolicitacoesContadorAsync.
        Assert.True(await empresa.InvokeAsync<bool>("AtualizarSolicitacoesAsync", "USER-1", new[] { new SolicitationPortalDto() }, "contador-pco"));

        // An unknown company raises a HubException here too.
        await Assert.ThrowsAsync<HubException>(() => contador.InvokeAsync<ODataSource<DocumentoFiscalDto>>("GetFiscalsNotes", new AccessBasePortal { AccessCompany = "00000000000000" }));
    }
}
