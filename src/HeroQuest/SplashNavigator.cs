using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering;
using UnityEngine.UI;

namespace HeroQuest
{
    /// <summary>
    /// Navigates through a series of timed presentation elements and transitions to the next scene. 
    /// </summary>
    public class SplashNavigator : MonoBehaviour
    {
        // Editor Fields
        [Range(0.0f, 30.0f)]
        [SerializeField]
        private float pauseBeforeFadeIn = 1.0f;
        [Range(0.0f, 30.0f)]
        [SerializeField]
        private float fadeInTime = 1.0f;
        [Range(0.0f, 30.0f)]
        [SerializeField]
        private float displayTime = 1.0f;
        [Range(0.0f, 30.0f)]
        [SerializeField]
        private float fadeOutTime = 1.0f;
        [Range(0.0f, 30.0f)]
        [SerializeField]
        private float navigateAwayTime = 1.0f;

        [SerializeField]
        private RawImage logoImage = null;

        // Private Fields
        private SceneState sceneState = SceneState.PauseBeforeFadeIn;

        private enum SceneState
        {
            PauseBeforeFadeIn = 0,
            FadeIn = 1,
            DisplaySplash = 2,
            FadeOut = 3,
            DelayToNavigate = 4,
            Done = 5
        }

        // Private Fields
        private float timeInState = 0.0f;

        /// <summary>
        /// Initiates the state machine.
        /// </summary>
        void Start()
        {
            if(logoImage == null)
            {
                return;
            }

            // Starts fully transparent and waits pauseBeforeFadeIn before fading in.
            logoImage.color = new Color(1f, 1f, 1f, 0f);
            sceneState = SceneState.PauseBeforeFadeIn;
            timeInState = 0.0f;
        }

        /// <summary>
        /// Update method for progress state machine.
        /// </summary>
        void Update()
        {
            // Without a logo the splash never advances and the next scene is never loaded.
            if(logoImage == null)
            {
                return;
            }

            // Time accumulates before the state runs, so the first frame of each state already
            // counts its delta.
            timeInState += Time.deltaTime;

            switch(sceneState)
            {
                case SceneState.PauseBeforeFadeIn:
                    ProcessPauseBeforeFadeIn();
                    break;
                    case SceneState.FadeIn:
                    ProcessFadeIn();
                    break;
                case SceneState.DisplaySplash:
                    ProcessDisplaySplash();
                    break;
                case SceneState.FadeOut:
                    ProcessFadeOut();
                    break;
                case SceneState.DelayToNavigate:
                    ProcessDelayToNavigate();
                    break;
            }
        }

        /// <summary>
        /// Navigates to another state, resets the timer.
        /// </summary>
        /// <param name="newState">The new state for the state machine.</param>
        private void NavigateStateTo(SceneState newState)
        {
            sceneState = newState;
            timeInState = 0.0f;
        }

        /// <summary>
        /// Navigates to the next scene in the build order.
        /// </summary>
        private void NavigateToNextScene()
        {
            // Loads the next build index; the splash scene must not be last in the build order, or
            // the load fails.
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);            
            // Done has no case in Update, so the state machine stops and the load is not requested
            // again.
            NavigateStateTo(SceneState.Done);
        }

        /// <summary>
        /// Handles processing when in this state.
        /// </summary>
        private void ProcessPauseBeforeFadeIn()
        {
            // A duration below Epsilon skips its state at once, so ranges of zero never divide by
            // zero.
            if(pauseBeforeFadeIn < Mathf.Epsilon)
            {
                NavigateStateTo(SceneState.FadeIn);
                return;
            }

            // Leftover time past the limit is discarded when the timer resets, so each state takes
            // at least one frame.
            if((timeInState / pauseBeforeFadeIn) >= 1.0f)
            {
                NavigateStateTo(SceneState.FadeIn);
            }
        }

        /// <summary>
        /// Handles processing when in this state.
        /// </summary>
        private void ProcessFadeIn()
        {
            if(fadeInTime < Mathf.Epsilon)
            {
                NavigateStateTo(SceneState.DisplaySplash);
                return;
            }

            // Current time / total time gives us 0-1.0f, representing our progress.
            float fadeProportion = (timeInState / fadeInTime);
            // Clamped because the last frame can go past the duration, for example 1.02 s into a 1
            // s fade giving 1.02.
            logoImage.color = new Color(1f, 1f, 1f, Mathf.Clamp(fadeProportion, 0f, 1f));

            // Move on to next state if at 100%
            if(fadeProportion >= 1.0f)
            {
                NavigateStateTo(SceneState.DisplaySplash);
            }
        }

        /// <summary>
        /// Handles processing when in this state.
        /// </summary>
        private void ProcessDisplaySplash()
        {
            if(displayTime < Mathf.Epsilon)
            {
                NavigateStateTo(SceneState.FadeOut);
                return;
            }

            if((timeInState / displayTime) >= 1.0f)
            {
                NavigateStateTo(SceneState.FadeOut);
            }
        }

        /// <summary>
        /// Handles processing when in this state.
        /// </summary>
        private void ProcessFadeOut()
        {
            if(fadeOutTime < Mathf.Epsilon)
            {
                NavigateStateTo(SceneState.DelayToNavigate);
                return;
            }

            // Current time / total time gives us 0-1.0f, representing our progress.
            float fadeProportion = (timeInState / fadeOutTime);
            // Alpha falls from 1 to 0; at 0.25 s into a 1 s fade out, alpha is 0.75.
            logoImage.color = new Color(1f, 1f, 1f, (1f - Mathf.Clamp(fadeProportion, 0f, 1f)));

            // Move on to next state if at 100%
            if(fadeProportion >= 1.0f)
            {
                NavigateStateTo(SceneState.DelayToNavigate);
            }
        }

        /// <summary>
        /// Handles processing when in this state.
        /// </summary>
        private void ProcessDelayToNavigate()
        {
            if(navigateAwayTime < Mathf.Epsilon)
            {
                NavigateToNextScene();
                return;
            }

            if((timeInState / navigateAwayTime) >= 1.0f)
            {
                NavigateToNextScene();
            }
        }
    }
}
