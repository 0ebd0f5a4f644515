using UnityEngine;

/// <summary>
/// Creates one shared SupportLogging object that survives scene loads.
/// </summary>
public class SupportLogger : MonoBehaviour
{
    public bool LogTrafficStats = true;

    /// <summary>
    /// Adds the SupportLogging component to a persistent PunSupportLogger gameobject, if none exists yet.
    /// </summary>
    public void Start()
    {
        // The name acts as the singleton key. Find only returns active objects, so an inactive
        // logger with this name would not be found and a second one would be created.
        GameObject logger = GameObject.Find("PunSupportLogger");
        if (logger == null)
        {
            logger = new GameObject("PunSupportLogger");
            DontDestroyOnLoad(logger);

            SupportLogging supportComponent = logger.AddComponent<SupportLogging>();
            // LogTrafficStats is copied only when the logger is first created. Later SupportLogger
            // instances do not change it.
            supportComponent.LogTrafficStats = this.LogTrafficStats;
        }
    }
}
