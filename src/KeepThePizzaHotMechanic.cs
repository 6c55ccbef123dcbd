/*
 * Simulates the pizza's temperature. Each Update it rises by perSecondTemperatureGain if WarmPizza
 * was called since the last frame, otherwise it falls by perSecondTemperatureLoss, is clamped
 * between the minimum and maximum, and is reported to the level. Reaching minTemperature calls
 * LevelEnded and disables the component. The level's cutscene events switch the component off and
 * on, so the temperature is frozen during cutscenes.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Game/Keep the Pizza Hot Mechanic")]
public class KeepThePizzaHotMechanic : MonoBehaviour
{
    public float startingTemperature = 50f;
    public float maxTemperature = 100f;
    public float perSecondTemperatureLoss = 2f;
    public float perSecondTemperatureGain = 20f;
    public float minTemperature = 0f;

    public KeepThePizzaHotHud keepThePizzaHotHudPrefab;

    public float temperature
    {
        get;
        private set;
    }

    /// <summary>
    /// Strictly above the minimum, so a pizza held at exactly minTemperature counts as cold.
    /// </summary>
    public bool isPizzaHot
    {
        get
        {
            return temperature > minTemperature;
        }
    }

    KeepThePizzaHotHud _keepThePizzaHotHud;

    bool _isWarming = false;

    KeepThePizzaHotChallengeLevel _keepThePizzaHotChallengeLevel;
    
    void Awake()
    {
        if (keepThePizzaHotHudPrefab)
        {
            _keepThePizzaHotHud = Instantiate(keepThePizzaHotHudPrefab) as KeepThePizzaHotHud;
            
            _keepThePizzaHotHud.temperatureMinValue = minTemperature;
            _keepThePizzaHotHud.temperatureMaxValue = maxTemperature;
        }

        // With the defaults (start 50, loss 2 per second), an unheated pizza reaches 0 after 25
        // seconds.
        temperature = startingTemperature;

        // Requires the current level to be a KeepThePizzaHotChallengeLevel for the cast and the
        // subscriptions.
        _keepThePizzaHotChallengeLevel = GamePlayLevel.instance as KeepThePizzaHotChallengeLevel;
        _keepThePizzaHotChallengeLevel.CutsceneStarted += OnCutsceneStarted;
        _keepThePizzaHotChallengeLevel.CutsceneEnded += OnCutsceneEnded;
    }

    void OnDestroy()
    {
        if (_keepThePizzaHotChallengeLevel)
        {
            _keepThePizzaHotChallengeLevel.CutsceneStarted -= OnCutsceneStarted;
            _keepThePizzaHotChallengeLevel.CutsceneEnded -= OnCutsceneEnded;
        }
    }

    public void WarmPizza()
    {
        _isWarming = true;
    }

    /// <summary>
    /// Worked example: at a deltaTime of 0.02 s, a warming frame adds 20 × 0.02 = 0.4 and a cooling
    /// frame subtracts 2 × 0.02 = 0.04.
    /// </summary>
    void Update()
    {
        if (_isWarming)
        {
            temperature += perSecondTemperatureGain * Time.deltaTime;
        }
        else
        {
            temperature -= perSecondTemperatureLoss * Time.deltaTime;
        }
        
        temperature = Mathf.Clamp(temperature, minTemperature, maxTemperature);
        
        _keepThePizzaHotChallengeLevel.NotifyPizzaTemperatureChange(temperature);

        // Cleared each frame, so a heater must call WarmPizza again before the next Update to keep
        // warming.
        _isWarming = false;
        
        // The clamp above holds a cold pizza at exactly minTemperature.
        if (temperature == minTemperature)
        {
            GamePlayLevel.instance.LevelEnded();
            
            // Disabling stops Update, so LevelEnded is not called again on later frames.
            enabled = false;
        }
    }

    void OnCutsceneStarted()
    {
        enabled = false;
    }

    void OnCutsceneEnded()
    {
        enabled = true;
    }
}
