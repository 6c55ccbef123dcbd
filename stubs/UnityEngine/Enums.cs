// Stand-in for the Unity engine's enums that the game's scripts and the other stand-ins name.
namespace UnityEngine
{
    /// <summary>
    /// Values not set explicitly follow declaration order here, unlike Unity, where
    /// ForceMode.Acceleration is 5 and KeyCode.O is 111.
    /// </summary>
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
    public enum PlayMode { StopSameLayer, StopAll }
    public enum Space { World, Self }
    public enum KeyCode { None, O }
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum RuntimePlatform
    {
        OSXEditor, OSXPlayer, WindowsPlayer, OSXWebPlayer, WindowsWebPlayer, WindowsEditor, IPhonePlayer,
        Android, LinuxPlayer, WP8Player, BB10Player
    }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum RenderTextureFormat { ARGB32, Depth, ARGBHalf, Default, DefaultHDR }
    [System.Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }
    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic }
}
