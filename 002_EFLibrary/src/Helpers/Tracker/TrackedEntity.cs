/*
 * Keeps a set of objects keyed by reference identity, which lets a recursive walk over an object
 * graph visit each instance once even when the graph has cycles.
 */
namespace FenteDex.EFLibrary.Helpers.Tracker;

public class TrackedEntity
{
    private readonly Dictionary<object, object> _objectSet;

    public TrackedEntity(object obj = null)
    {
        _objectSet = new Dictionary<object, object>(ObjectReferenceEqualityComparer<object>.Default);

        if (obj != null)
            _objectSet.Add(obj, obj);
    }

    public bool TryToTrack(object obj)
    {
        if (IsTracked(obj))
            return false;

        _objectSet.Add(obj, obj);
        return true;
    }

    public bool IsTracked(object obj)
    {
        // Because of this check, TryToTrack also throws when given null.
        if (ReferenceEquals(obj, null))
            throw new NullReferenceException("obj");

        return _objectSet.ContainsKey(obj);
    }

    /// <summary>
    /// Returns the first tracked object whose runtime type full name matches, or null if none does.
    /// </summary>
    public object FindTrackedEntity(string entityname)
    {
        foreach (var item in _objectSet)
            if (item.Key.GetType().FullName == entityname)
                return item.Value;
        return null;
    }
}
