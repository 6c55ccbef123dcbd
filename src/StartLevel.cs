/*
 * Title-screen controller. It sets cursor visibility, fades in, crossfades to the music, spawns
 * the optional UI prefab and then waits for a screen tap with no time limit. The tap calls
 * LevelEnded, which in the base Level loads the next build index, or "FrontEnd" from the last one.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Game/Start Level")]
public class StartLevel : Level
{
    public GameObject UiPrefab;

    public bool showMousePointer = false;
    
    WaitForScreenTap _waitForScreenTap;

    protected override void Start()
    {
        Screen.showCursor = showMousePointer;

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

        // Start the UI.
        if (UiPrefab)
        {
            Instantiate(UiPrefab);
        }

        // Wait for screen to be touched.
        _waitForScreenTap = gameObject.GetOrSpawnComponent<WaitForScreenTap>();

        _waitForScreenTap.Completed += OnTap;
        // waitForever is set before Play so the wait has no time limit and only a tap completes
        // it.
        _waitForScreenTap.waitForever = true;
        _waitForScreenTap.Play();
    }
    
    void OnDestroy()
    {
        if (_waitForScreenTap)
        {
            // Removes the handler only if the component still exists.
            _waitForScreenTap.Completed -= OnTap;
        }
    }

    void OnTap()
    {
        LevelEnded();
    }
}
