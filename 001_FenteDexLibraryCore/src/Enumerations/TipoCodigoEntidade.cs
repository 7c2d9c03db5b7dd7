/*
 * Which document code identifies an entity: CPF, CNPJ, or none.
 */
namespace FenteDex.Library.Enumerations
{
    public enum TipoCodigoEntidade
    {
        CPF,
        CNPJ,
        Nenhum
    }
}
