using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Singleton with Odin Inspector serialization support.
/// First instance awake will be assigned to Instance var; any later instance destroys its GameObject.
/// Derived classes that override Awake() must call base.Awake() first.
/// </summary>
/// <typeparam name="T"></typeparam>
public class SingletonOdin<T> : SerializedMonoBehaviour where T : SerializedMonoBehaviour
{
    #region GLOBAL VARS
    // T _instance
    private static T m_instance;

    /// <summary>
    /// Shared by every SingletonOdin of the same T only; each closed generic type has its own copy
    /// of these statics.
    /// </summary>
    public static bool applicationIsQuitting = false;
    public static bool isLoadingScene = false;
    #endregion





    /// <summary>
    /// Returns the instance of this singleton.
    /// Use like: SingletonOdin&lt;T&gt;.Instance.
    /// Returns null while the application is quitting or a scene is loading.
    /// </summary>
    public static T Instance
    {
        get
        {
            // While quitting or loading, callers get null instead of a fresh GameObject being
            // created during teardown.
            if (InTransition()) {
                return null;
            }

            if (m_instance == null) {

                    // for the first instance
                    m_instance = FindObjectOfType<T>();
                // No instance exists in the scene, so one is created on a new GameObject named
                // after the type.
                if (m_instance == null) {
                        // for any singleton that is called before config instance initialised
                        var singletonObject = new GameObject(typeof(T).Name);

                        m_instance = singletonObject.AddComponent<T>();
                }
            }

            return m_instance;
        }
    }

    /// <summary>
    /// Awake to check is the instance of this singleton.
    /// Must be used in Awake();
    /// </summary>
    public virtual void Awake()
    {
        // Reset here so a new instance after a quit flag in the editor is not treated as still
        // quitting.
        applicationIsQuitting = false;

        // The first Awake claims the slot; a later duplicate destroys its whole GameObject, not
        // just the component.
        if (m_instance == null) {
            // if our instance isn't set yet, we will set :)
            m_instance = this as T;

        } else {
            Destroy(gameObject);
        }
    }

    private void OnApplicationQuit()
    {
        applicationIsQuitting = true;

    }

    /// <summary>
    /// Checks if the Instance variable will be accessible.
    /// If it's on transition (exiting game / load new scene), then it will return true.
    /// Usage: if(!GameController.InTransition()) Debug.Log( GameController.Instance.(variable) )
    /// </summary>
    /// <returns></returns>
    public static bool InTransition()
    {
        return
            (isLoadingScene || applicationIsQuitting);
    }

}
