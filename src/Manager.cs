using UnityEngine;

/// <summary>
/// A manager component, made on first use on an object of its own that is kept across scene loads; once that
/// object is destroyed the next call makes a new one.
/// </summary>
public class Manager<T> : MonoBehaviour where T : Manager<T>
{
    private static T s_Instance;

    public static T GetInstance()
    {
        if (s_Instance == null)
        {
            GameObject managerObject = new GameObject(typeof(T).Name);
            DontDestroyOnLoad(managerObject);
            s_Instance = managerObject.AddComponent<T>();
        }
        return s_Instance;
    }
}
