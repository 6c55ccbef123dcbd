/*
 * Tracks the player's self-esteem as a value clamped to 0..selfEsteemMax. Sprinting, long jumps
 * that end in a good landing, and hits dealt raise it, while damage and bullying lower it. The
 * value drives the HUD, a bloom vignette and an on-fire state. Awake subscribes to movement-state,
 * damage and wall-jump events on this object. Start wires up the attack hitboxes and fetches the
 * rigidbody, HUD and bloom from GamePlayLevel, all of which Update needs. Each frame updates the
 * sprint state, then the fire state, then the tweened display.
 */
using UnityEngine;
using System.Collections;
using System;

[AddComponentMenu("Scripts/Characters/Player/Self Esteem")]
public class SelfEsteem : MonoBehaviour
{
    #region Publics
	
	public float startingSelfEsteem;
	public float selfEsteemMax = 100;
	public float onFireSpeed = 9;
	public float minimumOnFireTime = 4;
	public float timeUntilOnFireLoss = 2;
	public float minSelfEsteemChange = 5;
	public float airTimeSelfEsteemGain = 2;
	public float crouchAttackSelfEsteenGain = 1;
	public float airAttackSelfEsteemGain = .5f;
	public float sprintTimeSelfEsteemGain = 2;

	public float timeUntilNotSprinting = .5f;

	public float caughtOnFireFxDuration = .25f;

	public Color caughtOnFireVignetteColor = Color.red;

	public float minimumAirTime = 1;
	public float minimumRunSpeed = 5;
	public float minimumAirSprintSpeed = 3;
	public float minimumRunTime = 2;

	public float selfEsteemDecay = 1; //points loss per second

	public float timeInvulnerableAfterDepressionRecovery = 5; //seconds
	public float selfEsteemAfterDepressionRecovery = 20;

	public float minAirDistance = 7;
	public float wallJumpBonusDistance = 2;

    #endregion //Publics

	private bool _landedWell = true;
	
	/// <summary>
	/// This buffer holds positions sampled once per frame while airborne. Sampling stops at 999
	/// entries, so a very long flight is measured only over its first part.
	/// </summary>
	private Vector3[] _airPositions = new Vector3[1000];

	private DRAVOLINBloom _dravolinBloom;


	public event Action CaughtOnFire;
	public event Action LostHerFire;
	
	public event Action StartedSprinting;
	public event Action StoppedSprinting;

	private float _value;

	public float valueTweenSpeed = 5;

	public float value
	{
		get
		{
			return _value;
		}
		set
		{
			// Out-of-range writes are clamped, so with the default max of 100, a write of 150
			// stores 100 and a write of -5 stores 0.
			_value = Mathf.Clamp(value,0,selfEsteemMax);
		}
	}

	public bool isInvulnerable { get; private set; }
	
	private GroundMovement _ground;
	private AirMovement _air;
	private EdgeClimbMovement _edgeClimbMovement;
	private FallingSplatMovement _fallingSplatMovement;
	private FallingRecoveryMovement _fallingRecoveryMovement;
	private CrouchSlideMovement _crouchSlideMovement;
	private AirAttackMovement _airAttackMovement;
	
	private SelfEsteemHuD _hud;
	
	private float _originalGroundSpeed;
	
	private float _loseSelfEsteemBullyingCache;
	private float _gainSelfEsteemRunningCache;
	
	private float _airTime;

	private bool _isInAir;

	private bool _isSprinting;

	private float _timeNotSprinting;
	private float _timeSprinting;

	private Rigidbody _playerRigidbody;
	private bool _isOnFire;

	private Transform _transform;

	private int _airPositionIndex;

	private float _airDistanceBonus;

	private WallJumpTransition _wallJump;

	private float _displayValue;

	private float _timeSpentOnFire;

	void Awake()
	{
		_transform = transform;

		// The display value is a 0..1 fraction, matching what UpdateSelfEsteemDisplay tweens
		// toward.
		_displayValue = startingSelfEsteem/selfEsteemMax;

		value = startingSelfEsteem;

		_ground = GetComponent<GroundMovement>();
		_originalGroundSpeed = _ground.speed;

		_air = GetComponent<AirMovement>();

		_fallingSplatMovement = GetComponent<FallingSplatMovement>();

		_fallingRecoveryMovement = GetComponent<FallingRecoveryMovement>();

		_airAttackMovement = GetComponent<AirAttackMovement>();

		_edgeClimbMovement = GetComponent<EdgeClimbMovement>();

		_crouchSlideMovement = GetComponent<CrouchSlideMovement>();

		// Ground, falling recovery and edge climbing count as good landings, while a splat counts
		// as a bad one, which cancels the jump reward.
		_ground.EnteredState += OnLandedSafely;

		_fallingSplatMovement.EnteredState += OnLandedBadly;

		_fallingRecoveryMovement.EnteredState += OnLandedSafely;
		
		_edgeClimbMovement.EnteredState += OnLandedSafely;

		_air.EnteredState += OnEnteredAirState;

		var allHandleDamagesInChildren = GetComponentsInChildren<HandleDamage>();

		// Damage taken by any HandleDamage on this object or its children lowers self-esteem.
		foreach(var handleDamage in allHandleDamagesInChildren)
			handleDamage.TookDamage += OnTookDamage;

		_wallJump = GetComponent<WallJumpTransition>();

		_wallJump.WallJumped += OnWallJumped;
	}

	// Use this for initialization
	void Start () 
	{
		_crouchSlideMovement.crouchSlideSendDamage.HitSomeone += OnCrouchAttacked;

		if(_airAttackMovement)
			_airAttackMovement.airAttackHitbox.HitSomeone += OnAirAttacked;

		_playerRigidbody = GamePlayLevel.instance.playerCharacter.gameObject.GetOrSpawnComponent<Rigidbody>();

		_hud = GamePlayLevel.instance.selfEsteemHud;
		_dravolinBloom = GamePlayLevel.instance.gameCamera.GetComponent<DRAVOLINBloom>();
	}

	public void LoseSelfEsteemBullying(float amount)
	{
		if(!isInvulnerable)
		{
			_loseSelfEsteemBullyingCache += amount;
			
			// Small hits build up until their total passes minSelfEsteemChange and then apply all
			// at once; the HUD shows that total.
			if(_loseSelfEsteemBullyingCache > minSelfEsteemChange)
			{
				value -= _loseSelfEsteemBullyingCache;
				_hud.ShowSelfEsteemLossBullying(_loseSelfEsteemBullyingCache);
				_loseSelfEsteemBullyingCache = 0;
			}
		}
	}
	
	public void LoseSelfEsteemCombat(float amount)
	{
		// Combat loss applies at once, unlike bullying. It is skipped when the value is already
		// zero.
		if(!isInvulnerable && value > 0)
		{
			value -= amount;
			_hud.ShowSelfEsteemLossCombat(amount);
		}
	}

	public void LoseSelfEsteemThroughOwnStupidity(float amount)
	{

	}
	
	public void GainSelfEsteemAthletic(float amount, bool hasEmphasis)
	{
		value += amount;
		
		_hud.ShowSelfEsteemGainAthletic(amount,hasEmphasis);
	}
	
	public void GainSelfEsteemCombat(float amount)
	{
		value += amount;
		
		_hud.ShowSelfEsteemGainCombat(amount);
	}
	
	public void CatchOnFire()
	{
		// This only fills the meter. The next UpdateOnFire sees the maximum and starts the fire
		// state.
		value = selfEsteemMax;
	}
	
	public void Reset()
	{
		value = startingSelfEsteem;
	}
	
	public void RecoverFromDepression()
	{
		value = selfEsteemAfterDepressionRecovery;
		// This gives timeInvulnerableAfterDepressionRecovery seconds of invulnerability and, after
		// a one-second wait, a vignette flash.
		StartCoroutine(UpdateInvulnerability());

		StartCoroutine(OnRecoverFromDepressionCoroutine());
	}

	// Update is called once per frame
	void Update () 
	{
		if(Input.GetKeyDown(KeyCode.O))
		{
			// Pressing O fills the meter.
			value = selfEsteemMax;
		}

		UpdateSprint();
		UpdateOnFire();
		UpdateSelfEsteemDisplay();
	}

	void UpdateSprint()
	{
		// While sprinting, only slow frames on the ground count toward stopping, so airborne
		// frames keep the sprint alive. When not sprinting, frames above minimumRunSpeed
		// accumulate until minimumRunTime is passed and the sprint starts, and any slow frame
		// resets that count.
		if(_isSprinting)
		{
			var speedAboveThreshold = Mathf.Abs(_playerRigidbody.velocity.x) > minimumRunSpeed;
			if(!speedAboveThreshold && !_isInAir)
			{
				_timeNotSprinting += Time.deltaTime;
				if(_timeNotSprinting > timeUntilNotSprinting)
				{
					_isSprinting = false;
					// Gains banked but not yet paid out are dropped when the sprint stops.
					_gainSelfEsteemRunningCache = 0;
					if(StoppedSprinting != null) StoppedSprinting();

					_timeSprinting = 0;
				}
			}
			else 
			{
				_timeNotSprinting = 0;
				_timeSprinting += Time.deltaTime;

				if(_timeSprinting > minimumRunTime)
				{
					// Gains are paid out in batches. With sprintTimeSelfEsteemGain 2 and
					// minSelfEsteemChange 5, the running cache passes 5 after about 2.5 s of
					// sprinting and is added in one step.
					_gainSelfEsteemRunningCache += Time.deltaTime * sprintTimeSelfEsteemGain;
					if(_gainSelfEsteemRunningCache > minSelfEsteemChange)
					{
						value += _gainSelfEsteemRunningCache;
						_gainSelfEsteemRunningCache = 0;
					}
				}
			}
		}
		else if(Mathf.Abs(_playerRigidbody.velocity.x) > minimumRunSpeed)
		{
			_timeSprinting += Time.deltaTime;
			if(_timeSprinting > minimumRunTime)
			{
				_timeNotSprinting = 0;
				_isSprinting = true;
				if(StartedSprinting != null) StartedSprinting();
			}
		}
		else
		{
			_timeSprinting = 0;
		}
	}

	void UpdateOnFire()
	{
		if(_isOnFire)
		{
			_timeSpentOnFire += Time.deltaTime;
			// After the minimum burn time, fire ends when the meter drops below max or the sprint
			// stops.
			if(_timeSpentOnFire > minimumOnFireTime)
			{
				if(value < selfEsteemMax)
				{
					_isOnFire = false;
					OnLoseHerFire();
				}
				else if(!_isSprinting)
				{
					_isOnFire = false;
					OnLoseHerFire();
				}
			}
		}

		// The exact comparison works because the setter clamps to selfEsteemMax. Losing fire just
		// above resets the value to startingSelfEsteem, so fire does not restart in the same frame
		// unless that value equals the maximum.
		if(!_isOnFire && value == selfEsteemMax)
		{
			//catch on fire!
			_isOnFire = true;
			OnCatchOnFire();
		}
	}

	IEnumerator UpdateInvulnerability()
	{
		isInvulnerable = true;
		yield return new WaitForSeconds(timeInvulnerableAfterDepressionRecovery);
		isInvulnerable = false;
	}
	
	/// <summary>
	/// This loops once per frame while _isInAir is true, so at least one position is sampled. After
	/// landing well, it takes the diagonal of the bounding box of the sampled path, adds the
	/// wall-jump bonus and, above minAirDistance, awards the gain. For example, a path spanning 6
	/// in x and 8 in y gives 10, one wall jump adds 2 to make 12, and with the default gain of 2
	/// that awards 24.
	/// </summary>
	IEnumerator UpdateAirTime()
	{
		_isInAir = true;
		
		_airTime = 0;

		while(_isInAir)
		{
			_airTime += Time.deltaTime;

			if(_airPositionIndex < _airPositions.Length - 1)
			{
				_airPositions[_airPositionIndex] = _transform.position;
				_airPositionIndex++;
			}

			yield return null;
		}
		
		if(_landedWell)
		{
			var minX = _airPositions[0].x;
			var maxX = minX;
			var minY = _airPositions[0].y;
			var maxY = minY;

			for(var i = 0; i < _airPositionIndex; i++)
			{
				minX = _airPositions[i].x < minX ? _airPositions[i].x : minX;
				maxX = _airPositions[i].x > maxX ? _airPositions[i].x : maxX;
				minY = _airPositions[i].y < minY ? _airPositions[i].y : minY;
				maxY = _airPositions[i].y > maxY ? _airPositions[i].y : maxY;
			}

			// The differences are negative, but the magnitude is the same as for max minus min.
			var airDistance = new Vector3(minX - maxX, minY - maxY, 0).magnitude;

			airDistance += _airDistanceBonus;

			if(airDistance > minAirDistance)
			{
				GainSelfEsteemAthletic(airDistance * airTimeSelfEsteemGain,true);
			}
		}

		// Clearing also happens on the next air entry.
		for(var i = 0; i < _airPositions.Length; i++)
		{
			_airPositions[i] = Vector3.zero;	
		}
		
		_airPositionIndex = 0;
		_airDistanceBonus = 0;
		_airTime = 0;
	}

	void UpdateSelfEsteemDisplay()
	{
		// The display moves toward value/selfEsteemMax at valueTweenSpeed per second. With the
		// default 5, a full swing from 0 to 1 takes 0.2 s.
		_displayValue = Mathf.MoveTowards(_displayValue,value/selfEsteemMax,valueTweenSpeed * Time.deltaTime);

		_dravolinBloom.emotionstate = _displayValue;

		GamePlayLevel.instance.selfEsteemHud.UpdateHud(_displayValue);
	}

	void OnCatchOnFire()
	{
		StartCoroutine(OnCatchOnFireCoroutine());

		_ground.speed = onFireSpeed;
		// Forcing the sprint flag keeps UpdateOnFire's not-sprinting check from ending the fire as
		// soon as minimumOnFireTime passes.
		_isSprinting = true;
		
		if(CaughtOnFire != null) CaughtOnFire();
	}
	/// <summary>
	/// The vignette blends to caughtOnFireVignetteColor and then back, each half lasting
	/// caughtOnFireFxDuration. The clamp makes the final step land exactly on 1.
	/// </summary>
	IEnumerator OnCatchOnFireCoroutine()
	{
		var time = 0f;

		var startColour = _dravolinBloom.vignOnFire;

		while(time < caughtOnFireFxDuration)
		{
			time += Time.deltaTime;
			time = Mathf.Clamp(time,0,caughtOnFireFxDuration);
			_dravolinBloom.vignOnFire = Color.Lerp(startColour,caughtOnFireVignetteColor,time/caughtOnFireFxDuration);
			yield return null;
		}

		time = 0;

		while(time < caughtOnFireFxDuration)
		{
			time += Time.deltaTime;
			time = Mathf.Clamp(time,0,caughtOnFireFxDuration);
			_dravolinBloom.vignOnFire = Color.Lerp(caughtOnFireVignetteColor,startColour,time/caughtOnFireFxDuration);
			yield return null;
		}
	}

	IEnumerator OnRecoverFromDepressionCoroutine()
	{
		// Waits a second before the flash, which uses the same duration and colour as the on-fire
		// effect but on the neutral vignette.
		yield return new WaitForSeconds(1f);
		var time = 0f;
		
		var startColour = _dravolinBloom.vignNeutral;
		
		while(time < caughtOnFireFxDuration)
		{
			time += Time.deltaTime;
			time = Mathf.Clamp(time,0,caughtOnFireFxDuration);
			_dravolinBloom.vignNeutral = Color.Lerp(startColour,caughtOnFireVignetteColor,time/caughtOnFireFxDuration);
			yield return null;
		}
		
		time = 0;
		
		while(time < caughtOnFireFxDuration)
		{
			time += Time.deltaTime;
			time = Mathf.Clamp(time,0,caughtOnFireFxDuration);
			_dravolinBloom.vignNeutral = Color.Lerp(caughtOnFireVignetteColor,startColour,time/caughtOnFireFxDuration);
			yield return null;
		}
	}

	void OnLoseHerFire()
	{
		_ground.speed = _originalGroundSpeed;
		// Losing fire drops the meter all the way to startingSelfEsteem, not just below the
		// maximum.
		value = startingSelfEsteem;
		_timeSpentOnFire = 0;

		if(LostHerFire != null) LostHerFire();
	}
	
	void OnEnteredAirState()
	{
		// Entering air again before landing keeps the running air time.
		if(_isInAir)
			return;

		// Wipes samples from the previous jump so that the bounding box starts fresh.
		for(var i = 0; i < _airPositions.Length; i++)
		{
			_airPositions[i] = Vector3.zero;	
		}
		
		_airPositionIndex = 0;
		_airDistanceBonus = 0;

		_isInAir = true;
		StartCoroutine(UpdateAirTime());
	}
	
	void OnLandedSafely()
	{
		_isInAir = false;
		_landedWell = true;
	}

	void OnLandedBadly()
	{
		_isInAir = false;
		_landedWell = false;
	}

	void OnTookDamage(DamageInfo damageInfo)
	{
		LoseSelfEsteemCombat(damageInfo.damage);
	}
	
	void OnCrouchAttacked()
	{
		GainSelfEsteemCombat(crouchAttackSelfEsteenGain);
	}
	
	void OnAirAttacked()
	{
		GainSelfEsteemCombat(airAttackSelfEsteemGain);
	}
	
	void OnWallJumped()
	{
		// The bonus adds up for each wall jump in the current airborne stretch and is reset on the
		// next air entry and after landing.
		_airDistanceBonus += wallJumpBonusDistance;
	}

	void OnDestroy()
	{
		_wallJump.WallJumped -= OnWallJumped;
	}
}
