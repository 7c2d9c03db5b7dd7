using System.ComponentModel.DataAnnotations;

namespace FenteDex.Library.DataObjects.MQProxys.poscard
{
    /// <summary>
    /// Adquirenrtes
    /// </summary>
    public enum enum_Pos_Adquirentes
    {
        /// <summary> Nenhuma </summary>
        [Display(Name = "Nenhuma")]
        _001_Nenhuma = 0,

        /// <summary> Sipag </summary>
        [Display(Name = "Sipag")]
        _002_Sipag = 1,

        /// <summary> Clisitef </summary>
        [Display(Name = "Fiserv - Clisitef")]
        _003_Fiserv_Clisitef = 2,

        /// <summary> Ger7 [01] </summary>
        [Display(Name = "Ger7")]
        _004_Ger7 = 3,

        /// <summary> MSitef </summary>
        [Display(Name = "Fiserv - MSitef")]
        _005_Fiserv_MSitef = 4,

        /// <summary> PagBank </summary>
        [Display(Name = "PagBank")]
        _006_PagBank = 5,

        /// <summary> Stone </summary>
        [Display(Name = "Stone")]
        _007_Stone = 6,

        /// <summary> Redecard </summary>
        [Display(Name = "RedeFlex")]
        _008_Rede = 7,

        /// <summary> PayGo </summary>
        [Display(Name = "PayGo")]
        _009_PayGo = 8,

        ///<summary>GetNet</summary>
        [Display(Name = "GetNet")]
        _010_GetNet = 9,

        ///<summary>SafraPay</summary>
        [Display(Name = "SafraPay")]
        _012_SafraPay = 11,

        ///<summary>Ger7 [02]</summary>
        [Display(Name = "Ger7")]
        _013_Ger7 = 12,

        ///<summary>CieloHibrida</summary>
        [Display(Name = "Cielo [Hibrida]")]
        _014_CieloHibrida = 13,

        ///<summary>TechPay</summary>
        [Display(Name = "TechPay")]
        _016_TechPay = 15,

    }

}
