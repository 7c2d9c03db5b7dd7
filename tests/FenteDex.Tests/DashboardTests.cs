/*
 * Checks the Dashboard repositories' reports against fixed rows fed in as JSON through
 * AddOrUpdatePayload. The static constructor seeds sales, chart-of-account entries and stock
 * balances for EMP-VENDAS once, shared by every test; tests that add rows of their own use another
 * EmpresaId (EMP-MESES, EMP-ZERO, EMP-ABS, EMP-TIT), so the seeded totals hold in whatever order
 * tests run. Filtro covers November, so December rows and other companies are rows every report
 * must skip.
 */
using FenteDex.DashBoard.Api.Infrastructure;
using FenteDex.DashBoard.Api.Model;
using FenteDex.DashBoard.Api.Models.Basemodels;
using FenteDex.DashBoard.Api.Models.Proxies;
using FenteDex.DashBoard.Api.Repository;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.Extensions;
using Newtonsoft.Json;

namespace FenteDex.Tests;

/// <summary>
/// The Dashboard's repositories: rows stored through AddOrUpdatePayload (JSON, as the MQ delivers it), reports read back.
/// </summary>
public class DashboardTests
{
    private const string Vendas = "EMP-VENDAS";

    /// <summary>
    /// Builds one sale row: CMB gets Item_ProdutoId 1 and anything else 2, F1 is named Ana and
    /// anyone else Bia, CT is Cartao and anything else Dinheiro, and the payment value is total −
    /// discount + surcharge, e.g. V2: 10 − 1 + 0.5 = 9.5.
    /// </summary>
    private static object Venda(string id, string empresa, string data, string tipo, string nome, string grupo, decimal qtde, decimal total,
                                string vendedor, string pagamento, decimal desconto = 0, decimal acrescimo = 0, int situacao = -1) => new
    {
        Id = id, EmpresaId = empresa, DataMovimento = DateTime.Parse(data), Situacao = situacao,
        Item_Produto_Tipo = tipo, Item_ProdutoNome = nome, Item_Produto_Grupo = grupo, Item_ProdutoId = tipo == "CMB" ? 1 : 2,
        Item_ProdutoQtde = qtde, Item_ProdutoValorTotal = total, Item_ProdutoValorDesconto = desconto, Item_ProdutoValorAcrescimo = acrescimo,
        VendedorId = vendedor, VendedorNome = vendedor == "F1" ? "Ana" : "Bia",
        Pagamento_DocInfo_Id = pagamento, Pagamento_DocInfo_Nome = pagamento == "CT" ? "Cartao" : "Dinheiro",
        Pagamento_InfoAdicional = "VISA", Pagamento_DocInfo_Valor = total - desconto + acrescimo
    };

    /// <summary>
    /// Of the six sales only V1, V2 and V3 count in November reports: V4 has Situacao 0, V5 is
    /// another company and V6 falls in December; that leaves Gasolina 60 + 30 = 90 and Bebidas 9.5,
    /// total 99.5.
    /// </summary>
    static DashboardTests()
    {
        using (var repository = new MovimentacoesDocumentoDeVendaRepository())
            repository.AddOrUpdatePayload(JsonConvert.SerializeObject(new[]
            {
                Venda("V1", Vendas, "2026-11-02 08:00", "CMB", "Gasolina", "Combustiveis", 10, 60, "F1", "DIN"),
                Venda("V2", Vendas, "2026-11-02 09:30", "LOJ", "Agua", "Bebidas", 2, 10, "F2", "CT", desconto: 1, acrescimo: 0.5m),
                Venda("V3", Vendas, "2026-11-03 10:00", "CMB", "Gasolina", "Combustiveis", 5, 30, "F1", "DIN"),
                Venda("V4", Vendas, "2026-11-03 11:00", "LOJ", "Agua", "Bebidas", 100, 1000, "F2", "DIN", situacao: 0),
                Venda("V5", "EMP-OUTRA", "2026-11-03 12:00", "CMB", "Gasolina", "Combustiveis", 50, 500, "F1", "DIN"),
                Venda("V6", Vendas, "2026-12-05 12:00", "CMB", "Gasolina", "Combustiveis", 70, 700, "F1", "DIN")
            }));
        // Only 310 accounts count toward ValorDespesa, 100 credit − 30 debit = 70; the 420.01
        // entry and the October one are there to be excluded.
        using (var repository = new MovimentacoesPlanoDeContaRepository())
            repository.AddOrUpdatePayload(JsonConvert.SerializeObject(new[]
            {
                new { Id = 1, EmpresaId = Vendas, Data = DateTime.Parse("2026-11-05"), PcId = "310.01", Tipo = "C", Valor = 100m },
                new { Id = 2, EmpresaId = Vendas, Data = DateTime.Parse("2026-11-06"), PcId = "310.02", Tipo = "D", Valor = 30m },
                new { Id = 3, EmpresaId = Vendas, Data = DateTime.Parse("2026-11-06"), PcId = "420.01", Tipo = "C", Valor = 999m },
                new { Id = 4, EmpresaId = Vendas, Data = DateTime.Parse("2026-10-06"), PcId = "310.01", Tipo = "C", Valor = 999m }
            }));
        // S1 and S2 are tanks 1|1 and 1|2 on 3 November; S3 is an older balance for tank 1|1 whose
        // 9999 must not appear in the stock charts.
        using (var repository = new MovimentacoesSaldoRepository())
            repository.AddOrUpdatePayload(JsonConvert.SerializeObject(new[]
            {
                new { Id = "S1", EmpresaId = Vendas, Data = DateTime.Parse("2026-11-03"), Tipo = "EST-CMB", IdRef = "1|1", Descricao = "Gasolina", Valor = 3000m, ValorParametro = 5000m },
                new { Id = "S2", EmpresaId = Vendas, Data = DateTime.Parse("2026-11-03"), Tipo = "EST-CMB", IdRef = "1|2", Descricao = "Gasolina", Valor = 500m, ValorParametro = 5000m },
                new { Id = "S3", EmpresaId = Vendas, Data = DateTime.Parse("2026-11-02"), Tipo = "EST-CMB", IdRef = "1|1", Descricao = "Gasolina", Valor = 9999m, ValorParametro = 5000m }
            }));
    }

    /// <summary>
    /// November 2026 for the given company, EMP-VENDAS by default.
    /// </summary>
    private static Proxy_Filter Filtro(string empresa = Vendas) => new() { EmpresaId = empresa, DataInicial = "2026-11-01", DataFinal = "2026-11-30" };

    /// <summary>
    /// Runs one add, update and bad-JSON sequence against any entity; EmpresaId is prefixed with
    /// the type name so the check below picks only rows this helper wrote.
    /// </summary>
    private static void PayloadMerges<T>(Func<string, int> addOrUpdate, string id1, string id2) where T : EntityBase
    {
        var empresa = "EMP-" + typeof(T).Name;
        Assert.Equal(2, addOrUpdate($"[{{\"Id\":{id1},\"EmpresaId\":\"{empresa}\"}},{{\"Id\":{id2},\"EmpresaId\":\"{empresa}\"}}]"));
        // Same id1 with a new EmpresaId: updated in place and counted once.
        Assert.Equal(1, addOrUpdate($"[{{\"Id\":{id1},\"EmpresaId\":\"{empresa}-2\"}}]"));
        // Malformed JSON is answered with 0 instead of an exception.
        Assert.Equal(0, addOrUpdate("[{\"Id\": ruim"));

        using var db = new ModelDb();
        // Read back by property name; a second row for id1 would give three entries and fail the
        // comparison.
        var empresas = db.Set<T>().AsEnumerable().Select(x => (string)x.GetPropertyValue("EmpresaId")).Where(x => x.StartsWith(empresa)).OrderBy(x => x);
        Assert.Equal(new[] { empresa, empresa + "-2" }, empresas);
    }

    [Fact]
    public void AddOrUpdatePayload_AddsUpdatesAndRejectsBadJson()
    {
        using var abastecimento = new MovimentacoesAbastecimentoRepository();
        // Ids are numbers for four entities and strings for sales and balances, matching each
        // key's type.
        PayloadMerges<MovimentacoesAbastecimento>(abastecimento.AddOrUpdatePayload, "101", "102");
        using var contaCorrente = new MovimentacoesContaCorrenteRepository();
        PayloadMerges<MovimentacoesContaCorrente>(contaCorrente.AddOrUpdatePayload, "101", "102");
        using var venda = new MovimentacoesDocumentoDeVendaRepository();
        PayloadMerges<MovimentacoesDocumentoVenda>(venda.AddOrUpdatePayload, "\"P1\"", "\"P2\"");
        using var planoConta = new MovimentacoesPlanoDeContaRepository();
        PayloadMerges<MovimentacoesPlanoConta>(planoConta.AddOrUpdatePayload, "101", "102");
        using var saldo = new MovimentacoesSaldoRepository();
        PayloadMerges<MovimentacoesSaldo>(saldo.AddOrUpdatePayload, "\"P1\"", "\"P2\"");
        using var titulo = new MovimentacoesTituloRepository();
        PayloadMerges<MovimentacoesTitulo>(titulo.AddOrUpdatePayload, "101", "102");
    }

    [Fact]
    public void PontoEquilibrio_LucroAcumuladoDespesaEVolume()
    {
        using var repository = new MovimentacoesDocumentoDeVendaRepository();
        var filtro = Filtro();
        // With ValorParametro the second series is that value, 50 per day; without it, further
        // down, it is the 70 of ValorDespesa.
        filtro.ValorParametro = 50;

        var charts = (List<Proxy_Chart>)repository.GerencialPontoEquilibrioLucroXDespesa(filtro);
        // Profit accumulates by day: 60 + 9.5 = 69.5 on the 2nd, then + 30 = 99.5 on the 3rd,
        // labelled dd/MM/yy.
        Assert.Equal(new object[] { 69.5m, 99.5m }, charts[0].Data.Select(x => x.EixoY));
        Assert.Equal(new object[] { "02/11/26", "03/11/26" }, charts[0].Data.Select(x => x.EixoX));
        Assert.Equal(new object[] { 50m, 50m }, charts[1].Data.Select(x => x.EixoY));

        // o dia escolhido no gráfico (o Id do ponto) restringe o selecionado a esse dia
        filtro.ParametroId = charts[0].Data[1].Id;
        // The chosen day shows only its own 30, not the running 99.5.
        var selecionado = (List<Proxy_Chart>)repository.GerencialPontoEquilibrioLucroXDespesaSelecionado(filtro);
        Assert.Equal(new object[] { "03/11/26" }, selecionado[0].Data.Select(x => x.EixoX));
        Assert.Equal(new object[] { 30m }, selecionado[0].Data.Select(x => x.EixoY));
        Assert.Equal(new object[] { 50m }, selecionado[1].Data.Select(x => x.EixoY));

        var semParametro = (List<Proxy_Chart>)repository.GerencialPontoEquilibrioLucroXDespesa(Filtro());
        Assert.Equal(new object[] { 70m, 70m }, semParametro[1].Data.Select(x => x.EixoY));

        var volume = (List<Proxy_Chart>)repository.GerencialPontoEquilibrioLucroxVolume(Filtro());
        // Volume view: per-day values, not cumulative, with quantities 10 + 2 = 12 and 5.
        Assert.Equal(new object[] { 69.5m, 30m }, volume[0].Data.Select(x => x.EixoY));
        Assert.Equal(new object[] { 12m, 5m }, volume[1].Data.Select(x => x.EixoY));

        // dois meses: os dias seguem a data, e o lucro acumula nessa ordem
        repository.AddOrUpdatePayload(JsonConvert.SerializeObject(new[]
        {
            Venda("M1", "EMP-MESES", "2026-11-30 08:00", "CMB", "Gasolina", "Combustiveis", 1, 10, "F1", "DIN"),
            Venda("M2", "EMP-MESES", "2026-12-01 08:00", "CMB", "Gasolina", "Combustiveis", 1, 20, "F1", "DIN")
        }));
        var meses = Filtro("EMP-MESES");
        meses.DataFinal = "2026-12-31";
        // As text the labels 30/11 and 01/12 sort the other way, so this catches ordering by
        // label.
        var lucro = (List<Proxy_Chart>)repository.GerencialPontoEquilibrioLucroXDespesa(meses);
        Assert.Equal(new object[] { "30/11/26", "01/12/26" }, lucro[0].Data.Select(x => x.EixoX));
        Assert.Equal(new object[] { 10m, 30m }, lucro[0].Data.Select(x => x.EixoY));
    }

    /// <summary>
    /// The fuel axis holds the day (2, 3), the week value (1, 2), the month (11), the year (2026)
    /// or the hour (8 from V1, 10 from V3); under every grouping fuel sums to 90 and store items to
    /// 9.5.
    /// </summary>
    [Theory]
    [InlineData("DA", new[] { 2, 3 })]
    [InlineData("SN", new[] { 1, 2 })]
    [InlineData("MS", new[] { 11 })]
    [InlineData("AO", new[] { 2026 })]
    [InlineData("HR", new[] { 8, 10 })]
    public void VendasComparativo_PerTipoPeriodo(string periodo, int[] eixoCombustivel)
    {
        using var repository = new MovimentacoesDocumentoDeVendaRepository();
        var filtro = Filtro();
        filtro.TipoPeriodo = periodo;

        var charts = (List<Proxy_Chart>)repository.VendasComparativo(filtro);
        var combustivel = charts.Single(x => x.Item == "CMB");
        Assert.Equal("Combustível", combustivel.Label);
        Assert.Equal(eixoCombustivel.Cast<object>(), combustivel.Data.Select(x => x.EixoX));
        Assert.Equal(90m, combustivel.Data.Sum(x => (decimal)x.EixoY));
        Assert.Equal(9.5m, charts.Single(x => x.Item == "LOJ").Data.Sum(x => (decimal)x.EixoY));
    }

    [Fact]
    public void VendasComparativoSelecionado_OnePeriod()
    {
        using var repository = new MovimentacoesDocumentoDeVendaRepository();
        var filtro = Filtro();
        filtro.TipoPeriodo = "DA";
        // Day 2 holds V1 and V2: the store item appears under its group Bebidas, fuel under its
        // name Gasolina.
        filtro.ParametroId = "2";

        var charts = (List<Proxy_Chart>)repository.VendasComparativoSelecionado(filtro);
        Assert.Equal(new[] { ("Bebidas", 9.5m), ("Gasolina", 60m) }, charts.Select(x => (x.Label, x.Valor)));
    }

    /// <summary>
    /// ATD counts sales (F1 has V1 and V3, F2 only V2), QTD sums quantities (10 + 5 = 15, and 2)
    /// and VLR sums values (90, 9.5); F1's ATD label is 2 × 100 / 3 rounded to 66.667%.
    /// </summary>
    [Theory]
    [InlineData("ATD", 2, 1)]
    [InlineData("QTD", 15, 2)]
    [InlineData("VLR", 90, 9.5)]
    public void VendasFuncionario_CountsQuantitiesOrValues(string origem, decimal ana, decimal bia)
    {
        using var repository = new MovimentacoesDocumentoDeVendaRepository();
        var filtro = Filtro();
        filtro.TipoOrigem = origem;

        var charts = (List<Proxy_ChartPie>)repository.VendasFuncionario(filtro);
        Assert.Equal(new[] { ("Ana", ana), ("Bia", bia) }, charts.OrderBy(x => x.Item).Select(x => (x.Item, x.Valor)));
        Assert.All(charts, x => Assert.Equal(ana + bia, x.ValorTotal));
        Assert.Equal($"{Math.Round(ana * 100 / (ana + bia), 3)}%", charts.Single(x => x.Id == "F1").Label);
    }

    [Fact]
    public void VendasFuncionario_SelecionadoEFormasPgto()
    {
        using var repository = new MovimentacoesDocumentoDeVendaRepository();
        var filtro = Filtro();
        filtro.ParametroId = "F1";
        // F1 sold only Gasolina, so there is one slice of 90 whose total is also 90.
        filtro.TipoProduto = "*";

        var produtos = (List<Proxy_ChartPie>)repository.VendasFuncionarioSelecionado(filtro);
        Assert.Equal(("Gasolina", 90m, 90m), (produtos.Single().Item, produtos.Single().Valor, produtos.Single().ValorTotal));

        filtro.ParametroId = "F2";
        var formas = (List<Proxy_Chart>)repository.VendasFuncionarioFormasPgto(filtro);
        // F2's only sale was V2, paid by card, so the label joins name and extra info.
        Assert.Equal(("Cartao - VISA", 9.5m), (formas.Single().Label, formas.Single().Valor));
    }

    [Fact]
    public void VendasProgressaoTotalizadasEFormasPgto()
    {
        using var repository = new MovimentacoesDocumentoDeVendaRepository();
        var filtro = Filtro();
        filtro.TipoPeriodo = "DA";
        filtro.TipoOrigem = "QTD";

        var progressao = (List<Proxy_Chart>)repository.VendasProgressao(filtro);
        // QTD turns the series into quantities: Gasolina 10 on the 2nd and 5 on the 3rd.
        Assert.Equal(new object[] { 10m, 5m }, progressao.Single(x => x.Label == "Gasolina").Data.Select(x => x.EixoY));
        Assert.Equal(new object[] { 2 }, progressao.Single(x => x.Label == "Bebidas").Data.Select(x => x.EixoX));

        filtro.TipoOrigem = null;
        var totalizadas = (List<Proxy_ChartPie>)repository.VendasTotalizadas(filtro);
        Assert.Equal(new[] { ("Bebidas", 9.5m), ("Gasolina", 90m) }, totalizadas.OrderBy(x => x.Item).Select(x => (x.Item, x.Valor)));
        Assert.All(totalizadas, x => Assert.Equal(99.5m, x.ValorTotal));

        filtro.ParametroId = "*";
        var formas = (List<Proxy_ChartPie>)repository.VendasFormasPgto(filtro);
        // Card carries its extra info while cash shows its name alone, checked in the order
        // returned.
        Assert.Equal(new[] { ("Cartao - VISA", 9.5m), ("Dinheiro", 90m) }, formas.Select(x => (x.Item, x.Valor)));

        // vendas que somam zero: 0% e não divisão por zero
        repository.AddOrUpdatePayload(JsonConvert.SerializeObject(new[] { Venda("Z1", "EMP-ZERO", "2026-11-02 08:00", "LOJ", "Brinde", "Brindes", 1, 0, "F1", "DIN") }));
        Assert.Equal("0%", ((List<Proxy_ChartPie>)repository.VendasTotalizadas(Filtro("EMP-ZERO"))).Single().Label);

        // Product 1 is fuel: 10 + 5 = 15 in November; with the flag the result here is 7.5, and a
        // product with no sales gives 0.
        Assert.Equal(15m, repository.ValorVendasCombustivel(Filtro(), 1));
        Assert.Equal(7.5m, repository.ValorVendasCombustivel(Filtro(), 1, true));
        Assert.Equal(0m, repository.ValorVendasCombustivel(Filtro(), 99, true));
    }

    [Fact]
    public void EstoqueCombustivel_TanksCriticalAndSuggestion()
    {
        using var repository = new MovimentacoesSaldoRepository();

        // Per tank the 3 November balance counts, with 5 sold that day: 3000 − 5 = 2995 under
        // Estoque for 001, 500 − 5 = 495 under Estoque Critico for 002, free space 5000 − 3000 =
        // 2000 and 5000 − 500 = 4500.
        var charts = (List<Proxy_Chart>)repository.EstoqueCombustivel(Filtro());
        Assert.Equal(new[] { "Estoque", "Estoque Critico", "Venda Realizada", "Espaço Disponivel" }, charts.Select(x => x.Label));
        // IdRef 1|1 and 1|2 appear as tanks 001 and 002 next to the Descricao.
        Assert.Equal(new object[] { "001 - Gasolina", "002 - Gasolina" }, charts[2].Data.Select(x => x.EixoX));
        Assert.Equal(new object[] { 5m, 5m }, charts[2].Data.Select(x => x.EixoY));
        Assert.Equal(new object[] { 2995m, 0m }, charts[0].Data.Select(x => x.EixoY));
        Assert.Equal(new object[] { 0m, 495m }, charts[1].Data.Select(x => x.EixoY));
        Assert.Equal(new object[] { 2000m, 4500m }, charts[3].Data.Select(x => x.EixoY));

        var filtro = Filtro();
        filtro.ParametroId = "002 - Gasolina";
        filtro.ValorParametro = 2000;
        // Projects seven days at 7.5 a day for tank 002 with a 2000 purchase: day 0 has 500 − 7.5
        // = 492.5 and stays critical, day 1 has 500 + 2000 − 15 = 2485 and is back under Estoque,
        // and space starts at 5000 − 2500 = 2500.
        var selecionado = (List<Proxy_Chart>)repository.EstoqueCombustivelSelecionado(filtro);
        Assert.Equal(new[] { "Estoque", "Estoque Critico", "Sugestão a Comprar", "Projeção de Venda", "Espaço Disponivel" }, selecionado.Select(x => x.Label));
        Assert.Equal(7, selecionado[3].Data.Count);
        Assert.All(selecionado[3].Data, x => Assert.Equal(7.5m, x.EixoY));
        Assert.Equal(new object[] { 0m, 2485m }, selecionado[0].Data.Take(2).Select(x => x.EixoY));
        Assert.Equal(new object[] { 492.5m, 0m }, selecionado[1].Data.Take(2).Select(x => x.EixoY));
        Assert.Equal(new object[] { 2000m }, selecionado[2].Data.Select(x => x.EixoY));
        Assert.Equal(new object[] { 2500m, 2507.5m }, selecionado[4].Data.Take(2).Select(x => x.EixoY));

        // A company with no balance rows gives null, not empty charts.
        Assert.Null(repository.EstoqueCombustivel(Filtro("EMP-SEM-ESTOQUE")));
    }

    [Fact]
    public void AbastecimentosProgressao_LeavesAfrOut()
    {
        using var repository = new MovimentacoesAbastecimentoRepository();
        repository.AddOrUpdatePayload(JsonConvert.SerializeObject(new[]
        {
            new { Id = 1, EmpresaId = "EMP-ABS", DataMovimento = DateTime.Parse("2026-11-02 07:00"), ProdutoNome = "Gasolina", TipoUso = "NOR", Quantidade = 10m, ValorTotal = 60m },
            new { Id = 2, EmpresaId = "EMP-ABS", DataMovimento = DateTime.Parse("2026-11-02 08:00"), ProdutoNome = "Gasolina", TipoUso = "AFR", Quantidade = 99m, ValorTotal = 600m },
            new { Id = 3, EmpresaId = "EMP-ABS", DataMovimento = DateTime.Parse("2026-11-03 09:00"), ProdutoNome = "Diesel", TipoUso = "NOR", Quantidade = 20m, ValorTotal = 100m }
        }));
        var filtro = Filtro("EMP-ABS");
        filtro.TipoPeriodo = "DA";
        filtro.TipoOrigem = "QTD";

        // AFR refuelling is left out, so Gasolina on the 2nd is 10, not 109.
        var charts = (List<Proxy_Chart>)repository.AbastecimentosProgressao(filtro);
        Assert.Equal(new object[] { 10m }, charts.Single(x => x.Label == "Gasolina").Data.Select(x => x.EixoY));
        Assert.Equal(new object[] { 3 }, charts.Single(x => x.Label == "Diesel").Data.Select(x => x.EixoX));
    }

    [Fact]
    public void Titulo_TotalsAndDetails()
    {
        using var repository = new MovimentacoesTituloRepository();
        repository.AddOrUpdatePayload(JsonConvert.SerializeObject(new[]
        {
            new { Id = 1, EmpresaId = "EMP-TIT", DataMovimento = DateTime.Parse("2026-11-02"), Tipo = "R", DocInfo_Id = "BOL", DocInfo_Nome = "Boleto", DocInfo_InfoAdicional = "", Situacao = "Q", Valor = 100m },
            new { Id = 2, EmpresaId = "EMP-TIT", DataMovimento = DateTime.Parse("2026-11-03"), Tipo = "R", DocInfo_Id = "BOL", DocInfo_Nome = "Boleto", DocInfo_InfoAdicional = "", Situacao = "B", Valor = 40m },
            new { Id = 3, EmpresaId = "EMP-TIT", DataMovimento = DateTime.Parse("2026-11-04"), Tipo = "R", DocInfo_Id = "CHQ", DocInfo_Nome = "Cheque", DocInfo_InfoAdicional = "Banco X", Situacao = "Q", Valor = 60m },
            new { Id = 4, EmpresaId = "EMP-TIT", DataMovimento = DateTime.Parse("2026-11-04"), Tipo = "P", DocInfo_Id = "BOL", DocInfo_Nome = "Boleto", DocInfo_InfoAdicional = "", Situacao = "Q", Valor = 500m },
            new { Id = 5, EmpresaId = "EMP-TIT", DataMovimento = DateTime.Parse("2026-11-04"), Tipo = "D", DocInfo_Id = "BOL", DocInfo_Nome = "Boleto", DocInfo_InfoAdicional = "", Situacao = "Q", Valor = 0m }
        }));
        var filtro = Filtro("EMP-TIT");
        filtro.TipoAcao = "R";

        // Receivables only: open (Q) 100 + 60 = 160 and settled (B) 40, both formatted N2 in the
        // current culture, which is why the expected values use the same ToString.
        var titulo = repository.Titulo(filtro);
        Assert.Equal(160m.ToString("N2"), titulo.GetPropertyValue("ValorEmAberto"));
        Assert.Equal(40m.ToString("N2"), titulo.GetPropertyValue("ValorTotalBaixado"));
        Assert.Equal(2, ((System.Collections.IList)titulo.GetPropertyValue("Lista")).Count);

        filtro.SituacaoId = "Q";
        // Open receivables by document: the cheque's extra info is appended, and BOL's label is
        // 100 × 100 / 160 = 62.5%.
        var detalhes = (List<Proxy_ChartPie>)repository.TituloDetalhes(filtro);
        Assert.Equal(new[] { ("BOL", "Boleto", 100m), ("CHQ", "Cheque - Banco X", 60m) }, detalhes.OrderBy(x => x.Id).Select(x => (x.Id, x.Item, x.Valor)));
        Assert.Equal($"{62.5m}%", detalhes.Single(x => x.Id == "BOL").Label);

        // títulos que somam zero: 0% e não divisão por zero
        filtro.TipoAcao = "D";
        Assert.Equal("0%", ((List<Proxy_ChartPie>)repository.TituloDetalhes(filtro)).Single().Label);
    }

    [Fact]
    public void ValorDespesa_Only310AccountsCreditMinusDebit()
    {
        using var repository = new MovimentacoesPlanoDeContaRepository();
        // 100 credit − 30 debit on 310 accounts in November; a company with no entries gives 0.
        Assert.Equal(70m, repository.ValorDespesa(Filtro()));
        Assert.Equal(0m, repository.ValorDespesa(Filtro("EMP-OUTRA")));
    }

    [Fact]
    public void Sistema_GetInfos()
    {
        using (var db = new ModelDb())
        {
            // Stored first so GetInfos has a row to read.
            db.InformacaoDoSistema.Add(new InformacaoDoSistema { Id = "SIS", VersaoDb = "1.0.0.0", MQUrl = "http://127.0.0.1:5180" });
            db.SaveChanges();
        }

        using var repository = new SistemaRepository();
        Assert.Equal("http://127.0.0.1:5180", repository.GetInfos().MQUrl);
        // Same instance both times, so the info is read once and kept in AppInfo; HasPendingUpdate
        // then reports true for the stored id.
        Assert.Same(repository.GetInfos(), repository.AppInfo);
        Assert.True(repository.HasPendingUpdate("SIS"));
    }
}
