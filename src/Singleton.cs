using UnityEngine;

/// <summary>
/// Gives access to the live instance of T in the scene. It has no Awake, so T keeps its own.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T instance;

    public static T Instance
    {
        get
        {
            // A destroyed instance from a previous scene compares equal to null.
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }
            return instance;
        }
    }
}
