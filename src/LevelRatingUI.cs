using UnityEngine;
using System.Collections;

/// <summary>
/// The end-of-level rating. Show rates the time taken (the level's timeLimit less the time left on
/// its timer): more than BeyondClassificationMargin under APlusTime is "Beyond Classification",
/// up to APlusTime is "A+", and the rest of the way to timeLimit is split evenly into A, B, C and D.
/// The rating stays on its label for showTime seconds, while isPlaying is true. ShowFail and
/// HideFail show and hide the fail label.
/// </summary>
[AddComponentMenu("Scripts/UI/Level Rating UI")]
public class LevelRatingUI : MonoBehaviour
{
    private static readonly string[] _grades = { "A", "B", "C", "D" };

    public UILabel ratingLabel;
    public UILabel failLabel;
    public float showTime = 4f;

    public bool isPlaying { get; private set; }

    void Awake()
    {
        ratingLabel.enabled = false;
        failLabel.enabled = false;
    }

    public void Show()
    {
        StartCoroutine(ShowCoroutine());
    }

    public void ShowFail()
    {
        if (string.IsNullOrEmpty(failLabel.text))
        {
            failLabel.text = "Out of time!";
        }

        failLabel.enabled = true;
    }

    public void HideFail()
    {
        failLabel.enabled = false;
    }

    static string Rate(float timeTaken, float timeLimit, float aPlusTime, float beyondClassificationMargin)
    {
        if (timeTaken < aPlusTime - beyondClassificationMargin)
        {
            return "Beyond Classification";
        }

        if (timeTaken <= aPlusTime)
        {
            return "A+";
        }

        // With the defaults (120 and 60) each letter covers 15 seconds, so 70 s is an A and 80 s a B.
        int grade = Mathf.FloorToInt((timeTaken - aPlusTime) / (timeLimit - aPlusTime) * _grades.Length);
        return _grades[Mathf.Clamp(grade, 0, _grades.Length - 1)];
    }

    IEnumerator ShowCoroutine()
    {
        isPlaying = true;

        GamePlayLevel level = GamePlayLevel.instance;
        float timeTaken = level.timeLimit - level.timer.time;
        ratingLabel.text = "Time " + Timer.Format(timeTaken) + "  Rating " + Rate(timeTaken, level.timeLimit, level.APlusTime, level.BeyondClassificationMargin);
        ratingLabel.enabled = true;

        yield return new WaitForSeconds(showTime);

        ratingLabel.enabled = false;
        isPlaying = false;
    }
}
