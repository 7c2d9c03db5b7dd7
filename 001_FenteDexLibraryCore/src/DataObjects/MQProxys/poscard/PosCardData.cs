/*
 * Gathers the state of one terminal sale: the employee, the loyalty customer, the customers, sales
 * and payments, plus the sale and NF identifiers. The constructor creates all three lists, so a
 * new instance can be filled without null checks. The JsonIgnore getters select from
 * Armaz_Clientes by eOrigem and stay out of serialized JSON.
 */
using System.Collections.Generic;
using System.Linq;
using FenteDex.Library.DataObjects.MQProxys.poscard.Proxy;
using Newtonsoft.Json;

namespace FenteDex.Library.DataObjects.MQProxys.poscard;

    public class PosCardData
    {
        public PosCardData()
        {
            Armaz_Clientes = new List<ProxyClientesCad>();
            Armaz_Vendas = new List<ProxyVendas>();
            Armaz_Pagamentos = new List<ProxyPagamento>();
        }

        /// <summary>
        /// Builds a new list on every read, so a caller who changes the returned list never alters
        /// later reads; it holds the six payment forms grouped under PagtoCard, Pix included.
        /// </summary>
        public static List<enum_BeltaDex_FormasPgto> PagtoCard =>
            new()
            {
                enum_BeltaDex_FormasPgto.Cartao_Credito,
                enum_BeltaDex_FormasPgto.Cartao_Debito,
                enum_BeltaDex_FormasPgto.Carteira_Digital,
                enum_BeltaDex_FormasPgto.Cartao_Voucher,
                enum_BeltaDex_FormasPgto.Cartao_Combustivel,
                enum_BeltaDex_FormasPgto.Pix
            };

        public string IdTerminal { get; set; }
        public Funcionarios Armaz_Funcionario { get; set; }
        public ProxyClientesCad Armaz_ProgramaFidelidade { get; set; }

        public List<ProxyClientesCad> Armaz_Clientes { get; set; }
        public List<ProxyVendas> Armaz_Vendas { get; set; }
        public List<ProxyPagamento> Armaz_Pagamentos { get; set; }
        public long IdCodigoVenda { get; set; }
        public long IdNF { get; set; }
        public string IdModeloNF { get; set; }

        /// <summary>
        /// Returns the last customer with this eOrigem, so a later entry of the same kind wins over
        /// an earlier one. It returns null when none match or the list is null. The two getters
        /// below work the same way for their own eOrigem values.
        /// </summary>
        [JsonIgnore]
        public ProxyClientesCad Get_Cliente_Especial =>
            Armaz_Clientes?.LastOrDefault(a => a.eOrigem == enum_TipoEntidade.ClienteEspecial);

        [JsonIgnore]
        public ProxyClientesCad Get_Cliente_Nominal =>
            Armaz_Clientes?.LastOrDefault(a => a.eOrigem == enum_TipoEntidade.ClienteNominal);

        [JsonIgnore]
        public ProxyClientesCad Get_Cliente_Requisicao =>
            Armaz_Clientes?.LastOrDefault(a => a.eOrigem == enum_TipoEntidade.ClienteRequisicao);

    }
