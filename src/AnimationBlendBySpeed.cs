using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Scripts/Characters/Animation/Blend by Speed")]
public class AnimationBlendBySpeed : MonoBehaviour {
    public AnimationClip idleAnim;
    public AnimationClip walkAnim;
    public AnimationClip jogAnim;
    public AnimationClip runAnim;

    public float walkSpeed;
    public float jogSpeed;
    public float runSpeed;

    public float toIdleBlendTime;

    /// <summary>
    /// The speed used to determine which animation to play.
    /// </summary>
    public float speed {
        get;
        set;
    }

    /// <summary>
    /// Set the speed used to determine whether he animation is playing backwards
    /// </summary>
    public bool isBackwards {
        get;
        set;
    }

    // private variables
    Transform _transform;
    Animation _animation;
    GroundMovement _groundMovement;

    string idleAnimName;
    string walkAnimName;
    string jogAnimName;
    string runAnimName;

    bool _isInitialised;
    string _originalIdleName;

    InputType _input;
    Rigidbody _rigidbody;

    List<string> layerTwoAnimationStateNames = new List<string>();

    void Awake() {
        _groundMovement = GetComponent<GroundMovement>();
        _input = GetComponent<InputType>();
        isBackwards = false;
        _rigidbody = gameObject.GetOrSpawnComponent<Rigidbody>();
    }

    /// <summary>
    /// All the animations are put into the right layers here (layer 1).
    /// This script is disabled at the end - use activate to get it going.
    /// </summary>
    void Start() {
        if (!_isInitialised) {
            _animation = GetComponentInChildren<Animation>();

            _animation[idleAnim.name].layer = 1;
            _animation[idleAnim.name].enabled = true;
            _animation[idleAnim.name].weight = 1f;
            idleAnimName = idleAnim.name;
            _originalIdleName = idleAnimName;

            _animation[walkAnim.name].layer = 1;
            walkAnimName = walkAnim.name;

            _animation[jogAnim.name].layer = 1;
            jogAnimName = jogAnim.name;

            _animation[runAnim.name].layer = 1;

            // Syncing layer 1 keeps the feet of walk, jog and run in step while they blend.
            _animation.SyncLayer(1);

            runAnimName = runAnim.name;
            _animation[idleAnim.name].enabled = true;
            _animation[runAnim.name].enabled = true;
            _animation[jogAnim.name].enabled = true;
            _animation[walkAnim.name].enabled = true;

            // Every clip outside the four speed clips is recorded so Activate can fade it out.
            foreach (AnimationState s in _animation) {
                if (s.name != idleAnimName && s.name != walkAnimName && s.name != jogAnimName && s.name != runAnimName) {
                    layerTwoAnimationStateNames.Add(s.name);
                }
            }

            toIdleBlendTime = _groundMovement.groundAnimEnterTime;

            // The script starts disabled and only blends once Activate is called.
            enabled = false;

            _isInitialised = true;
        }
    }

    /// <summary>
    /// Enables the script and fades out layer 2 animations.
    /// </summary>
    public void Activate() {
        // Activate may be called before Unity runs Start, so the setup is forced here.
        if (!_isInitialised) Start();
        enabled = true;

        int count = layerTwoAnimationStateNames.Count;
        for (int i = 0; i < count; i++) {
            _animation.Blend(layerTwoAnimationStateNames[i], 0, _groundMovement.groundAnimEnterTime);
        }
    }

    /// <summary>
    /// Disables the script
    /// </summary>
    public void Deactivate() {
        enabled = false;
    }

    /// <summary>
    /// Overrides the idle animation with the given animation clip.
    /// </summary>
    /// <param name="anim">Animation name.</param>
    public void OverrideIdle(AnimationClip anim) {
        if (_animation[anim.name]) {
            idleAnimName = anim.name;
            // The override idle goes on layer 0, below the speed clips on layer 1.
            _animation[idleAnimName].layer = 0;
        } else {
            Debug.LogError("Ovveride idle failure. No animation " + anim.name + " found on " + gameObject);
        }
    }

    /// <summary>
    /// Override the idle animation with one that already exists.
    /// Eg animation.isPlaying...
    /// </summary>
    /// <param name="animName">Animation name.</param>
    public void OverrideIdle(string animName) {
        if (_animation[animName]) {
            idleAnimName = animName;
            _animation[animName].layer = 0;
        } else {
            Debug.LogError("Ovveride idle failure. No animation " + animName + " found on " + gameObject);
        }
    }

    public void OverrideIdle(AnimationClip anim, float blendTime) {
        idleAnimName = anim.name;
        _animation[idleAnimName].layer = 0;
        toIdleBlendTime = blendTime;
    }

    public void UseOriginalIdle() {
        idleAnimName = _originalIdleName;
        toIdleBlendTime = _groundMovement.groundAnimEnterTime;
    }

    /// <summary>
    /// The given blend time is used once and then set back to groundAnimEnterTime after the same
    /// time.
    /// </summary>
    public void UseOriginalIdle(float blendTime) {
        idleAnimName = _originalIdleName;
        toIdleBlendTime = blendTime;
        StartCoroutine(ResetBlendTime(blendTime));
    }

    IEnumerator ResetBlendTime(float  time) {
        yield return new WaitForSeconds(time);
        toIdleBlendTime = _groundMovement.groundAnimEnterTime;
    }

    /// <summary>
    /// Blends the animation.
    /// </summary>
    void Update() {
        // Backwards means the velocity opposes the facing direction; zero velocity also counts as
        // backwards.
        isBackwards = ((_input.facingDirection * _rigidbody.velocity.x) > 0 ? false : true);

        // Below 0.1 is idle, so the walk branch covers only 0.1 up to walkSpeed despite its 0.01
        // test.
        if (speed < 0.1f) {

            _animation.CrossFade(idleAnimName, toIdleBlendTime, PlayMode.StopAll);

        } else if (speed >= 0.01f && speed < walkSpeed) {
            //walk
            // play slower if the speed is low
            float factor = Mathf.InverseLerp(0, walkSpeed, speed);
            if (isBackwards) factor = -factor;
            
            _animation[walkAnimName].speed = factor;
            _animation.CrossFade(walkAnimName, _groundMovement.groundAnimEnterTime, PlayMode.StopAll);


        } else if (speed >= walkSpeed && speed < jogSpeed) {
            //jog
            ProportionBlend(walkAnimName, jogAnimName, speed, walkSpeed, jogSpeed);

            if (isBackwards) {
                _animation[runAnimName].speed = -1f;
                _animation[jogAnimName].speed = -1f;
                _animation[walkAnimName].speed = -1f;
            } else {
                _animation[runAnimName].speed = 1f;
                _animation[jogAnimName].speed = 1f;
                _animation[walkAnimName].speed = 1f;
            }
            _animation.Blend(runAnimName, 0, toIdleBlendTime);
            _animation.Blend(idleAnimName, 0, toIdleBlendTime);

        } else if (speed >= jogSpeed && speed < runSpeed) {
            //run
            ProportionBlend(jogAnimName, runAnimName, speed, jogSpeed, runSpeed);

            if (isBackwards) {
                _animation[runAnimName].speed = -1f;
                _animation[jogAnimName].speed = -1f;
                _animation[walkAnimName].speed = -1f;
            } else {
                _animation[runAnimName].speed = 1f;
                _animation[jogAnimName].speed = 1f;
                _animation[walkAnimName].speed = 1f;
            }
            _animation.Blend(walkAnimName, 0f, toIdleBlendTime);
            _animation.Blend(idleAnimName, 0f, toIdleBlendTime);

        } else if (speed >= runSpeed) {
            // run faster if the speed is high
            _animation.Blend(runAnimName, 1f, toIdleBlendTime);
            _animation.Blend(walkAnimName, 0f, toIdleBlendTime);
            _animation.Blend(jogAnimName, 0f, toIdleBlendTime);
            _animation.Blend(idleAnimName, 0f, toIdleBlendTime);

            // Above runSpeed the run clip speeds up by 1 per 5 units, e.g. 5 over runSpeed plays
            // at double speed.
            float factor = ((speed - runSpeed) / 5) + 1;
            if (isBackwards) factor = -factor;

            _animation[runAnimName].speed =  factor;
        }
    }

    

    /// <summary>
    /// Helper function
    /// </summary>
    /// <param name="animationFrom">Animation you blending from</param>
    /// <param name="animationTo">Animation your blending to</param>
    /// <param name="speed">What speed the animations are at</param>
    /// <param name="lowerLimit">The speed at which animationFrom is at 100% weight.</param>
    /// <param name="upperLimit">The speed at which animationTo is at 100% weight.</param>
    void ProportionBlend(string animationFrom, string animationTo, float speed, float lowerLimit, float upperLimit) {
        // Weights split linearly, e.g. speed 3 between 2 and 4 gives 0.5 to each clip.
        float factor = Mathf.InverseLerp(lowerLimit, upperLimit, speed);
        _animation.Blend(animationFrom, 1f - factor, toIdleBlendTime);
        _animation.Blend(animationTo, factor, toIdleBlendTime);
    }
}
