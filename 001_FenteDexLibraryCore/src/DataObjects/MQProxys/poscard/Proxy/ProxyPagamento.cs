/*
 * One payment within a sale. It holds the payment form and the Adq, integradora, operadora and
 * banco ids, the amounts, the authorization code and NSU values, both receipt copies and the raw
 * request and response JSON. Result codes and status flags complete the record. Clone makes a
 * shallow copy, and the JsonIgnore members stay out of serialized JSON.
 */
using Newtonsoft.Json;
using System;

namespace FenteDex.Library.DataObjects.MQProxys.poscard.Proxy;

public class ProxyPagamento : ICloneable
{
    public int ID { get; set; }
    public int? IDCartaoBD { get; set; }
    public int ContaId { get; set; }
    public string OrderID { get; set; }
    public string OrderIDAdq { get; set; }
    public enum_BeltaDex_FormasPgto IdFormaPgto { get; set; }
    public int IdFormaPgtoAdq { get; set; }
    public int IdIntegradora { get; set; }
    public int IdOperadora { get; set; }
    public int IdBanco { get; set; }
    public string JsonReq { get; set; }
    public string JsonResp { get; set; }
    public decimal Valor_AD { get; set; }
    public decimal Valor_Pagar { get; set; }
    public decimal Valor_Recebido { get; set; }
    public decimal PercentualNoTotal { get; set; }

    /// <summary>
    /// Adds Valor_AD to Valor_Pagar, so 100.00 to pay with 2.50 in Valor_AD gives 102.50; it is
    /// computed on each read and never serialized.
    /// </summary>
    [JsonIgnore]
    public decimal Valor_PagarLiquido { get => Valor_Pagar + Valor_AD; }

    public string ViaCliente { get; set; }
    public string ViaEstabelecimento { get; set; }
    public string CodigoAutorizacao { get; set; }
    public string NSU { get; set; }
    public string NSUCancelamento { get; set; }
    public string DataHora { get; set; }
    public string TipoCartao { get; set; }
    public string NumeroParcelas { get; set; }
    public string NomeCartaoCompleto { get; set; }
    public string NomeCartao { get; set; }
    public string HistoricoT011 { get; set; }
    public string Adquirinte { get; set; }

    /// <summary>
    /// Typed as object and excluded from JSON, so these references are lost after a serialize and
    /// deserialize round trip.
    /// </summary>
    [JsonIgnore]
    public object OrderCard { get; set; }

    [JsonIgnore]
    public object PaymentCard { get; set; }
    public string MensagemOperacao { get; set; }
    public int RequestCode { get; set; }
    public int ResultCode { get; set; }
    public bool IsPrintOpen { get; set; }
    public bool IsCancelado { get; set; }
    public bool IsAutorizado { get; set; }

    /// <summary>
    /// MemberwiseClone copies the fields shallowly: strings, numbers and decimals are independent
    /// in the copy, but OrderCard and PaymentCard still point to the same objects as the original.
    /// </summary>
    public object Clone() => MemberwiseClone();
}
