/*
 * Compares objects by reference identity and hashes them with the runtime identity hash, so any
 * overridden Equals or GetHashCode is ignored; one shared instance is exposed through Default.
 */
using System.Runtime.CompilerServices;

namespace FenteDex.EFLibrary.Helpers.Tracker;

public sealed class ObjectReferenceEqualityComparer<T> : IEqualityComparer<T>
    where T : class
{
    static ObjectReferenceEqualityComparer()
    {
        Default = new ObjectReferenceEqualityComparer<T>();
    }

    private ObjectReferenceEqualityComparer()
    {
    }

    public static ObjectReferenceEqualityComparer<T> Default { get; private set; }

    public bool Equals(T x, T y)
    {
        return ReferenceEquals(x, y);
    }

    public int GetHashCode(T obj)
    {
        return RuntimeHelpers.GetHashCode(obj);
    }
}
