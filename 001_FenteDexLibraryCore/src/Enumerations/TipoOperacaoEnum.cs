/*
 * Operation kinds with explicit nonzero values, so default matches none.
 */
namespace FenteDex.Library.Enumerations
{
    public enum TipoOperacaoEnum
    {
        Ambos = 65,
        Devolucao = 68,
        Entrada = 69,
        Retorno = 82,
        Saida = 83
    }
}
