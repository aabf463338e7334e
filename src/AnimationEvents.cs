/*
 * Animation event targets: one loads a scene by name, the other moves ParticleController's
 * cast-smoke particles to smokeCastPositionGO's position.
 */
using UnityEngine;

public class AnimationEvents : MonoBehaviour
{
    public GameObject smokeCastPositionGO;

    public void ChangeScene(string sceneName)
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
    }

    public void CastSmoke()
    {
        ParticleController.Instance.GetCastSmokeParticles().transform.position = smokeCastPositionGO.transform.position;
    }
}
