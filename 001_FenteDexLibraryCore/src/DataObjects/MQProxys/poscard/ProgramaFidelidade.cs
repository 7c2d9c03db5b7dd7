using System.ComponentModel.DataAnnotations;

namespace FenteDex.Library.DataObjects.MQProxys.poscard
{
    /// <summary>
    /// Loyalty program choices, with Nenhum at zero so an unset value means none.
    /// </summary>
    public enum enum_ProgramaFidelidade
    {
        [Display(Name = "Nenhum")]
        Nenhum = 0,

        [Display(Name = "PostoAki")]
        PostoAki = 1,

        [Display(Name = "Abastece99")]
        Abastece99 = 2,

    }

}
