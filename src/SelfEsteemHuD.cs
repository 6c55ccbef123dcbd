using UnityEngine;

/// <summary>
/// The self-esteem meter and the amounts gained and lost. The meter sprite's width follows the
/// displayed value (its prefab width is full); each gain or loss shows on the change label, such
/// as "+17.4 athletic!" (emphasised) or "-10 combat", for changeShowTime seconds. The meter is
/// hidden until Show.
/// </summary>
[AddComponentMenu("Scripts/UI/Self Esteem HuD")]
public class SelfEsteemHuD : MonoBehaviour
{
    public UISprite meter;
    public UILabel changeLabel;
    public float changeShowTime = 1.5f;
    public Color gainColour = Color.green;
    public Color lossColour = Color.red;

    private int _fullWidth;
    private float _hideChangeTime;

    void Awake()
    {
        _fullWidth = meter.width;
        meter.enabled = false;
        changeLabel.enabled = false;
    }

    public void Show()
    {
        meter.enabled = true;
    }

    /// <summary>
    /// Sets the meter from a value normalised to 0..1.
    /// </summary>
    public void UpdateHud(float value)
    {
        meter.width = Mathf.RoundToInt(_fullWidth * Mathf.Clamp01(value));
    }

    public void ShowSelfEsteemLossBullying(float amount)
    {
        ShowChange("-", amount, " bullied", lossColour);
    }

    public void ShowSelfEsteemLossCombat(float amount)
    {
        ShowChange("-", amount, " combat", lossColour);
    }

    public void ShowSelfEsteemGainAthletic(float amount, bool hasEmphasis)
    {
        ShowChange("+", amount, hasEmphasis ? " athletic!" : " athletic", gainColour);
    }

    public void ShowSelfEsteemGainCombat(float amount)
    {
        ShowChange("+", amount, " combat", gainColour);
    }

    void ShowChange(string sign, float amount, string kind, Color colour)
    {
        changeLabel.text = sign + amount.ToString("0.#", System.Globalization.CultureInfo.InvariantCulture) + kind;
        changeLabel.color = colour;
        changeLabel.enabled = true;
        _hideChangeTime = Time.time + changeShowTime;
    }

    void Update()
    {
        if (changeLabel.enabled && Time.time >= _hideChangeTime)
        {
            changeLabel.enabled = false;
        }
    }
}
