/*
 * Gameplay level in which the pizza's temperature, not the timer, decides how the level ends. Its
 * HUD setup creates the arrow, the self-esteem HUD, the extra UI prefabs and the temperature
 * mechanic, but no timer and no Go flash. When the pizza goes cold the mechanic calls LevelEnded.
 * LevelEnded checks isPizzaHot and plays the end or fail cutscene, or goes straight on, then loads
 * the next level or reloads this one. Temperature updates from the mechanic are re-broadcast
 * through PizzaTemperatureChanged.
 */
using System;
using System.Collections;
using UnityEngine;
using WellFired;

[AddComponentMenu("Scripts/Game/Keep the Pizza Hot Challenge Level")]
public class KeepThePizzaHotChallengeLevel : GamePlayLevel
{
    public event Action<float> PizzaTemperatureChanged;

    /// <summary>
    /// Instantiated once in SetupHuD; the copy is exposed through keepThePizzaHotMechanic.
    /// </summary>
    public KeepThePizzaHotMechanic keepThePizzaHotMechanicPrefab;

    public KeepThePizzaHotMechanic keepThePizzaHotMechanic
    {
        get;
        private set;
    }

    public void NotifyPizzaTemperatureChange(float value)
    {
        if (PizzaTemperatureChanged != null)
        {
            PizzaTemperatureChanged(value);
        }
    }

    /// <summary>
    /// Same as the base sequence but without timer activation or the self-esteem HUD show.
    /// </summary>
    protected override IEnumerator OpeningSequence()
    {
        yield return new WaitForSeconds(0.034f);

        // Fade from loading screen into level.
        Fader.instance.FadeIn();

        // Play the opening cutscene.
        if (openingCutscene && Game.instance.isGamePlayingCutscenes)
        {
            yield return StartCoroutine(PlayOpeningCutscene());
        }
        else if (levelMusic)
        {
            Game.CrossFade(levelMusic, Fader.instance.fadeInTime);  
        }
        else
        {
            Debug.LogWarning("Eerily quiet level detected. You should probably assign an audioclip to the level");
        }
        
        PlayGo();
        NotifyGamePlayStarted();
    }

    /// <summary>
    /// Replaces the base setup entirely, so InitialiseTimer is never called here and the timer only
    /// exists if the timer property is read.
    /// </summary>
    protected override void SetupHuD()
    {
        if (flashingArrow)
        {
            flashingArrow = Instantiate(flashingArrow) as FlashingArrow;
        }

        if (SelfEsteemHudPrefab && !_selfEsteemHuD)
        {
            _selfEsteemHuD = Instantiate(SelfEsteemHudPrefab) as SelfEsteemHuD;
        }

        foreach (GameObject uiPrefab in uiPrefabs)
        {
            Instantiate(uiPrefab);
            
            Debug.Log("instantiated ui prefab " + uiPrefab.name);
        }

        // The mechanic's Awake reads GamePlayLevel.instance. GamePlayLevel.Awake fills that slot
        // before calling SetupHuD, so the cast to this type succeeds.
        keepThePizzaHotMechanic = Instantiate(keepThePizzaHotMechanicPrefab) as KeepThePizzaHotMechanic;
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
    
    /// <summary>
    /// The first NotifyEnterCutscene raises CutsceneStarted, which disables the mechanic so the
    /// temperature stops changing. Without a cutscene the finish handler is called directly with
    /// null.
    /// </summary>
    public override void LevelEnded()
    {
        NotifyEnterCutscene();
        
        if (keepThePizzaHotMechanic.isPizzaHot)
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

    /// <summary>
    /// Unsubscribes only under the same condition under which LevelEnded subscribed, then loads the
    /// next level.
    /// </summary>
    private void OnFinishEndCutscene(USSequencer sequence)
    {
        if (endCutscene && Game.instance.isGamePlayingCutscenes)
        {
            endCutscene.PlaybackFinished -= OnFinishEndCutscene;
        }
        LoadNextLevel();
    }

    /// <summary>
    /// Mirrors the end handler but reloads the current level.
    /// </summary>
    private void OnFinishFailCutscene(USSequencer sequence)
    {
        if (failCutscene && Game.instance.isGamePlayingCutscenes)
        {
            failCutscene.PlaybackFinished -= OnFinishFailCutscene;
        }

        ReloadLevel();
    }
}
