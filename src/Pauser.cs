/*
 * Freezes the game: each started Pauser joins a shared static list. Pause disables the enabled
 * Behaviours under every listed object and sets Time.timeScale to 0. Resume re-enables exactly
 * those components and sets it back to 1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Pauser : MonoBehaviour
{
    private Behaviour[] pauseBehavs;
    public Pauser()
    {
    }

    private static List<Pauser> targets = new List<Pauser>();
    protected void Start()
    {
        targets.Add(this);
    }

    private void OnDestroy()
    {
        targets.Remove(this);
    }

    protected virtual void OnPause()
    {
        // A non-null record means this object is already paused. Returning here stops a repeated
        // Pause from recording the now-disabled set, which Resume would then fail to turn back on.
        if (pauseBehavs != null)
        {
            return;
        }

        pauseBehavs = Array.FindAll<Behaviour>(GetComponentsInChildren<Behaviour>(), obj =>
        {
            return obj.enabled;
        });
        foreach (Behaviour behaviour in pauseBehavs)
        {
            behaviour.enabled = false;
        }
    }

    protected virtual void OnResume()
    {
        if (pauseBehavs == null)
        {
            return;
        }

        foreach (Behaviour behaviour in pauseBehavs)
        {
            behaviour.enabled = true;
        }
        pauseBehavs = null;
    }

    public static void Pause()
    {
        // Stops game time and the components under every registered Pauser.
        targets.ForEach(obj => obj.OnPause());
        Time.timeScale = 0;
    }

    public static void Resume()
    {
        targets.ForEach(obj => obj.OnResume());
        Time.timeScale = 1;
    }
}
