/*
 * Copies the tournament countdown into a Text. While enabled it listens to
 * TournamentTimerController's static update event and writes each string it receives, using its
 * own Text component when none is assigned.
 */
#region NameSpaceRegion
using UnityEngine;
using UnityEngine.UI;
#endregion
public class TournamentTimer : MonoBehaviour
{
    public Text txtTimer;
    private void OnEnable()
    {
        TournamentTimerController.OnTournamentTimerUpdateEvent += OnTournamentTimerUpdateEvent;
        if (txtTimer == null)
        {
            txtTimer = GetComponent<Text>();
        }
    }

    private void OnDisable()
    {
        TournamentTimerController.OnTournamentTimerUpdateEvent -= OnTournamentTimerUpdateEvent;
    }

    private void OnTournamentTimerUpdateEvent(string obj)
    {
        txtTimer.text = obj;
    }
}
