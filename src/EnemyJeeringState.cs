/*
 * Enemy state in which the enemy walks at reduced speed to a jeering spot chosen by the player's
 * JeeringSpotManager, faces the player and swaps in the jeering idle. Once at the spot it shows a
 * random insult balloon, plays its laughing particles and drains the player's self-esteem while
 * within the enemy's max jeering distance. After the player gets up it keeps laughing for a set
 * time, then goes to the chase state. ExitState undoes the subscriptions, idle override, speed,
 * balloon, particles and the spot.
 */
using UnityEngine;
using System;

[AddComponentMenu("Scripts/Characters/Enemies/Jeering State")]
public class EnemyJeeringState : EnemyState {
    /// <summary>
    /// Which animation to use
    /// </summary>
    public UnityEngine.AnimationClip jeeringAnim;

    public float nearDistanceFromPlayer = 1f;
    public float farDistanceFromPlayer = 2f;

    /// <summary>
    /// the insults that can be spoken by the enemy.
    /// </summary>
    public string[] insults;

    bool _isPlayerStanding;

    /// <summary>
    /// Seconds since the player got up; only advanced while _isPlayerStanding is set.
    /// </summary>
    float _timer;

    AnimationBlendBySpeed _animBlendBySpeed;

    GameObject _speechBalloon;

    /// <summary>
    /// Movement speed factor while jeering; the default 0.25 gives a quarter of the speed of 1 that
    /// ExitState sets back.
    /// </summary>
    public float speedMultiplier = 0.25f;

    /// <summary>
    /// The time the enemy spends laughing after the player gets up.
    /// </summary>
    public float timeSpentLaughingAfterPlayerGetsUp = 1f;

    /// <summary>
    /// The self-esteem loss the player incurs when being laughed at (enemy loses consciousness).
    /// </summary>
    public float selfesteemLoss = 1f;

    Camera _camera;

    SelfEsteem _playerSelfEsteem;
    string _jeeringAnimName;

    JeeringSpotManager _jeeringSpotManager;

    /// <summary>
    /// Filled by SafeJeeringSpot's out parameter; when false no balloon is spawned, though laughing
    /// and the drain still happen.
    /// </summary>
    bool _canSpawnSpeechBalloon;

    ParticleSystem _haParticleSystem;

    public override void StartState() {
        base.StartState();
        _animBlendBySpeed = GetComponent<AnimationBlendBySpeed>();
        _playerSelfEsteem = GamePlayLevel.instance.playerCharacter.gameObject.GetOrSpawnComponent<SelfEsteem>();
        _jeeringAnimName = jeeringAnim.name;
        _jeeringSpotManager = GamePlayLevel.instance.playerCharacter.GetComponent<JeeringSpotManager>();
        _haParticleSystem = GetComponentInChildren<ParticleSystem>();
        if (_haParticleSystem) _haParticleSystem.Stop();
    }

    void OnDestroy() {
    }

    public override void EnterState() {
        _enemyInput.speed = speedMultiplier;
        _enemyInput.targetFaceLocation = _playerTransform.position;
        _enemyInput.targetLocation = _transform.position;
        GamePlayLevel.instance.PlayerGotUpAgain += OnPlayerGotUpAgain;
        GamePlayLevel.instance.PlayerFellDown += OnPlayerFellOver;
        _isPlayerStanding = false;
        _timer = 0;

        if (_animBlendBySpeed) _animBlendBySpeed.OverrideIdle(_jeeringAnimName);

        // Replaces the stay-in-place target set earlier in this method with the spot picked by the
        // manager.
        _enemyInput.targetLocation = _jeeringSpotManager.SafeJeeringSpot(_transform, _enemy.chaseRegion, out _canSpawnSpeechBalloon);
        _enemyInput.targetFaceLocation = _playerTransform.position;
        _timer = 0;
        _activateNearPlayer.Deactivated += OnDeactivation;
    }

    public override void UpdateState() {
        // Arrival is checked on x only, within 0.1 units; an unconscious enemy never counts as
        // arrived, so it spawns no balloon and drains nothing.
        bool withinSpeechBalloonRange = Mathf.Abs(_transform.position.x - _enemyInput.targetLocation.x) < 0.1f && _consciousness.isConscious;
        if (_speechBalloon == null) {
            if (withinSpeechBalloonRange && _canSpawnSpeechBalloon) {
                // Spawn a speech balloon
                int insultIndex = UnityEngine.Random.Range(0, insults.Length);
                _speechBalloon = OnScreenBalloonManager.instance.Spawn(_transform, insults[insultIndex]);
            }
        }
        else {
            // Knocking the enemy out removes its balloon; a new one appears only once it is
            // conscious and at the spot again.
            if (!_consciousness.isConscious) {
                OnScreenBalloonManager.instance.DeSpawn(_speechBalloon);
                _speechBalloon = null;
            }
        }

        // take self-esteem from player when taunted.
        if (withinSpeechBalloonRange) {

            if (_haParticleSystem && !_haParticleSystem.isPlaying) _haParticleSystem.Play();

            // Squared lengths avoid a square root: a maxJeeringDistance of 3 is compared against
            // 9. The loss is scaled by deltaTime, so selfesteemLoss is a rate per second.
            if ((_playerTransform.position - _transform.position).sqrMagnitude < _enemy.maxJeeringDistance * _enemy.maxJeeringDistance) {
                _playerSelfEsteem.LoseSelfEsteemBullying(selfesteemLoss * Time.deltaTime);
            }
        }

        if (!_consciousness.isConscious && _haParticleSystem && _haParticleSystem.isPlaying)
            _haParticleSystem.Stop();

        if (_isPlayerStanding) {
            _timer += Time.deltaTime;
            // With the default of 1, the switch to chase comes on the first frame more than one
            // second after the player got up.
            if (_timer > timeSpentLaughingAfterPlayerGetsUp) {
                GotoState<EnemyChaseState>();
            }
        }

        _enemyInput.targetFaceLocation = _playerTransform.position;

        Debug.DrawLine(_playerTransform.position, _enemyInput.targetLocation, Color.red);
    }

    public override void ExitState() {
        // Frees this enemy's spot in the manager before the other cleanup.
        _jeeringSpotManager.ClearJeeringSpot(_transform);
        GamePlayLevel.instance.PlayerGotUpAgain -= OnPlayerGotUpAgain;
        GamePlayLevel.instance.PlayerFellDown -= OnPlayerFellOver;

        if (_animBlendBySpeed) _animBlendBySpeed.UseOriginalIdle();

        _enemyInput.speed = 1f;

        if (_speechBalloon) {
            OnScreenBalloonManager.instance.DeSpawn(_speechBalloon);
            _speechBalloon = null;
        }

        if (_haParticleSystem && _haParticleSystem.isPlaying) _haParticleSystem.Stop();

        _activateNearPlayer.Deactivated -= OnDeactivation;
    }

    void OnPlayerGotUpAgain() {
        _isPlayerStanding = true;
    }

    void OnPlayerFellOver() {
        _isPlayerStanding = false;
    }
}
