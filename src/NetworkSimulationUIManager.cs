/*
 * Keeps one manager alive across scene loads that, when a game option allows, creates a standalone
 * object carrying the Photon lag simulation GUI and later destroys it through the shared
 * lagUIObject reference.
 */
using UnityEngine;

public class NetworkSimulationUIManager : MonoBehaviour
{
    private static NetworkSimulationUIManager s_instance;
    private GameObject lagUIObject;

    public static NetworkSimulationUIManager GetInstance
    {
        // Stays null until the first instance's Awake has run.
        get { return s_instance; }
    }

    //------------------------------------------------------------------------------------------------
    private void Awake()
    {
        if (s_instance == null)
        {
            s_instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            // Any later duplicate destroys its whole GameObject, so only the first instance
            // persists.
            Destroy(gameObject);
        }
    }

    //------------------------------------------------------------------------------------------------
    private void Start()
    {
        lagUIObject = null;
    }

    //------------------------------------------------------------------------------------------------
    public void CreateUI()
    {
        // When the option is off, nothing is created and lagUIObject keeps its previous value.
        if(Tools.GetGameOptions().m_DisplayNetworkLagUI == true)
        {
            lagUIObject = new GameObject("NetworkLagUI");
            lagUIObject.AddComponent<PhotonLagSimulationGui>();
        }
    }

    //------------------------------------------------------------------------------------------------
    public void DestroyUI()
    {
        if(lagUIObject != null)
        {
            Destroy(lagUIObject);
            // Clearing the reference makes a repeated DestroyUI call do nothing.
            lagUIObject = null;
        }
    }
}
