/*
 * Keeps this GameObject alive across scene loads once it wakes.
 */
using UnityEngine;

public class TestDontDestroyOnLoad : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
    }
}
