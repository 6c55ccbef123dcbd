/*
 * Runs a level that is won by collecting enough salvage pickups. The opening coroutine fades in,
 * then either plays the opening cutscene or crossfades the level music, and only afterwards starts
 * the guidance arrow and reports that play has begun. Each pickup raises a counter that SetupHuD
 * resets, and reaching salvagePickupsRequired ends the level. LevelEnded compares the counter
 * again to choose success or failure and may play the matching cutscene. Its finish handler then
 * loads the next level or reloads this one.
 */
using UnityEngine;
using System.Collections;
using WellFired;

[AddComponentMenu("Scripts/Game/Collect the Salvage Challenge Level")]
public class CollectTheSalvageChallengeLevel : GamePlayLevel
{
    public GameObject collectTheSalvageUiPrefab;

    public int currentSalvagePickups { get; private set; }
    public int salvagePickupsRequired = 12;

    protected override IEnumerator OpeningSequence()
    {
        yield return new WaitForSeconds(0.034f);
        Fader.instance.FadeIn();

        if (openingCutscene && Game.instance.isGamePlayingCutscenes)
        {
            yield return StartCoroutine(PlayOpeningCutscene());
        }
        else
        {
            if (levelMusic)
            {
                // The music crossfade lasts as long as the screen fade-in, so both finish
                // together.
                Game.CrossFade(levelMusic, Fader.instance.fadeInTime);
            }
            else
            {
                Debug.LogWarning("Eerily quiet level detected. You should probably assign an audioclip to the level");
            }
        }

        PlayGo();
        NotifyGamePlayStarted();
    }

    protected override void SetupHuD()
    {
        currentSalvagePickups = 0;

        // The HUD is spawned only once; a second setup keeps the existing instance.
        if (SelfEsteemHudPrefab && !_selfEsteemHuD)
        {
            _selfEsteemHuD = Instantiate(SelfEsteemHudPrefab) as SelfEsteemHuD;
        }

        if (collectTheSalvageUiPrefab)
        {
            Instantiate(collectTheSalvageUiPrefab);
        }
    }

    protected override void PlayGo()
    {
        if (flashingArrow && !hideUiInEditor)
        {
            flashingArrow.ActivateArrowTriggers();
            if (flashingArrow.startingTrigger)
            {
                flashingArrow.startingTrigger.ManuallyTrigger();
            }
        }
    }
    
	public override void NotifySalvagePickupCollected()
    {
        currentSalvagePickups++;
        base.NotifySalvagePickupCollected();

        // With the default of 12, the twelfth pickup ends the level.
        if (currentSalvagePickups >= salvagePickupsRequired)
        {
            LevelEnded();
        }
    }
    
    public override void LevelEnded()
    {
        // The count is checked again here, so a call from elsewhere before the target is met takes
        // the fail path.
        if (currentSalvagePickups >= salvagePickupsRequired)
        {
            Debug.Log("Playing success cutscene.");
            
            if (endCutscene && Game.instance.isGamePlayingCutscenes)
            {
                endCutscene.PlaybackFinished += OnFinishEndCutscene;
                NotifyEnterCutscene();
                endCutscene.Play();
            }
            else
            {
                // With no cutscene to wait for, the finish handler runs at once; it never reads
                // its sequence argument, so null is passed.
                OnFinishEndCutscene(null);
            }
        }
        else
        {
            Debug.Log("Playing fail cutscene.");

            if (failCutscene && Game.instance.isGamePlayingCutscenes)
            {
                failCutscene.PlaybackFinished += OnFinishFailCutscene;
                NotifyEnterCutscene();
                failCutscene.Play();
            }
            else
            {
                OnFinishFailCutscene(null);
            }
        }
    }

    void OnFinishEndCutscene(USSequencer sequence)
    {
        // This uses the same test LevelEnded used when subscribing, so a direct call with no
        // cutscene leaves the event untouched.
        if (endCutscene && Game.instance.isGamePlayingCutscenes)
        {
            endCutscene.PlaybackFinished -= OnFinishEndCutscene;
        }
        
        LoadNextLevel();
    }
    
    void OnFinishFailCutscene(USSequencer sequence)
    {
        if (failCutscene && Game.instance.isGamePlayingCutscenes)
        {
            failCutscene.PlaybackFinished -= OnFinishFailCutscene;
        }
        
        ReloadLevel();
    }
}
