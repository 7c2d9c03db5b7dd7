/*
 * Operation origin kinds; values are explicit, and none is zero.
 */
namespace FenteDex.Library.Enumerations
{
    public enum OrigemOperacaoEnum
    {
        Estadual = 69,
        Interestadual = 73,
        Exportacao = 88
    }
}
