using UnityEngine;

/// <summary>
/// Class for inheriting a singleton property
/// </summary>
/// <typeparam name="T">Class name for who's inheriting the singleton properties</typeparam>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T m_instance;
    public static bool applicationIsQuitting = false, isLoadingScene;

    /// <summary>
    /// Acquires the instance of a class when calling Singleton<T>.Instance
    /// </summary>
    
    public static T Instance
    {
        get
        {
            // Returns null while the application quits, and SceneController's instance while it
            // loads a scene (each T has its own flags; only SceneController sets isLoadingScene),
            // so callers must handle null then.
            if (InTransition()) return null;

            if (m_instance == null)
            {
                m_instance = FindObjectOfType<T>();

                if (m_instance == null)
                {
                    // With no instance in the scene, one is created on a new object named after
                    // the type.
                    var tempGameObj = new GameObject(typeof(T).Name);
                    m_instance = tempGameObj.AddComponent<T>();
                }
            }

            return m_instance;
        }
    }


    public virtual void Awake()
    {
        applicationIsQuitting = false;

        // The first instance to wake is kept; later duplicates destroy their whole GameObject.
        if (m_instance == null)
        {
            m_instance = (this as T);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void OnApplicationQuit()
    {
        applicationIsQuitting = true;
    }

    /// <summary>
    /// Check if something is trying to set up before the singletons are up or if the singletons are being destroyed
    /// </summary>
    public static bool InTransition()
    {
        return isLoadingScene || applicationIsQuitting;
    }
}
