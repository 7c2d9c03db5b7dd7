/*
 * Identifies printable report layouts numbered 1 to 12, each with a Display name for labels. The
 * layouts cover the BeltaDex header and footer, the fiscal document, receipts per payment type,
 * and staff reports.
 */
using System.ComponentModel.DataAnnotations;

namespace FenteDex.Library.DataObjects.MQProxys.poscard
{
    public enum enum_Pos_Reports
    {
        /// <summary>
        /// No member uses zero, so a default enum value matches none of them.
        /// </summary>
        [Display(Name = "Rodape - BeltaDex")]
        Rodape = 1,

        [Display(Name = "Cabeçalho - BeltaDex")]
        Cabecalho = 2,

        [Display(Name = "DFe [Documento Fiscal Eletronico]")]
        DFe = 3,

        [Display(Name = "Recibo [Requisição]")]
        Recibo_Requisicao = 4,

        [Display(Name = "Recibo [Cheque]")]
        Recibo_Cheque = 5,

        [Display(Name = "Recibo [Crédito]")]
        Recibo_Credito = 6,

        [Display(Name = "Recibo [Vale Frete]")]
        Recibo_ValeFrete = 7,

        [Display(Name = "Abs. Aberto")]
        Funcionario_AbastecimentoEmAberto = 8,

        [Display(Name = "Caixa Forma Pgto")]
        Funcionario_CaixaFormasPagamento = 9,

        [Display(Name = "Vendas de Produto")]
        Funcionario_VendasPorProduto = 10,

        [Display(Name = "POS Desconhecido")]
        PosDesconhecido = 11,

        ///<summary>Recibo [Carteira digital] <br/> Onde: Carteira digital = Pix</summary>
        [Display(Name = "Recibo [Carteira Digital]")]
        Recibo_CarteiraDigital = 12
    }

}
