using UnityEngine;
using System.Collections;

namespace LannoLin.Controllers
{
    /// <summary>
    /// Global input lock: screens check canInput before handling a tap and lock the input while they animate.
    /// </summary>
    public class InputController : Singleton<InputController>
    {
        #region Variables
        public static bool canInput = true;
        public static bool isLoading = false;
        #endregion

        #region Input Lock
        public void DisableInput()
        {
            // Cancels a pending delayed unlock, so an earlier DisableInputForDelay cannot
            // re-enable input during this lock.
            StopCoroutine("EnableInputAfterDelay");
            canInput = false;
        }

        public void EnableInput()
        {
            StopCoroutine("EnableInputAfterDelay");
            canInput = true;
        }

        /// <summary>
        /// Locks the input now and unlocks it after the delay (a later call restarts the delay).
        /// </summary>
        public void DisableInputForDelay(float delay)
        {
            DisableInput();
            // Started by name so the StopCoroutine calls by name can cancel it.
            StartCoroutine("EnableInputAfterDelay", delay);
        }

        IEnumerator EnableInputAfterDelay(float delay)
        {
            yield return new WaitForSeconds(delay);
            // Unlocks even if DisableInput was called after this started without stopping it.
            canInput = true;
        }
        #endregion
    }
}
