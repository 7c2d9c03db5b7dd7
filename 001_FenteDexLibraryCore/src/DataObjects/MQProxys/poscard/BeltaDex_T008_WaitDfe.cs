namespace FenteDex.Library.DataObjects.MQProxys.poscard
{
    /// <summary>
    /// EmEspera is 0, so an unset value reads as still waiting.
    /// </summary>
    public enum enum_BeltaDex_T008_WaitDfe
    {
        /// <summary> Ainda em espera </summary>
        EmEspera = 0,

        EncontrouErro = 1,

        Autorizada = 2,

        ContingenciaOff = 3,

        /// <summary> Removido da Operação </summary>
        RemovidoOperacao = 4,

        DirecionadoPrintClient = 5
    }

}
