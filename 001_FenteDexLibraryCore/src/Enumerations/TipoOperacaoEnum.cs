namespace FenteDex.Library.Enumerations
{
    public enum TipoOperacaoEnum
    {
        Ambos = 65, // 65
        Devolucao = 68, // 68
        Entrada = 69, // 69
        Retorno = 82, // 82
        Saida = 83 // 83
    }
}
