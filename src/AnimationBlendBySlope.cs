using UnityEngine;

/// <summary>
/// For the slope enenmy - blends animation based on slope.
/// </summary>
[AddComponentMenu("Scripts/Characters/Animation/Blend by Slope")]
public class AnimationBlendBySlope : MonoBehaviour {

    /// <summary>
    /// Animation for the steep slope.
    /// </summary>
    public AnimationClip steepSlopeAnim;

    /// <summary>
    /// Medium slope animation where enemy is move downslope.
    /// </summary>
    public AnimationClip mediumSlopeDownAnim;

    /// <summary>
    /// The shallow slope animation.
    /// </summary>
    public AnimationClip shallowSlopeAnim;

    /// <summary>
    /// Medium slope animation where enemy is moving upslope.
    /// </summary>
    public AnimationClip mediumSlopeUpAnim;

    /// <summary>
    /// The time it takes for enemy to blend animation in.
    /// </summary>
    public float blendTime = 0.1f;

    /// <summary>
    /// The anim blend in time.
    /// </summary>
    public float animBlendInTime = 0.2f;

    /// <summary>
    /// The anim blend out time.
    /// </summary>
    public float animBlendOutTime = 0.1f;

    /// <summary>
    /// Gets or sets the slope.
    /// </summary>
    /// <value>The slope.</value>
    public Vector3 slope {
        get;
        set;
    }

    /// <summary>
    /// Gets or sets the facing - from 0 - 1
    /// </summary>
    /// <value>The facing.</value>
    public float facing {
        get;
        set;
    }

    Animation _animation;
    GroundSensor _groundSensor;

    #region Private and publics
    float _currentblend;

    float _blendTarget;
    #endregion

    /// <summary>
    /// All slope clips go on layer 2, above the speed blend's layer 1; the medium clips start
    /// enabled at zero weight so Update only has to change their weights.
    /// </summary>
    void Start() {
        _animation = GetComponentInChildren<Animation>();
        _groundSensor = gameObject.GetOrSpawnComponent<GroundSensor>();

        if (shallowSlopeAnim) _animation[shallowSlopeAnim.name].layer = 2;

        if (mediumSlopeDownAnim) {
            _animation[mediumSlopeDownAnim.name].layer = 2;
            _animation[mediumSlopeDownAnim.name].weight = 0;
            _animation[mediumSlopeDownAnim.name].enabled = true;
        }

        if (mediumSlopeUpAnim) {
            _animation[mediumSlopeUpAnim.name].layer = 2;
            _animation[mediumSlopeUpAnim.name].weight = 0;
            _animation[mediumSlopeUpAnim.name].enabled = true;
        }

        if (steepSlopeAnim) _animation[steepSlopeAnim.name].layer = 2;
    }

    /// <summary>
    /// Blends all animations in.
    /// </summary>
    public void Activate() {
        _blendTarget = 1f;
    }

    /// <summary>
    /// Blends all animations out.
    /// </summary>
    public void Deactivate() {
        _blendTarget = 0f;
    }

    void Update() {
        // Reaches the target in blendTime seconds, e.g. 0.1 s gives a rate of 10 per second.
        _currentblend = Mathf.MoveTowards(_currentblend, _blendTarget, 1 / blendTime * Time.deltaTime);

        // Facing is mirrored when the ground normal points to +x, so up and down slope swap with
        // the side of the hill.
        float flippedFacing = _groundSensor.groundNormal.x > 0f ? (1 - facing) : facing;

        // The clips are enabled again every frame so a CrossFade with StopAll elsewhere cannot
        // leave them stopped.
        if (mediumSlopeDownAnim) _animation[mediumSlopeDownAnim.name].enabled = true;
        if (mediumSlopeUpAnim) _animation[mediumSlopeUpAnim.name].enabled = true;   

        // The two medium clips share the current blend, so their weights always add up to
        // _currentblend.
        if (mediumSlopeDownAnim) _animation[mediumSlopeDownAnim.name].weight = (1f - flippedFacing) * _currentblend;
        if (mediumSlopeUpAnim) _animation[mediumSlopeUpAnim.name].weight = flippedFacing * _currentblend;
    }
}
