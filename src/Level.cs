/*
 * Base controller for every scene. Awake spawns the Game prefab from Resources if none exists,
 * records itself as the static instance and applies the game speed; Start crossfades to the level
 * music. Every load goes through ExitLevelCoroutine. It fades the screen and music, waits the fade
 * length in real time, raises LevelExited, forces a garbage collection and loads by build index or
 * scene name. LoadNextLevel goes from the last build index to the "FrontEnd" scene.
 */
using System.Collections;
using UnityEngine;
using System;

public class Level : MonoBehaviour {
    public static Level instance;

    public Camera mainCamera;
    public AudioClip levelMusic;

    public event Action LevelExited;

    protected virtual void Awake()
    {
        if (Game.instance == null)
        {
            Debug.Log ("Spawning Game Prefab");
            Instantiate(Resources.Load("Game"));
        }
        
        instance = this;

        // Resets timeScale on every scene load, which undoes a pause left at zero by the previous
        // scene.
        Time.timeScale = Game.instance.gameSpeed;
    }
    
    protected virtual void Start()
    {
        if (levelMusic)
        {
            Game.CrossFade(levelMusic, Fader.instance.fadeInTime);  
        }
        else
        {
            Debug.LogWarning("Eerily quiet level detected. You should probably assign an audioclip to the level");
        }
    }

    void OnDestroy()
    {
        instance = null;
    }
    
    public virtual void LevelEnded()
    {
        LoadNextLevel();
    }

    public void LoadLevel(int levelToLoad)
    {
        StartCoroutine(ExitLevelCoroutine(levelToLoad));
    }

    public void LoadLevel(string levelToLoad)
    {
        StartCoroutine(ExitLevelCoroutine(levelToLoad));
    }

    protected IEnumerator ExitLevelCoroutine(int levelToLoad)
    {
        // Fade out.
        Fader.instance.FadeOut();
        Game.StopMusic(Fader.instance.fadeOutTime);
        
        // Wait for the length of the fade out.
        float waitUntilTime = Time.realtimeSinceStartup + Fader.instance.fadeOutTime;
        while(Time.realtimeSinceStartup < waitUntilTime)
        {
            yield return null;
        }

        if (LevelExited != null)
        {
            LevelExited();
        }

        System.GC.Collect();
        
        Application.LoadLevel(levelToLoad);
    }

    protected IEnumerator ExitLevelCoroutine(string levelToLoad)
    {
        // Fade out.
        Fader.instance.FadeOut();
        Game.StopMusic(Fader.instance.fadeOutTime);

        // Wait for the length of the fade out.
        float waitUntilTime = Time.realtimeSinceStartup + Fader.instance.fadeOutTime;
        while(Time.realtimeSinceStartup < waitUntilTime)
        {
            yield return null;
        }

        if (LevelExited != null)
        {
            LevelExited();
        }

        System.GC.Collect();

        Application.LoadLevel(levelToLoad);
    }

    /// <summary>
    /// With levelCount 5, index 4 loads "FrontEnd" and index 2 loads index 3.
    /// </summary>
    protected void LoadNextLevel()
    {
        if (Application.loadedLevel == Application.levelCount - 1)
        {
            LoadLevel("FrontEnd");
        }
        else
        {
            LoadLevel(Application.loadedLevel + 1);
        }
    }

    /// <summary>
    /// Goes through the same fade-out path, so a reload fades just like a level change.
    /// </summary>
    protected void ReloadLevel()
    {
        LoadLevel(Application.loadedLevel);
    }
}
