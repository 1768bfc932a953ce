using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace LannoLin.Controllers
{
    /// <summary>
    /// Stack of the screens and popups: the top one gets the back button.
    /// </summary>
    public partial class StackManager : Singleton<StackManager>
    {
        #region Variables
        /// <summary>
        /// (isSpawned, screenName): true when a window is pushed, false when it leaves the stack.
        /// </summary>
        public static event Action<bool, string> OnScreenStatusUpdatedEvent;

        /// <summary>The UI canvas of the scene (the one GameUIController.UICanvas holds): spawned screens go under it.</summary>
        public Canvas UICanvas;
        /// <summary>
        /// The top of the stack is the window that receives the back button.
        /// </summary>
        public Stack<GameObject> GameWindowStack = new Stack<GameObject>();
        public List<PrespawedScreen> prespawedScreens = new List<PrespawedScreen>();
        [HideInInspector]
        public bool CallBoost = false;
        [HideInInspector]
        public int UnlockEpisodeNumber = -1;
        #endregion

        #region Spawn
        /// <summary>
        /// Shows the screen of that name (the prespawned one, else the prefab from Resources) and pushes it.
        /// isRemoveOldPopup (addOnTop in the 4-argument form): closes the popups above the last full screen first.
        /// delay: how long the input stays locked while it opens, when isInteractionDisabled.
        /// isAddBackButton (isScreenFlow in the 3-argument form): pushed, so the back button reaches it.
        /// </summary>
        public GameObject SpawnUIScreen(string screenName, bool isRemoveOldPopup = false, float delay = 0f, bool isInteractionDisabled = false, bool isAddBackButton = true)
        {
            if (isInteractionDisabled)
            {
                Singleton<InputController>.Instance.DisableInputForDelay(delay);
            }
            if (isRemoveOldPopup)
            {
                RemoveOldPopups();
            }
            GameObject screen = GetPrespawnedScreen(screenName);
            // Not prespawned: each call instantiates a fresh copy from Resources.
            if (screen == null)
            {
                screen = GetUIScreen(screenName);
            }
            screen.SetActive(true);
            if (isAddBackButton)
            {
                // Without this, the screen is shown but the back button and RemoveOldPopups never
                // reach it.
                PushScreen(screen);
            }
            return screen;
        }

        public GameObject SpawnUIScreen(string screenName, bool addOnTop, float delay, bool isInteractionDisabled)
        {
            return SpawnUIScreen(screenName, addOnTop, delay, isInteractionDisabled, true);
        }

        public GameObject SpawnUIScreen(string screenName, bool startCachingPool, bool isScreenFlow)
        {
            // Never closes popups and never locks input; only isScreenFlow is passed on.
            return SpawnUIScreen(screenName, false, 0f, false, isScreenFlow);
        }

        /// <summary>
        /// Loads the screen prefab from Resources and puts it under the UI canvas, without pushing it.
        /// </summary>
        public GameObject GetUIScreen(string screenName)
        {
            GameObject screen = (GameObject)Instantiate(Resources.Load(screenName));
            // Strips the clone suffix so the name matches prespawned screenName values and the
            // names sent with OnScreenStatusUpdatedEvent.
            screen.name = screen.name.Replace("(Clone)", string.Empty);
            if (UICanvas != null)
            {
                screen.transform.SetParent(UICanvas.transform);
            }
            // Reparenting keeps the world scale, so the local scale is reset to one.
            screen.transform.localScale = Vector3.one;
            return screen;
        }

        public GameObject SpawnPrefabFromResources(string prefabPath, bool isParticle = false)
        {
            GameObject prefabObject = (GameObject)Instantiate(Resources.Load(prefabPath));
            prefabObject.name = prefabObject.name.Replace("(Clone)", string.Empty);
            if (isParticle)
            {
                prefabObject.transform.SetParent(ParticleSpawner.PartiplePoolRoot);
            }
            else if (UICanvas != null)
            {
                prefabObject.transform.SetParent(UICanvas.transform);
            }
            return prefabObject;
        }

        GameObject GetPrespawnedScreen(string screenName)
        {
            PrespawedScreen prespawed = prespawedScreens.Find(o => o.screenName == screenName);
            if (prespawed == null || prespawed.screenObject == null)
            {
                return null;
            }
            // A previous despawn may have scaled it to zero with iTween.
            prespawed.screenObject.transform.localScale = Vector3.one;
            return prespawed.screenObject;
        }

        public void DisableEpisodeScreen()
        {
            GameObject episodeScreen = GetPrespawnedScreen("EpisodeScreen");
            if (episodeScreen != null)
            {
                episodeScreen.SetActive(false);
            }
        }
        #endregion

        #region Stack
        public void PushScreen(GameObject screen)
        {
            // Removing first keeps each window in the stack at most once; re-pushing a window
            // raises a closed event and then an opened event.
            RemoveFromStack(screen);
            GameWindowStack.Push(screen);
            invokeScreenStatusMethod(true, screen.name);
        }

        public void PopScreeen()
        {
            if (GameWindowStack.Count > 0)
            {
                GameObject screen = GameWindowStack.Pop();
                // A destroyed GameObject compares equal to null in Unity, so its name is not read.
                invokeScreenStatusMethod(false, screen != null ? screen.name : string.Empty);
            }
        }

        public GameObject PeekScreen()
        {
            return GameWindowStack.Count > 0 ? GameWindowStack.Peek() : null;
        }

        /// <summary>
        /// Back button: the top screen's INavigationController decides whether it closes, unless the close is forced.
        /// </summary>
        public void OnBackButtonPressed(bool isForceClose = false)
        {
            GameObject screen = PeekScreen();
            if (screen == null)
            {
                return;
            }
            INavigationController navigationController = screen.GetComponent<INavigationController>();
            // A forced close skips the screen's handler; a screen without an INavigationController
            // always closes.
            if (!isForceClose && navigationController != null && !navigationController.OnBackButton())
            {
                return;
            }
            DespawnScreen(screen);
        }

        public void invokeScreenStatusMethod(bool isSpawned, string screenName)
        {
            if (OnScreenStatusUpdatedEvent != null)
            {
                OnScreenStatusUpdatedEvent(isSpawned, screenName);
            }
        }

        /// <summary>
        /// Closes the popups on top of the last full screen (all windows that are not prespawned full screens).
        /// </summary>
        void RemoveOldPopups()
        {
            while (PeekScreen() != null)
            {
                // PeekScreen is read again on each pass because DespawnScreen has just removed the
                // previous top.
                PrespawedScreen prespawed = prespawedScreens.Find(o => o.screenObject == PeekScreen());
                if (prespawed != null && prespawed.isFullScreen)
                {
                    break;
                }
                // Each pass removes the top window, so the loop ends at a prespawned full screen
                // or at an empty stack.
                DespawnScreen(PeekScreen());
            }
        }

        void RemoveFromStack(GameObject screen)
        {
            if (!GameWindowStack.Contains(screen))
            {
                return;
            }
            // A Stack enumerates from top to bottom, and new Stack(list) pushes in list order, so
            // the reverse restores the order: top A,B,C minus B gives [A,C], reversed [C,A], and A
            // is on top again.
            List<GameObject> windows = new List<GameObject>(GameWindowStack);
            windows.Remove(screen);
            windows.Reverse();
            GameWindowStack = new Stack<GameObject>(windows);
            invokeScreenStatusMethod(false, screen.name);
        }

        /// <summary>
        /// Takes the window out of the stack; a prespawned screen is hidden for reuse, any other is destroyed.
        /// </summary>
        internal void DespawnScreen(GameObject screen)
        {
            // The top window is popped; any other window is cut out of the middle. A window not in
            // the stack raises no closed event.
            if (GameWindowStack.Count > 0 && GameWindowStack.Peek() == screen)
            {
                PopScreeen();
            }
            else
            {
                RemoveFromStack(screen);
            }
            float despawnDelay = 0f;
            WindowTransition transition = screen.GetComponent<WindowTransition>();
            if (transition != null && transition.doAnimateOnDespawn)
            {
                despawnDelay = transition.DespawnDelay;
                // Shrinks the window to zero over DespawnDelay before it is hidden or destroyed.
                iTween.ScaleTo(screen, iTween.Hash("x", 0f, "y", 0f, "time", despawnDelay, "easetype", iTween.EaseType.easeInBack));
            }
            if (prespawedScreens.Exists(o => o.screenObject == screen))
            {
                if (despawnDelay > 0f)
                {
                    // Hidden after the animation ends.
                    StartCoroutine(HideScreen(screen, despawnDelay));
                }
                else
                {
                    screen.SetActive(false);
                }
            }
            else
            {
                // Destroy waits for the despawn animation.
                Destroy(screen, despawnDelay);
            }
        }

        IEnumerator HideScreen(GameObject screen, float delay)
        {
            yield return new WaitForSeconds(delay);
            // A window pushed again during the animation stays visible.
            if (!GameWindowStack.Contains(screen))
            {
                screen.SetActive(false);
            }
        }
        #endregion
    }

    /// <summary>
    /// A screen that lives in the scene (or stays after its first spawn) and is shown again instead of loaded.
    /// </summary>
    public class PrespawedScreen
    {
        public string screenName;
        public GameObject screenObject;
        public bool isFullScreen;

        public PrespawedScreen(GameObject _screenObject, bool _isFullScreen)
        {
            screenObject = _screenObject;
            // The name is read once here; renaming the object later does not update it.
            screenName = _screenObject.name;
            isFullScreen = _isFullScreen;
        }

        public override bool Equals(object obj)
        {
            PrespawedScreen other = obj as PrespawedScreen;
            // Entries are equal by name only, so two entries with the same name compare equal even
            // with different objects.
            return other != null && other.screenName == screenName;
        }

        public override int GetHashCode()
        {
            return screenName.GetHashCode();
        }
    }

    /// <summary>
    /// Despawn animation of a window.
    /// </summary>
    public class WindowTransition : MonoBehaviour
    {
        /// <summary>
        /// When false, the window is hidden or destroyed at once with no animation.
        /// </summary>
        public bool doAnimateOnDespawn = true;
        public float DespawnDelay = 0.3f;
    }
}

/// <summary>
/// A screen that handles the back button: returns whether it may close now.
/// </summary>
public interface INavigationController
{
    bool OnBackButton();
}
