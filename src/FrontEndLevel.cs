/*
 * Sets up the front-end level in Start: it fades in, shows the cursor, cross-fades the level music
 * over the fader's fade-in time and spawns one of two UI prefabs chosen by the test-build flag.
 * NotifyCutsceneStarted lets other code raise StartedCutscene.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Game/Front End")]
public class FrontEndLevel : Level
{
    public event System.Action StartedCutscene;

    public Transform frontEndUIPrefab;
    public Transform testModeFrontEndUIPrefab;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        //in the frontend we immediately fade in
        Fader.instance.FadeIn();

        //Show the cursor for all platforms
        Screen.showCursor = true;

        if (levelMusic)
        {
            Game.CrossFade(levelMusic, Fader.instance.fadeInTime);
        }
        else
        {
            Debug.LogWarning("Eerily quiet level detected. You should probably assign an audioclip to the level");
        }

        if (Game.instance.isTestBuild)
        {
            if (testModeFrontEndUIPrefab)
            {
                Instantiate(testModeFrontEndUIPrefab);
            }

        }
        else
        {
            if (frontEndUIPrefab)
            {
                // The field is replaced by the spawned instance, so later reads get the clone
                // rather than the prefab.
                frontEndUIPrefab = Instantiate(frontEndUIPrefab) as Transform;
            }
        }
    }

    public void NotifyCutsceneStarted()
    {
        if (StartedCutscene != null)
            StartedCutscene();
    }
}
