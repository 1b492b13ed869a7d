/*
 * Turns confetti emission on and off across a shared list of particle systems. A burst enables
 * emission on all of them and schedules one stop coroutine after the given duration. A new stop
 * request cancels the pending one, so only the latest delay applies. Stopping can also wipe
 * particles already in flight.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ConfettiController : Singleton<ConfettiController>
{
    public List<ParticleSystem> particleSystems = new List<ParticleSystem>();

    public Color[] myGoalColors;
    public Color[] oppGoalColors;
    private ParticleSystem.Particle[] particleList = new ParticleSystem.Particle[0];
    private Guid _lastMoveUsedId = Guid.Empty;

    public void Init(Guid matchId)
    {
        _lastMoveUsedId = Guid.Empty;
        if (matchId != Guid.Empty)
            AssignListeners();
    }

    private void AssignListeners()
    {
    }

    /// <summary>
    /// A burst needs at least one assigned system; otherwise it only logs a warning and nothing is
    /// scheduled.
    /// </summary>
    public void DoConfettiBurst(float maxDuration)
    {
        if(particleSystems.Count > 0)
        {
            StartConfetti();

            DoStopConfetti(maxDuration, false);
        }
        else
        {
            DebugManager.LogWarning("ConfettiController:DoConfettiBurst() there is no particlesystems assigned to this controller");
        }
    }

    private void StartConfetti()
    {
        foreach (var pS in particleSystems)
        {
            pS.enableEmission = true;
        }
    }

    /// <summary>
    /// Only one stop routine runs at a time: the stored enumerator is stopped before a new one
    /// replaces it, so calling this again restarts the wait with the new delay.
    /// </summary>
    public void DoStopConfetti(float maxDelay, bool killAllCurrentParticles)
    {
        if (StopConfettiRoutine != null)
        {
            StopCoroutine(StopConfettiRoutine);
        }

        StopConfettiRoutine = StopConfetti(maxDelay, killAllCurrentParticles);

        StartCoroutine(StopConfettiRoutine);
    }

    private IEnumerator StopConfettiRoutine;
    private IEnumerator StopConfetti(float delay, bool killAll)
    {
        yield return new WaitForSeconds(delay);
        foreach (var pS in particleSystems)
        {
            pS.enableEmission = false;
        }
        if (killAll)
        {
            foreach (var pS in particleSystems)
            {
                // Setting zero particles from the empty array removes every live particle at once,
                // instead of letting them fade out.
                pS.SetParticles(particleList, 0);
            }
        }
    }
}
