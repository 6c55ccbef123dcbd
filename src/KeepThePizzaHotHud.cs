using UnityEngine;

/// <summary>
/// Shows the pizza's temperature as the level reports it (PizzaTemperatureChanged), placed
/// between temperatureMinValue and temperatureMaxValue: the bar sprite's width is that fraction
/// of its prefab width and its colour goes from cold blue to hot red, and the label reads, for
/// example, "Pizza 50%".
/// </summary>
[AddComponentMenu("Scripts/UI/Keep the Pizza Hot HuD")]
public class KeepThePizzaHotHud : MonoBehaviour
{
    public float temperatureMinValue = 0f;
    public float temperatureMaxValue = 100f;

    public UISprite bar;
    public UILabel label;

    private int _fullWidth;
    private KeepThePizzaHotChallengeLevel _level;

    void Awake()
    {
        _fullWidth = bar.width;

        _level = GamePlayLevel.instance as KeepThePizzaHotChallengeLevel;
        if (_level)
        {
            _level.PizzaTemperatureChanged += OnPizzaTemperatureChanged;
        }
    }

    void OnDestroy()
    {
        if (_level)
        {
            _level.PizzaTemperatureChanged -= OnPizzaTemperatureChanged;
        }
    }

    void OnPizzaTemperatureChanged(float temperature)
    {
        float heat = Mathf.InverseLerp(temperatureMinValue, temperatureMaxValue, temperature);

        bar.width = Mathf.RoundToInt(_fullWidth * heat);
        bar.color = Color.Lerp(Color.blue, Color.red, heat);
        label.text = "Pizza " + Mathf.RoundToInt(heat * 100f) + "%";
    }
}
