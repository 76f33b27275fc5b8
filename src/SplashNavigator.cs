/*
 * Plays a timed splash sequence, then loads the next scene in build order. The logo starts fully
 * transparent, waits, fades in, holds, fades out and waits again. timeInState adds up frame time
 * and is reset on every transition, so each state measures from its own start. Without a logo
 * image, Start and Update return early and no navigation happens.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SplashNavigator : MonoBehaviour
{
    /// <summary>
    /// States run in declaration order; Done has no case in Update, so the machine idles there.
    /// </summary>
    enum SceneState
    {
        PauseBeforeFadeIn,
        FadeIn,
        DisplaySplash,
        FadeOut,
        DelayToNavigate,
        Done
    }

    [SerializeField] private RawImage logoImage;

    /// <summary>
    /// Each duration is in seconds and is limited to 0 to 30 in the inspector.
    /// </summary>
    [Range(0.0f, 30.0f)]
    [SerializeField] float pauseBeforeFadeIn = 1.0f;

    [Range(0.0f, 30.0f)]
    [SerializeField] float fadeInTime = 1.0f;

    [Range(0.0f, 30.0f)]
    [SerializeField] float displayTime = 1.0f;

    [Range(0.0f, 30.0f)]
    [SerializeField] float fadeOutTime = 1.0f;

    [Range(0.0f, 30.0f)]
    [SerializeField] float navigateAwayTime = 1.0f;

    /// <summary>
    /// Start enters PauseBeforeFadeIn, the first state.
    /// </summary>
    private SceneState sceneState;
    private float timeInState = 0.0f;
    
    void Start()
    {
        if (logoImage == null)
        {
            return;
        }
        
        logoImage.color = new Color(1, 1, 1, 0);
        sceneState = SceneState.PauseBeforeFadeIn;

        timeInState = 0.0f;
    }

    void Update()
    {
        if (logoImage == null)
        {
            return;
        }

        // Time is added before dispatch, so the first frame of a state already counts its
        // deltaTime.
        timeInState += Time.deltaTime;
        
        switch(sceneState)
        {
            case SceneState.PauseBeforeFadeIn:
            {
                ProcessPauseBeforeFadeIn();
                break;
            }

            case SceneState.FadeIn:
            {
                ProcessFadeIn();
                break;
            }

            case SceneState.DisplaySplash:
            {
                ProcessDisplaySplash();
                break;
            }

            case SceneState.FadeOut:
            {
                ProcessFadeOut();
                break;
            }

            case SceneState.DelayToNavigate:
            {
                ProcessDelayToNavigate();
                break;
            }
        }
    }

    void NavigateStateTo(SceneState newState)
    {
        sceneState = newState;
        timeInState = 0.0f;
    }

    void NavigateToNextScene()
    {
        // Loads the scene after the active one by build index; Done stops later frames from
        // loading it again before the switch takes effect.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
        NavigateStateTo(SceneState.Done);
    }

    void ProcessPauseBeforeFadeIn()
    {
        // A duration near zero moves on at once, which also keeps the division below from dividing
        // by zero.
        if (pauseBeforeFadeIn < Mathf.Epsilon)
        {
            NavigateStateTo(SceneState.FadeIn);
            return;
        }

        if (timeInState/pauseBeforeFadeIn >= 1.0f)
        {
            NavigateStateTo(SceneState.FadeIn);
        }
    }

    void ProcessFadeIn()
    {
        if (fadeInTime < Mathf.Epsilon)
        {
            NavigateStateTo(SceneState.DisplaySplash);
            return;
        }

        // Example: with fadeInTime 2 and 0.5 s elapsed, alpha is 0.25; the clamp caps an overshoot
        // on the last frame at 1.
        float progressFadeIn = timeInState/fadeInTime;
        logoImage.color = new Color(1, 1, 1, Mathf.Clamp(progressFadeIn, 0.0f, 1.0f));

        if (progressFadeIn >= 1.0f)
        {
            NavigateStateTo(SceneState.DisplaySplash);
        }
    }

    void ProcessDisplaySplash()
    {
        if (displayTime < Mathf.Epsilon)
        {
            NavigateStateTo(SceneState.FadeOut);
            return;
        }

        if (timeInState/displayTime >= 1.0f)
        {
            NavigateStateTo(SceneState.FadeOut);
        }
    }

    void ProcessFadeOut()
    {
        if (fadeOutTime < Mathf.Epsilon)
        {
            NavigateStateTo(SceneState.DelayToNavigate);
            return;
        }

        float progressFadeOut = timeInState/fadeOutTime;
        // Example: with fadeOutTime 1 and 0.25 s elapsed, alpha is 0.75.
        logoImage.color = new Color(1, 1, 1, 1.0f - Mathf.Clamp(progressFadeOut, 0.0f, 1.0f));

        if (progressFadeOut >= 1.0f)
        {
            NavigateStateTo(SceneState.DelayToNavigate);
        }
    }

    void ProcessDelayToNavigate()
    {
        // The last wait also ends at once when its duration is near zero.
        if (navigateAwayTime < Mathf.Epsilon)
        {
            NavigateToNextScene();
            return;
        }

        if (timeInState/navigateAwayTime >= 1.0f)
        {
            NavigateToNextScene();
        }
    }
}
