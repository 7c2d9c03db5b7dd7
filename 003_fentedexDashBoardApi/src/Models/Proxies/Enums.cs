/*
 * Enums for the dashboard charts; enum_TipoPeriodo's codes match the TipoPeriodo strings such as
 * "DA" that filters carry, and every member's implicit value follows declaration order.
 */
namespace FenteDex.DashBoard.Api.Models.Proxies
{
    public enum enum_Color
    {
        deepBlush,
        keppel,
        mariner,
        rajah,
        silver,
        ming
    }

    public enum enum_TypeChart
    {
        Column,
        Area,
        Line,
        StackingColumn
    }

    public enum enum_Chart2D
    {
        Cylinder
    }

    /// <summary>
    /// período: hora, dia, semana, mês, ano
    /// </summary>
    public enum enum_TipoPeriodo
    {
        HR,
        DA,
        SN,
        MS,
        AO
    }
}
