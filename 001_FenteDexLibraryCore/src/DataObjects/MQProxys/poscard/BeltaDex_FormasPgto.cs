/*
 * Lists payment forms, each with a short code as its Display name. Several forms share one code:
 * debit, credit, voucher and fuel cards all map to CT, both cheque kinds to CHQ, and digital
 * wallet and Pix to PIX. Mapping a code back to a single member is therefore ambiguous.
 */
using System.ComponentModel.DataAnnotations;

namespace FenteDex.Library.DataObjects.MQProxys.poscard
{
    /// <summary> Formas de pagamentos </summary>
    public enum enum_BeltaDex_FormasPgto
    {
        [Display(Name = "CT")]
        Cartao_Debito = 1,

        [Display(Name = "CT")]
        Cartao_Credito = 2,

        [Display(Name = "DH")]
        Dinheiro = 3,

        [Display(Name = "CC")]
        Requisicao = 4,

        [Display(Name = "CHQ")]
        Cheque_Vista = 5,

        [Display(Name = "CHQ")]
        Cheque_Prazo = 6,

        [Display(Name = "VAL")]
        Credito = 7,

        [Display(Name = "VFR")]
        ValeFrete = 8,

        ///<summary> carteira digital, onde c = pix</summary>
        [Display(Name = "PIX")]
        Carteira_Digital = 9,

        [Display(Name = "PIX")]
        Pix = 10,

        [Display(Name = "CT")]
        Cartao_Voucher = 11,

        [Display(Name = "CT")]
        Cartao_Combustivel = 12,

    }

}
