/*
 * Defines the shapes a chart is sent in: a series with its display settings and a list of X/Y
 * points, plus a color lookup. Axis values are typed as object, so a point can carry dates, text
 * or numbers.
 */
using System;
using System.Collections.Generic;

namespace FenteDex.DashBoard.Api.Models.Proxies
{
    public class Proxy_Chart
    {
        public Proxy_Chart()
        {
        }

        public List<Proxy_ChartDataAxis> Data { get; set; }

        public string ColumnFacet { get; set; }
        public string Color { get; set; }
        public string Id { get; set; }
        public string Item { get; set; }
        public string Label { get; set; }
        public object Opacity { get; set; }
        public string Type { get; set; }
        public decimal Valor { get; set; }

        /// <summary>
        /// Maps a palette member to a hex color string. For silver it returns the member name
        /// "silver" instead of a hex code, and any member not listed gives null.
        /// </summary>
        public static string GetColor(enum_Color typeColor)
        {
            switch (typeColor)
            {
                case enum_Color.deepBlush: { return "#E56590"; }
                case enum_Color.keppel: { return "#45B39D"; }
                case enum_Color.mariner: { return "#357CD2"; }
                case enum_Color.rajah: { return "#F8B883"; }
                case enum_Color.silver: { return enum_Color.silver.ToString(); }

                default:
                    return null;
            }
        }
    }

    public class Proxy_ChartDataAxis
    {
        public Proxy_ChartDataAxis()
        {
        }

        public string Id { get; set; }
        public object EixoX { get; set; }
        public object EixoY { get; set; }
    }
}
