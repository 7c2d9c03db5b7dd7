/*
 * Kinds of customer entity, numbered implicitly from zero with Cliente first.
 */
namespace FenteDex.Library.DataObjects.MQProxys.poscard
{
    public enum enum_TipoEntidade
    {
        Cliente,
        ClienteEspecial,
        ClienteRequisicao,
        ClienteNominal,
        ClienteNominalWebService
    }

}
