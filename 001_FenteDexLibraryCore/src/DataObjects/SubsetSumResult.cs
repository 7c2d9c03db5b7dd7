using System.Collections.Generic;
using System.Linq;

namespace FenteDex.Library.DataObjects;

/// <summary>
/// Resultado do Subset Sum Problem (Problema da Soma de Subconjuntos).
/// </summary>
public class SubsetSumResult
{
    public List<int> SelectedIndexes { get; set; }
    public List<decimal> SelectedItems { get; set; }
    public bool Success { get; set; }
    /// <summary>
    /// Recomputed on each read, and null SelectedItems gives 0. For example, items 2.5 and 3 give
    /// 5.5.
    /// </summary>
    public decimal Sum => SelectedItems?.Sum() ?? 0;
}
