/*
 * Holds one pie slice or grid row: Valor is its group's sum, ValorTotal the sum over all rows,
 * Label the percentage.
 */
namespace FenteDex.DashBoard.Api.Models.Proxies
{
    public class Proxy_ChartPie
    {
        public Proxy_ChartPie()
        {
        }

        public string Id { get; set; }
        public string Item { get; set; }
        public string Label { get; set; }
        public decimal Valor { get; set; }
        public decimal ValorTotal { get; set; }
    }
}
