/*
 * Base for class-based enumerations whose instances live in public static fields of the derived
 * type. Each instance is identified either by its integer Value or by its string Code, as chosen
 * by FindByValue. That choice drives comparison, equality, hashing and the SQL CASE text. GetAll
 * finds the instances by reflection, and ToSqlCaseWhen uses it to map stored keys to names.
 */
using System.Reflection;
using System.Text;

namespace FenteDex.Library.BaseObjects;

public abstract class Enumeration : IComparable
{
    /// <summary>
    /// True unless the (code, name) constructor ran; the (value, name, code) constructor keeps it
    /// true, so those instances still match by Value.
    /// </summary>
    public readonly bool FindByValue = true;
    protected Enumeration() { }

    protected Enumeration(string code, string name)
    {
        Code = code;
        FindByValue = false;
        Name = name;
    }

    protected Enumeration(int value, string name)
    {
        Value = value;
        Name = name;
    }

    protected Enumeration(int value, string name, string code)
    {
        Value = value;
        Name = name;
        Code = code;
    }

    public string Code { get; set; }
    public string Name { get; private set; }
    public int Value { get; private set; }

    public int CompareTo(object? other)
    {
        // Follows this instance's mode, either Value order or ordinal Code order; other is cast to
        // Enumeration.
        return FindByValue ? Value.CompareTo(((Enumeration)other).Value) : string.Compare(Code, ((Enumeration)other).Code, StringComparison.Ordinal);
    }

    public override bool Equals(object? obj)
    {
        if (!(obj is Enumeration otherValue))
            return false;

        // The runtime types must match, so equal Values from two different enumeration types are
        // not equal.
        var typeMatches = GetType().Equals(obj.GetType());
        var valueMatches = FindByValue ? Value.Equals(otherValue.Value) : Code == otherValue.Code;

        return typeMatches && valueMatches;
    }

    public static IEnumerable<T> GetAll<T>() where T : Enumeration, new()
    {
        var fields = typeof(T).GetFields(BindingFlags.Public |
                                         BindingFlags.Static |
                                         BindingFlags.DeclaredOnly);

        foreach (var info in fields)
        {
            // new T() needs a public parameterless constructor, though reading a static field
            // ignores the instance; only fields holding a T are yielded, in the order GetFields
            // returns them.
            var instance = new T();
            if (info.GetValue(instance) is T locatedValue)
                yield return locatedValue;
        }
    }

    public override int GetHashCode()
    {
        return FindByValue ? Value.GetHashCode() : Code?.GetHashCode() ?? 0;
    }

    public static string ToSqlCaseWhen<T>(string field) where T : Enumeration, new()
    {
        var sb = new StringBuilder();
        sb.AppendLine($"(CASE {field}");
        var options = GetAll<T>();
        foreach (var option in options)
        {
            // Single quotes are doubled in keys and names; an option with Value 1 and Name Ativo
            // becomes WHEN '1' THEN 'Ativo', and any unmatched value falls to ELSE ''.
            var key = (option.FindByValue ? option.Value.ToString() : option.Code)?.Replace("'", "''");
            var name = option.Name?.Replace("'", "''");
            sb.AppendLine($"WHEN '{key}' THEN '{name}'");
        }
        sb.AppendLine("ELSE ''");
        sb.AppendLine("END)");
        return sb.ToString();
    }

    public override string ToString()
    {
        return Name;
    }
}
