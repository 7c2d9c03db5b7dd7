namespace FenteDex.Library.Enumerations
{
    public enum TipoProduto
    {
        Todos,
        FichaTecnica,
        Grade,
        Insumo
    }
}
