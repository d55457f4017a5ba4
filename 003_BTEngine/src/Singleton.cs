/// <summary>
/// Holds one shared T for each closed generic type, set by the static constructor: a value type
/// gets its default, and a reference type gets a new T().
/// </summary>
public class Singleton<T> where T : new()
{
    // Data Setting
    protected static T instance;
    public static T Instance
    {
        get { return instance; }
    }

    // Constructor
    protected Singleton()
    {
    }

    // Static Constructor
    static Singleton()
    {
        instance = (default(T) != null) ? default(T) : new T();
    }
}
