/*
 * Internal enum of stages: Inicio, Progresso, Finalizado, Nenhum, Fora_Ordem.
 */
using FenteDex.Library.Helpers;

namespace FenteDex.Library.DataObjects.MQProxys
{
    enum enum_ReadMe
    {
        Inicio,
        Progresso,
        Finalizado,
        Nenhum,
        Fora_Ordem
    }

}
