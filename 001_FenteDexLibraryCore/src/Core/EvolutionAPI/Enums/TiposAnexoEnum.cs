/*
 * Attachment file kinds, with Unknown at zero as the default.
 */
namespace FenteDex.Library.Core.EvolutionAPI.Enums
{
    public enum TiposAnexoEnum
    {
        Excel = 1,
        Imagem = 2,
        PDF = 3,
        Video = 4,
        Word = 5,
        Unknown = 0
    }
}
