/*
 * Moves a parent object of the main camera toward the player or toward a set target, smoothing
 * each axis and clamping it to a box. It also drives screen shake and fades through animators.
 * Awake finds the camera parent and the camera's Animator; Start adjusts pixel-perfect cropping,
 * runs a fade-in and checks the recorder option. FollowPlayer and FollowTarget share one velocity.
 * followPlayer and cameraTarget, set by SetCameraOnPlayer and SetCameraOnBuildSlot, record which
 * of them applies.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.U2D;

public class CameraController : Singleton<CameraController>
{
    [HideInInspector]
    public GameObject cameraParent;

    private Animator cameraAnimator;

    [HideInInspector]
    public Vector2 cameraTarget;

    public bool isFollowingPlayer;

    public Vector3 minCameraPos;
    public Vector3 maxCameraPos;

    [HideInInspector]
    public float cameraSizeX, cameraSizeY;

    /// <summary>
    /// SmoothDamp's running velocity per axis, shared by both follow methods, so switching between
    /// them keeps the current motion instead of restarting it.
    /// </summary>
    [HideInInspector]
    public Vector2 velocity; // soft-smooth movement

    public float smoothTimeX;
    public float smoothTimeY;

    public bool readyToFollowPlayer;

    public float fadeTime = 1f;

    public bool followPlayer = true;

    /// <summary>
    /// Vector2 bounds are widened to Vector3 with z 0; only x and y are used for clamping.
    /// </summary>
    public void SetCameraBoundaries(Vector2 minCameraPos, Vector2 maxCameraPos)
    {
        this.minCameraPos = minCameraPos;
        this.maxCameraPos = maxCameraPos;
    }

    public override void Awake()
    {
        base.Awake();

        cameraParent = GameObject.Find("_CameraParent");
        cameraAnimator = Camera.main.GetComponent<Animator>();
    }

    void Start()
    {
        SetCameraSettings();
        FadeIn();

        if (Singleton<OptionsController>.Instance.RecorderEnabled)
        {
            Record();
        }
    }

    /// <summary>
    /// Reads the display's native size as a "WxH" string. Cropping is turned on for any size not in
    /// the list, and for Dungeon or Tutorial scenes at any size. Otherwise the component's saved
    /// crop settings are left as they are. The active scene name must be a key in
    /// gameStateBySceneName, or the lookup throws.
    /// </summary>
    private void SetCameraSettings()
    {
        PixelPerfectCamera pixelPerfectCamera = Camera.main.GetComponent<PixelPerfectCamera>();
        string currentResolution = Display.main.systemWidth + "x" + Display.main.systemHeight;

        // correção bug pixelperfect crop frame baseado em resolução
        if ((currentResolution != "3840x2160" && currentResolution != "2560x1440" && currentResolution != "1920x1080" && currentResolution != "1680x1050" && currentResolution != "1600x900" && currentResolution != "1360x768" && currentResolution != "1366x768" && currentResolution != "1280x720")
            || Singleton<GameController>.Instance.config.gameStateBySceneName[SceneManager.GetActiveScene().name] == GameState.Dungeon
            || Singleton<GameController>.Instance.config.gameStateBySceneName[SceneManager.GetActiveScene().name] == GameState.Tutorial
           )
        {
            pixelPerfectCamera.cropFrameX = true;
            pixelPerfectCamera.cropFrameY = true;
        }

    }

    public void Record()
    {

    }

    public void SetCameraOnPlayer()
    {
        Singleton<CameraController>.Instance.followPlayer = true;
    }

    private void SetCameraOnPlayerPositionInstantly()
    {
        cameraParent.transform.position = new Vector3(Singleton<PlayerController>.Instance.playerGO.transform.position.x,
                                                      Singleton<PlayerController>.Instance.playerGO.transform.position.y,
                                                      -10f);
    }

    public void SetCameraOnBuildSlot()
    {
        Singleton<CameraController>.Instance.followPlayer = false;
        // Needs a selected build slot; follow mode is switched off so the slot's position is used
        // as the target instead of the player.
        Singleton<CameraController>.Instance.cameraTarget = Singleton<BuildController>.Instance.selectedBuildSlot.gameObject.transform.position;
    }

    public void FollowPlayer()
    {
        // A pause freezes the camera here, but FollowTarget checks only cutscenes, so it keeps
        // moving during a pause.
        if (Singleton<CutsceneController>.Instance.IsPlayingCutscene || Singleton<PauseController>.Instance.isGamePaused)
            return;

        float posX = Mathf.SmoothDamp(cameraParent.transform.position.x, Singleton<PlayerController>.Instance.playerGO.transform.position.x, ref velocity.x, smoothTimeX);
        float posY = Mathf.SmoothDamp(cameraParent.transform.position.y, Singleton<PlayerController>.Instance.playerGO.transform.position.y, ref velocity.y, smoothTimeY);
        // Each axis is clamped after smoothing and z is fixed at -10. With minCameraPos.x 0 and
        // the player at x -5, the camera stops at x 0.
        cameraParent.transform.position = new Vector3(Mathf.Clamp(posX, minCameraPos.x, maxCameraPos.x), Mathf.Clamp(posY, minCameraPos.y, maxCameraPos.y), -10f);
    }

    public void FollowTarget()
    {
        if (Singleton<CutsceneController>.Instance.IsPlayingCutscene)
            return;
        float posX = Mathf.SmoothDamp(cameraParent.transform.position.x, cameraTarget.x, ref velocity.x, smoothTimeX);
        float posY = Mathf.SmoothDamp(cameraParent.transform.position.y, cameraTarget.y, ref velocity.y, smoothTimeY);
        cameraParent.transform.position = new Vector3(Mathf.Clamp(posX, minCameraPos.x, maxCameraPos.x), Mathf.Clamp(posY, minCameraPos.y, maxCameraPos.y), -10f);
    }

    public void NormalShakeCamera()
    {
        if (!Singleton<OptionsController>.Instance.ScreenshakeEnabled)
        {
            return;
        }

        if (cameraAnimator == null)
        {
            return;
        }

        // Random.Range with ints excludes the upper bound, so one of the triggers shake1 to shake4
        // is chosen; the Animator needs all four.
        int shakeId = Random.Range(1, 5);
        cameraAnimator.SetTrigger("shake" + shakeId);
    }

    public void MiniShakeCamera()
    {
        if (!Singleton<OptionsController>.Instance.ScreenshakeEnabled)
        {
            return;
        }

        if (cameraAnimator == null)
        {
            return;
        }

        int shakeId = Random.Range(1, 5);
        cameraAnimator.SetTrigger("minishake" + shakeId);
    }

    public void ShakeCamera(CameraShakeType cameraShakeType, int timesToShake, float timeBetweenShakes)
    {
        if (!Singleton<OptionsController>.Instance.ScreenshakeEnabled)
        {
            return;
        }

        StartCoroutine(ShakeCameraRoutine(cameraShakeType, timesToShake, timeBetweenShakes));
    }

    private IEnumerator ShakeCameraRoutine(CameraShakeType cameraShakeType, int timesToShake, float timeBetweenShakes)
    {
        // Each pass calls a shake method that checks the option and the animator again. The wait
        // follows every shake, including the last. Three shakes 0.1 s apart fire at 0, 0.1 and 0.2
        // s, and the coroutine ends near 0.3 s. A count of 0 does nothing.
        for (int i = 0; i < timesToShake; i++)
        {
            switch (cameraShakeType)
            {
                case CameraShakeType.NormalShake:
                    NormalShakeCamera();
                    break;
                case CameraShakeType.MiniShake:
                    MiniShakeCamera();
                    break;
            }
            yield return new WaitForSeconds(timeBetweenShakes);
        }
    }

    public void FadeIn()
    {
        // The main screen gets no fade, and FadeOut has the same check. Both need the active scene
        // name in gameStateBySceneName.
        if (Singleton<GameController>.Instance.config.gameStateBySceneName[SceneManager.GetActiveScene().name] == GameState.MainScreen)
        {
            return;
        }

        StartCoroutine(FadeInRoutine());
    }

    public IEnumerator FadeInRoutine()
    {
        // Returns at once when the canvas has no fade animator, so scenes without one skip the
        // fade.
        if (Singleton<CanvasController>.Instance.fadeScreenAnimator == null)
        {
            yield break;
        }
        Singleton<CanvasController>.Instance.fadeScreenAnimator.SetTrigger("FadeIn");
        yield return new WaitForSeconds(Singleton<CanvasController>.Instance.fadeScreenAnimator.GetCurrentAnimatorClipInfo(0).Length);
    }

    public void FadeOut()
    {
        if (Singleton<GameController>.Instance.config.gameStateBySceneName[SceneManager.GetActiveScene().name] == GameState.MainScreen)
        {
            return;
        }
        StartCoroutine(FadeOutRoutine());
    }

    public IEnumerator FadeOutRoutine()
    {
        if (Singleton<CanvasController>.Instance.fadeScreenAnimator == null)
        {
            yield break;
        }
        Singleton<CanvasController>.Instance.fadeScreenAnimator.SetTrigger("FadeOut");
        yield return new WaitForSeconds(Singleton<CanvasController>.Instance.fadeScreenAnimator.GetCurrentAnimatorClipInfo(0).Length);
    }

}
