/*
 * A customer record with name, address, contact, CnpjCpf and IE, credit Limite and Saldo, and the
 * Carro, Placa, KM and Motorista strings. It also holds loyalty fields and a biometrics flag.
 * Bloqueado, Limite and Saldo are nullable, so they can stay unset rather than read as false or
 * zero.
 */
namespace FenteDex.Library.DataObjects.MQProxys.poscard.Proxy;

public class ProxyClientesCad
{
    public string Codigo { get; set; }
    public string Bairro { get; set; }
    public bool? Bloqueado { get; set; }
    public string CEP { get; set; }
    public string CnpjCpf { get; set; }
    public string Cidade { get; set; }
    public string EMail { get; set; }
    public string Endereco { get; set; }
    public string IE { get; set; }
    public decimal? Limite { get; set; }
    public string Nome { get; set; }
    public string Telefone { get; set; }
    public decimal? Saldo { get; set; }
    public string UF { get; set; }

    public string Complemento { get; set; }
    public string Numero { get; set; }
    public string NomeFantasia { get; set; }
    public string TipoDFePadrao { get; set; }
    public string Carro { get; set; }
    public string Placa { get; set; }
    public string KM { get; set; }
    public string KM_MediaNominal { get; set; }
    public string Motorista { get; set; }
    public string codigoFidelidade { get; set; }
    /// <summary>
    /// The PosCardData getters match on this to select the ClienteEspecial, ClienteNominal or
    /// ClienteRequisicao entry from Armaz_Clientes.
    /// </summary>
    public enum_TipoEntidade eOrigem { get; set; }

    public int? eProgramaFidelidade { get; set; }

    public bool IsPossueBiometria { get; set; }
}
