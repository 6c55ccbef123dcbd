// The host's part: small scenes for the player movement jobs (P1..P13): the gameplay level's builder with
// the player placed and the level geometry the jobs need. The Horizontal axis is mirrored in the world
// (PlayerInput negates it): "right" runs toward -x, "left" toward +x.
using UnityEngine;

public static class MovementScenes
{
    public static void Register()
    {
        Engine.RegisterScene("Moves", Moves);
        Engine.RegisterScene("Walls", Walls);
        Engine.RegisterScene("Fall", () => { Level(new Vector3(4, 8, 0)); Build.Box("Platform", new Vector3(3, 7.5f, 0), new Vector3(6, 1, 4)); });
        Engine.RegisterScene("Slopes", Slopes);
    }

    /// <summary>The gameplay level without its opening cutscene, the player placed at spawn.</summary>
    static void Level(Vector3 spawn)
    {
        var level = Scenes.Level1<GamePlayLevel>();
        level.openingCutscene = null;
        GameObject.Find("Player").transform.position = spawn;
    }

    /// <summary>Flat ground: a ceiling just over head height (x 40..43), a target at x 31, a crawl tunnel (x 20..26).</summary>
    static void Moves()
    {
        Level(new Vector3(38, 0, 0));
        Build.Box("Ceiling", new Vector3(41.5f, 2.6f, 0), new Vector3(3, 1, 4));
        Build.Box("Tunnel", new Vector3(23, 1.7f, 0), new Vector3(6, 1, 4));
        var target = Build.Add<BoxCollider>("Target", null, new Vector3(31, 0.8f, 0));
        target.size = new Vector3(0.6f, 1.6f, 0.6f);
        target.isTrigger = true;
        target.gameObject.layer = Build.Enemy;
        target.gameObject.AddComponent<HandleDamage>();
    }

    /// <summary>A ledge 3 high (face at x 0) and a tall wall (face at x 11).</summary>
    static void Walls()
    {
        Level(new Vector3(5, 0, 0));
        Build.Box("Ledge", new Vector3(-2, 1.5f, 0), new Vector3(4, 3, 4));
        Build.Box("Wall", new Vector3(12, 6, 0), new Vector3(2, 12, 4));
    }

    /// <summary>The player on a 45 degree slope rising toward -x from x -3; a swing pole at x 4, 3.3 high.</summary>
    static void Slopes()
    {
        Level(new Vector3(-6, 3, 0));
        Build.Box("Slope", new Vector3(-9.54f, -0.54f, 0), new Vector3(10, 10, 4), -45);
        var pole = Build.Add<SendSwing>("Pole", null, new Vector3(4, 3.3f, 0));
        pole.attachTrigger = pole.collision = pole.gameObject.AddComponent<CapsuleCollider>();
        pole.collision.isTrigger = true;
        pole.collision.direction = 2;
        pole.connectionTolerance = 0.3f;
    }
}
