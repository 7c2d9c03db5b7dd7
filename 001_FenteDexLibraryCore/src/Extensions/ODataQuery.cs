/*
 * Translates an OData query's $filter, $orderby, $top and $skip into SQL and merges them with the
 * clauses of an existing SQL statement. ODataParseToSql splits the statement into clauses and
 * records its select-list column/alias pairs in a per-thread field. It then walks the filter tree
 * through GetFilterExpression and GetExpressionValue, which dispatch to a GetSqlExpression
 * overload for each node kind. The property overload reads that field, so the columns must be set
 * before any filter is rendered. The clauses are then joined again in a fixed order.
 */
using Microsoft.AspNetCore.OData.Query;
using Microsoft.OData.Edm;
using Microsoft.OData.UriParser;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace FenteDex.Library.Extensions
{
    public static class ODataQuery
    {
        /// <summary>
        /// Per-thread so that concurrent requests each map aliases to their own columns; set by
        /// ODataParseToSql and read only while a filter is being rendered on the same thread.
        /// </summary>
        [ThreadStatic]
        private static IEnumerable<dynamic> columns;
        /// <summary>
        /// Renders a comparison or arithmetic node as "left op right"; when the right side renders
        /// as the text null, the operator becomes IS or IS NOT, so "Name ne null" yields "Name IS
        /// NOT NULL".
        /// </summary>
        private static string GetSqlExpression(this BinaryOperatorNode expression)
        {
            var binaryOp = GetSqlKindValue(expression.OperatorKind);

            var left = GetExpressionValue(expression.Left);

            var right = GetExpressionValue(expression.Right);

            if (right == "null")
            {
                binaryOp = expression.OperatorKind == BinaryOperatorKind.NotEqual ? "IS NOT" : "IS";
                right = right.ToUpper();
            }

            return $"{left} {binaryOp} {right}";
        }

        /// <summary>
        /// Constant arguments become the pattern, keeping the last non-empty one, and other
        /// arguments become the column text. Quotes are stripped before LIKE wrapping, so
        /// contains(Name,'ab') gives "Name LIKE '%ab%'"; tolower gives "LOWER(Name) " with an empty
        /// pattern, to which the enclosing comparison then appends its operator.
        /// </summary>
        private static string GetSqlExpression(this SingleValueFunctionCallNode expression)
        {
            var val = string.Empty;
            var param = string.Empty;
            foreach (var item in expression.Parameters)
            {
                var txt = GetExpressionValue(item);
                if (item.Kind == QueryNodeKind.Constant)
                {
                    if (!string.IsNullOrEmpty(txt))
                    {
                        param = txt;
                    }
                }
                else
                {
                    val = txt;
                }
            }

            switch (expression.Name)
            {
                case "contains":
                    param = "LIKE '%" + param.Replace("'", string.Empty) + "%'";
                    break;
                case "startswith":
                    param = "LIKE '" + param.Replace("'", string.Empty) + "%'";
                    break;
                case "endswith":
                    param = "LIKE '%" + param.Replace("'", string.Empty) + "'";
                    break;
                case "tolower":
                    val = "LOWER(" + val + ")";
                    break;
                default:
                    break;
            }

            return val + " " + param;
        }

        private static string GetSqlExpression(this ConstantNode expression)
        {
            // Literals beginning with "Edm." render as empty text, which callers treat as nothing
            // to add.
            if (!expression.LiteralText.StartsWith("Edm."))
            {
                if (expression.TypeReference != null)
                {
                    // Dates are emitted as CAST expressions with fixed formats, numbers keep their
                    // literal text, and any other typed value is quoted with embedded single
                    // quotes doubled, so O'Neil becomes 'O''Neil'.
                    switch (expression.TypeReference.Definition.ToString())
                    {
                        case "Edm.Date":
                            {
                                var date = Convert.ToDateTime(expression.Value);
                                return $"CAST('{date.ToString("yyyy/MM/dd")}' AS DATE)";
                            }
                        case "Edm.DateTime":
                            {
                                var dateTime = Convert.ToDateTime(expression.Value);
                                return $"CAST('{dateTime.ToString("yyyy/MM/dd HH:mm:ss")}' AS DATETIME)";
                            }
                        case "Edm.Double":
                        case "Edm.Decimal":
                            return expression.LiteralText;
                        default:
                            return $"'{expression.Value?.ToString().Replace("'", "''")}'";
                    }
                }

                // Without a type reference the raw literal is used, which is how the literal null
                // reaches the IS NULL handling.
                return expression.LiteralText;
            }

            return string.Empty;
        }

        private static string GetSqlExpression(this ConvertNode expression)
        {
            return GetExpressionValue(expression.Source);
        }

        /// <summary>
        /// Maps an OData property name to the SQL column whose alias matches it, falling back to
        /// the property name when no alias matches.
        /// </summary>
        private static string GetSqlExpression(this SingleValuePropertyAccessNode expression)
        {
            dynamic column = columns.FirstOrDefault(x => x.Alias == expression.Property.Name)?.Column;

            return column ?? expression.Property.Name;
        }

        /// <summary>
        /// Central dispatcher for the overloads; node kinds not listed render as an empty string.
        /// </summary>
        private static string GetExpressionValue(this QueryNode value)
        {
            switch (value.Kind)
            {
                case QueryNodeKind.Constant:
                    return GetSqlExpression((ConstantNode)value);
                case QueryNodeKind.Convert:
                    return GetSqlExpression((ConvertNode)value);
                case QueryNodeKind.BinaryOperator:
                    return GetSqlExpression((BinaryOperatorNode)value);
                case QueryNodeKind.SingleValuePropertyAccess:
                    return GetSqlExpression((SingleValuePropertyAccessNode)value);
                case QueryNodeKind.SingleValueFunctionCall:
                    return GetSqlExpression((SingleValueFunctionCallNode)value);
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Recurses through AND/OR nodes and drops any side that renders empty, so when one side is
        /// removed the other is returned alone. A leaf whose SQL contains an aggregate call such as
        /// "SUM(" (whole word, optional spaces, then a parenthesis) is also dropped, since an
        /// aliased column may map to an aggregate.
        /// </summary>
        private static string GetFilterExpression(this QueryNode node, string[] aggFuncsList)
        {
            if (node is BinaryOperatorNode binary && (binary.OperatorKind == BinaryOperatorKind.And || binary.OperatorKind == BinaryOperatorKind.Or))
            {
                var left = GetFilterExpression(binary.Left, aggFuncsList);
                var right = GetFilterExpression(binary.Right, aggFuncsList);

                if (string.IsNullOrEmpty(left))
                {
                    return right;
                }

                if (string.IsNullOrEmpty(right))
                {
                    return left;
                }

                return $"{left} {GetSqlKindValue(binary.OperatorKind)} {right}";
            }

            var expression = GetExpressionValue(node);

            return aggFuncsList.Any(y => Regex.IsMatch(expression, $@"\b{y}\s*\(")) ? string.Empty : expression;
        }

        /// <summary>
        /// Unlisted operator kinds map to an empty string.
        /// </summary>
        private static string GetSqlKindValue(this BinaryOperatorKind value)
        {
            switch (value)
            {
                case BinaryOperatorKind.Or:
                    return "OR";
                case BinaryOperatorKind.And:
                    return "AND";
                case BinaryOperatorKind.Equal:
                    return "=";
                case BinaryOperatorKind.NotEqual:
                    return "!=";
                case BinaryOperatorKind.GreaterThan:
                    return ">";
                case BinaryOperatorKind.GreaterThanOrEqual:
                    return ">=";
                case BinaryOperatorKind.LessThan:
                    return "<";
                case BinaryOperatorKind.LessThanOrEqual:
                    return "<=";
                case BinaryOperatorKind.Add:
                    return "+";
                case BinaryOperatorKind.Subtract:
                    return "-";
                case BinaryOperatorKind.Multiply:
                    return "*";
                case BinaryOperatorKind.Divide:
                    return "/";
                case BinaryOperatorKind.Modulo:
                    return "%";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Semicolon-separated aggregate names used by the filter check; split on each call that
        /// has a filter.
        /// </summary>
        public static string aggFuncs = "APPROX_COUNT_DISTINCT;AVG;CHECKSUM_AGG;COUNT;COUNT_BIG;GROUPING;GROUPING_ID;MAX;MIN;STDEV;STDEVP;STRING_AGG;SUM;VAR;VARP";

        public static string ODataParseToSql<T>(this string value, ODataQueryOptions<T> options)
        {
            var queryStruct = new BaseObjects.QueryStruct(value);

            var fromClause = queryStruct.FromInfo.Inner;
            var groupByClause = queryStruct.GroupByInfo.Inner;
            var selectClause = queryStruct.SelectInfo.Inner;
            var orderByClause = queryStruct.OrderByInfo.Inner;
            var whereClause = queryStruct.WhereInfo.Inner;


            // A missing or unparsable $top or $skip leaves the value at zero.
            int.TryParse(options.RawValues.Top, out var take);
            int.TryParse(options.RawValues.Skip, out var skip);

            // Drops the first seven characters, the length of a prefix such as "SELECT ", leaving
            // only the column list.
            var columnsClause = selectClause.Substring(7);

            if (string.IsNullOrEmpty(columnsClause))
            {
                return string.Empty;
            }

            // Each item splits on " AS " exactly as written; "t.Name AS Nome" gives column
            // "t.Name" and alias "Nome", while an item without it uses the same text for both. The
            // query is deferred, so it is re-run on each enumeration.
            columns = columnsClause.Split(',')
                .Select(c1 => c1.Trim().Split(" AS "))
                .Select(c2 => new
                {
                    Column = c2.FirstOrDefault(),
                    Alias = c2.Last()
                });

            if (options.Filter != null && options.Filter.FilterClause != null)
            {
                var aggFuncsList = aggFuncs.Split(";");

                var filterExpression = GetFilterExpression(options.Filter.FilterClause.Expression, aggFuncsList);

                // Appends with AND when the existing clause already contains "WHERE", otherwise
                // starts a new WHERE, wrapping the filter in parentheses.
                if (!string.IsNullOrEmpty(filterExpression))
                { whereClause = whereClause + " " + ((whereClause.Contains("WHERE")) ? " AND " : "WHERE ") + " (" + filterExpression + ")"; }

            }

            // Only a comma-separated list of names, each optionally followed by asc or desc,
            // replaces the existing ORDER BY; any other $orderby is ignored.
            if (!string.IsNullOrEmpty(options.RawValues.OrderBy) && Regex.IsMatch(options.RawValues.OrderBy, @"^\s*[\w\.]+(\s+(asc|desc))?\s*(,\s*[\w\.]+(\s+(asc|desc))?\s*)*$", RegexOptions.IgnoreCase))
            {
                orderByClause = $" ORDER BY {options.RawValues.OrderBy}";
            }

            // Paging applies only when $top is positive, so $skip alone has no effect.
            if (take > 0)
            {
                // OFFSET/FETCH needs an ORDER BY in SQL Server, so the first select column whose
                // text is not "NULL" is used; First throws if every column is "NULL".
                if (string.IsNullOrEmpty(orderByClause))
                {
                    orderByClause = string.Format(" ORDER BY {0}", columns.First(x => x.Column != "NULL").Column);
                }

                orderByClause = $"{orderByClause} OFFSET {skip} ROWS FETCH NEXT {take} ROWS ONLY";
            }

            // The clauses are rejoined in SQL order; each clause carries its own leading spacing.
            return $"{selectClause}{fromClause}{whereClause}{groupByClause}{orderByClause}";
        }
    }
}
