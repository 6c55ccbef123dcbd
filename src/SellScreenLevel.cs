/*
 * Slideshow scene. Start creates one quad per texture at alternating side offsets, centres the
 * first, fades in and starts PresentSellScreens. The coroutine waits on each image for a click or
 * maxTimeOnOneImage. It then slides the next image to the origin while the images already shown
 * recede together under one parent. Once the last image is done, levelToLoad is loaded.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Scripts/Game/Sell Screen")]
public class SellScreenLevel : Level 
{
    public Texture2D[] SellScreenTextures;
    public Transform sellScreenTemplatePrefab;
    public int levelToLoad;

    private Transform[] sellScreens;
    private Transform sellScreensParent;
    public Vector3 offset = new Vector3(0,0,10);

    public float recedeDistance = 10f;
    public float transitionTime = 4f;
    public float maxTimeOnOneImage = 4f;

    protected override void Start()
    {
        sellScreensParent = new GameObject("Sell Screens Parent").transform;

        sellScreens = new Transform[SellScreenTextures.Length];

        for (int i = 0; i < SellScreenTextures.Length; i++)
        {
            sellScreens[i] = Instantiate(sellScreenTemplatePrefab) as Transform;
            sellScreens[i].renderer.material.mainTexture = SellScreenTextures[i];
            sellScreens[i].position = offset;
            // Flips the x sign each time, so an offset of (5,0,10) places the quads at x = 5, −5,
            // 5 and so on; this also changes the public field itself.
            offset.x *= -1;
        }

        // Requires at least one texture; the first image starts centred.
        sellScreens[0].position = Vector3.zero;
        
        // Fade from loading screen into level.
        Fader.instance.FadeIn();
        
        Screen.showCursor = false;
        
        // Start the level music.
        if (levelMusic)
        {
            Game.CrossFade(levelMusic, Fader.instance.fadeInTime);  
        }
        else
        {
            Debug.LogWarning("Eerily quiet level detected. You should probably assign an audioclip to the level");
        }

        StartCoroutine(PresentSellScreens());
    }

    IEnumerator PresentSellScreens()
    {

        int sellScreenCount = 0;
        bool hasPressedScreen = false;

        float timer = 0;

        while (!hasPressedScreen)
        {
            timer += Time.deltaTime;

            if (Input.GetMouseButtonDown(0) || timer > maxTimeOnOneImage)
            {
                hasPressedScreen = true;
            }

            yield return null;
        }

        hasPressedScreen = false;

        // Runs one transition for each image after the first, so n images give n−1 transitions.
        while (sellScreenCount < sellScreens.Length-1)
        {
            timer = 0;
            hasPressedScreen = false;

            Vector3 startPos = sellScreens[sellScreenCount + 1].position;
            Vector3 endPos = Vector3.zero;

            Vector3 parentStartpos = sellScreensParent.position;
            Vector3 parentEndPos = sellScreensParent.position - new Vector3(0, 0, recedeDistance);

            // Moving the parent pushes the current image and every earlier one back together;
            // after k transitions the parent sits at z = −k·recedeDistance.
            sellScreens[sellScreenCount].parent = sellScreensParent;

            // The ratio can pass 1 on the last frame; Vector3.Lerp clamps it, so positions stop
            // exactly at the targets.
            while (timer < transitionTime)
            {
                timer += Time.deltaTime;

                sellScreens[sellScreenCount + 1].position = Vector3.Lerp(startPos, endPos, timer / transitionTime);
                sellScreensParent.position = Vector3.Lerp(parentStartpos, parentEndPos, timer / transitionTime);

                // A click during the slide skips the dwell wait that follows.
                if (Input.GetMouseButtonDown(0))
                {
                    hasPressedScreen = true;
                }

                yield return null;
            }

            // The timer carries on from the transition, so the dwell lasts about maxTimeOnOneImage
            // − transitionTime seconds; with 6 and 4 that is roughly 2 s, and with the defaults of
            // 4 and 4 only about one frame.
            while (!hasPressedScreen)
            {
                timer += Time.deltaTime;

                if (Input.GetMouseButtonDown(0) || timer > maxTimeOnOneImage)
                {
                    hasPressedScreen = true;
                }

                yield return null;
            }

            sellScreenCount++;
        }

        // The flag is already true after any transition, so this wait only runs when there is a
        // single image.
        timer = 0;

        while (!hasPressedScreen)
        {
            timer += Time.deltaTime;
            
            if (Input.GetMouseButtonDown(0) || timer > maxTimeOnOneImage)
            {
                hasPressedScreen = true;
            }
            
            yield return null;
        }

        LoadLevel(levelToLoad);

    }


}
