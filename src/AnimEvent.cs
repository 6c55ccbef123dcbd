using UnityEngine;

/// <summary>
/// Simple way to add an event to an animation playing on this game object.
/// Scripts attached to this game object will receive this event.
/// </summary>
[AddComponentMenu("Scripts/Animation/Animation Event")]
public class AnimEvent : MonoBehaviour {

    /// <summary>
    /// The animation to perform the event insides.
    /// </summary>
    public AnimationClip animationClip;

    /// <summary>
    /// Animation frame number for which to call the event.
    /// It is assumed that the animation runs at 30fps; this
    /// might need to be changed.
    /// </summary>
    public float frameNumber;

    /// <summary>
    /// Array containing all the tweens that must be played in this event.
    /// </summary>
    public TweenBase[] tweensToPlay;

    /// <summary>
    /// Event that fires when it is time to perform the event.
    /// </summary>
    public event System.Action animEvent;

    // private variables
    Animation _animation;
    string _animationName;
    float _normalisedEventTime;
    bool _hasFired;

    /// <summary>
    /// The clip is looked up on this object or its children first, then on a parent, which allows
    /// the event script to sit away from the Animation component.
    /// </summary>
    void Start() {
        _animation = GetComponentInChildren<Animation>();
        if (!_animation) {
            _animation = NGUITools.FindInParents<Animation>(gameObject);
        }
        if (_animation) {
            _animationName = animationClip.name;
            // the animation speed is defined somwhere else
            _normalisedEventTime = frameNumber / (_animation[_animationName].length * 30);
        }
    }

    /// <summary>
    /// Perform certain tasks when the animation reaches the specified point.
    /// </summary>
    void Update() {
        // Weight at or below 0.1 counts as not playing, so faded-out clips fire nothing.
        if (_animation && _animation[_animationName].weight > 0.1f) {
            // The normalised time, wrapped to one loop, is compared to the event's fraction of the
            // clip; the flag lets the event fire once per pass.
            if (_animation[_animationName].normalizedTime % 1 > _normalisedEventTime && !_hasFired) {
                _hasFired = true;
                if (animEvent != null) animEvent();
                DoOnAnimEvent();
            }
            // Re-arms the event when the wrapped time falls back below the event point, so each
            // loop fires once.
            if (_animation[_animationName].normalizedTime % 1 < _normalisedEventTime && _hasFired) {
                _hasFired = false;
            }
        }
    }

    protected virtual void DoOnAnimEvent() {
        if (tweensToPlay != null) {
            for (int i = 0; i < tweensToPlay.Length; i++) {
                tweensToPlay[i].Play();
            }
        }
    }
}
