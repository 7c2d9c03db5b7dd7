/*
 * Sale line record whose double amounts feed read-only decimal totals, which JsonIgnore keeps out
 * of JSON. Item-level and general acréscimo and desconto are combined separately: Valor_Liquido
 * adds only the item balance, while Valor_LiquidoTotal adds both.
 */
using Newtonsoft.Json;

namespace FenteDex.Library.DataObjects.MQProxys.poscard.Proxy;

public class ProxyVendas
{
    public int Codigo { get; set; }
    public string? Codigo_Cliente { get; set; }
    public int? Codigo_Item { get; set; }
    public string? Codigo_Produto { get; set; }
    public string? DataHoraMovimento { get; set; }
    public string? Descricao { get; set; }
    public bool Desconto { get; set; }
    public double EncerranteInicial { get; set; }
    public double EncerranteFinal { get; set; }
    public List<(string, enum_BeltaDex_FormasPgto)> FormasPagto { get; set; }
    public long? IdAbastecimento { get; set; }
    public string? IDIdentFID { get; set; }
    public string? IDIdentFID_Cliente { get; set; }
    public string? IDProduto { get; set; }
    public bool IsCartaoCoringa { get; set; }
    public double LeituraDoEncerrante { get; set; }
    public double Qtde { get; set; }
    public string? Tipo { get; set; }
    public double Valor_Acrescimo { get; set; }
    public double Valor_Acrescimo_Item { get; set; }
    public double Valor_Desconto { get; set; }
    public double Valor_Desconto_Item { get; set; }
    public double Valor_Venda { get; set; }
    public string? strAbastecimento { get; set; }
    public string? Unidade { get; set; }
    public decimal Valor_Unitario { get; set; }
    public decimal Valor_Unitario_Original { get; set; }
    public decimal ValorUnitarioClienteEspecial { get; set; }
    public decimal PercentualNoTotal { get; set; }
    public double Percentual_Desconto { get; set; }

    [JsonIgnore]
    public decimal Valor_Liquido => (decimal)Valor_Venda + Valor_AD_NoItem;

    [JsonIgnore]
    public decimal Valor_LiquidoTotal => (decimal)Valor_Venda + Valor_AD_Total;

    [JsonIgnore]
    public decimal Valor_AD => (decimal)Valor_Acrescimo - (decimal)Valor_Desconto;

    [JsonIgnore]
    public decimal Valor_AD_NoItem => (decimal)Valor_Acrescimo_Item - (decimal)Valor_Desconto_Item;

    [JsonIgnore]
    public decimal Valor_AD_Total => Valor_Acrescimo_Total - Valor_Desconto_Total;

    [JsonIgnore]
    public decimal Valor_Acrescimo_Total => (decimal)Valor_Acrescimo + (decimal)Valor_Acrescimo_Item;

    [JsonIgnore]
    public decimal Valor_Desconto_Total => (decimal)Valor_Desconto + (decimal)Valor_Desconto_Item;

}
