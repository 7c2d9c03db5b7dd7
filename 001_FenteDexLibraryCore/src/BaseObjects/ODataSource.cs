/*
 * Wraps a page of list rows with a total count for paged responses, and splits SQL text into its
 * SELECT, FROM, WHERE, GROUP BY and ORDER BY clauses. QueryStruct locates every clause once in its
 * constructor and exposes each through a named property.
 */
using FenteDex.Library.Extensions;

namespace FenteDex.Library.BaseObjects;

public class ODataSource<TList> where TList : ListBase
{
    public int Count { get; set; }
    /// <summary>
    /// Starts as an empty list, so consumers see no items rather than null until it is set.
    /// </summary>
    public IEnumerable<TList> Items { get; set; } = new List<TList>();
}

public class QueryStruct
{
    public QueryStruct(string query)
    {
        query = query.Linarize();

        _infoList = new List<ClauseInfo>();
        // Every clause after SELECT is searched with a leading space, and IndexOf is
        // case-sensitive, so lower-case keywords are not found; a missing clause keeps Index -1
        // and an empty Inner.
        foreach (var clause in new[] { "SELECT", " FROM", " WHERE", " GROUP BY", " ORDER BY" })
        {
            _infoList.Add(new ClauseInfo
            {
                Index = query.IndexOf(clause),
                Inner = "",
                Length = 0,
                Name = clause.Trim(),
                Order = _infoList.Count
            });
        }
        foreach (var item in _infoList.Where(x => x.Index >= 0))
        {
            // Each clause runs up to the next later clause that was found, or to the end, so the
            // clauses must appear in the listed order. For "SELECT a FROM t WHERE x=1" the Inner
            // values are "SELECT a", " FROM t" and " WHERE x=1", with the leading space kept.
            var next = _infoList.FirstOrDefault(x => x.Order > item.Order && x.Index > 0);
            item.Length = (next?.Index ?? query.Length) - item.Index;
            item.Inner = query.Substring(item.Index, item.Length);
        }
    }

    private List<ClauseInfo> _infoList;

    /// <summary>
    /// All five clauses are always in the list, so these lookups return an entry even when the
    /// clause is absent.
    /// </summary>
    public ClauseInfo FromInfo => _infoList.FirstOrDefault(x => x.Name == "FROM");
    public ClauseInfo GroupByInfo => _infoList.FirstOrDefault(x => x.Name == "GROUP BY");

    public ClauseInfo OrderByInfo => _infoList.FirstOrDefault(x => x.Name == "ORDER BY");
    public ClauseInfo SelectInfo => _infoList.FirstOrDefault(x => x.Name == "SELECT");
    public ClauseInfo WhereInfo => _infoList.FirstOrDefault(x => x.Name == "WHERE");
}

public class ClauseInfo
{
    public int Index { get; set; }
    public string Inner { get; set; } = "";
    public int Length { get; set; }
    public string Name { get; set; }
    public int Order { get; set; }
}

/// <summary>
/// entidade para usar com o treegrid no client side to enviar os dados de forma paginada.
/// </summary>
/// <typeparam name="TList"></typeparam>
public class TreeGridDataSource<TList> where TList : ListBase
{
    public int count { get; set; }
    public IEnumerable<TList> result { get; set; } = new List<TList>();
}
