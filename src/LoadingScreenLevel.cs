/*
 * Loading-screen controller that replaces Level.Start: it fades in, crossfades to the level music
 * if one is assigned, and makes sure the object carries a WaitForScreenTap.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Game/Loading Screen Level")]
public class LoadingScreenLevel : Level
{
    WaitForScreenTap _waitForScreenTap;

    public static bool isUsingLevelName = false;
    public static string levelName = string.Empty;
    public static int levelNumber = -1;

    protected override void Start()
    {
        // Fade from loading screen into level.
        Fader.instance.FadeIn();

        // Start the level music.
        if (levelMusic)
        {
            Game.CrossFade(levelMusic, Fader.instance.fadeInTime);  
        }
        else
        {
            Debug.LogWarning("Eerily quiet level detected. You should probably assign an audioclip to the level");
        }

        // Adds the component if it is missing; nothing here subscribes to it or starts it.
        _waitForScreenTap = gameObject.GetOrSpawnComponent<WaitForScreenTap>();
    }
}
