/// <summary>
/// One instance per T for the whole process, made on the first call and kept across scene loads.
/// </summary>
public class Singleton<T> where T : class, new()
{
    private static T _instance;

    public static T GetInstance()
    {
        if(_instance == null)
        {
            _instance = new T();
        }
        return _instance;
    }
}
