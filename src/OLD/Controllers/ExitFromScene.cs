/*
 * Opens the back-to-raft popup when the player walks into this trigger.
 */
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Quests;
using Survival.Controllers;
using Survival.Windows;
using UnityEngine;
using Zenject;

public class ExitFromScene : MonoBehaviour
{
    [Inject] private WindowsController _windows;
    [Inject] private PlayerManager _player;
    [Inject] private MovementController _movement;
    [Inject] private TutorialManager _tutorial;

    private OpenSignal<BackToRaftPopupManager> _openSignal;

    void Start()
    {
        _openSignal = _windows.Window<BackToRaftPopupManager>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Player"))
            return;
        if (!TutorDone())
            return;
        // Only fires once the player is more than 330 units from the world origin; for example, a
        // position of (300, 0, 100) has magnitude about 316, so it is ignored.
        if (_movement.GetPosition().magnitude < 330f)
            return;
        // Retries the lookup in case the window was not available during Start.
        if (_openSignal == null)
            Start();
        if (_openSignal == null)
            return;
        _openSignal.Fire();
    }

    private bool TutorDone()
    {
        return _player.GetPlayerJson() != null && _tutorial.GetJson().IsTutorialDone;
    }
}
