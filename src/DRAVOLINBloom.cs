/*
 * Applies an emotion-tinted bloom and vignette to the camera image, with optional rain and a small
 * lighting texture. Start sizes the work textures from the screen and device, and creates the
 * materials. Each frame, Update blends colours and bloom settings between three presets by
 * emotionstate, renders the rain texture and builds the lighting texture from the previous frame's
 * capture. OnRenderImage then takes a new downscaled capture, blurs it into a bloom texture,
 * composites it with the rain and blits the frame to its destination.
 */
using System;

using UnityEngine;
using WellFired;

public class DRAVOLINBloom : MonoBehaviour
{
	public enum Resolution { Low = 0, High = 1 }
	public enum BlurType { Standard = 0, Sgx = 1 }
	
	public Texture2D vignetteTex;
	/// <summary>
	/// Expected in 0 to 1 and clamped every Update: 0 gives the depression presets, 0.5 neutral and
	/// 1 on fire, with values in between blended.
	/// </summary>
	public float emotionstate = 0.5f;
	
	public Color colOnFireHigh = Color.red;
	public Color colOnFireLow = Color.red;
	
	public Color colNeutralHigh = Color.grey;
	public Color colNeutralLow = Color.grey;
	
	public Color colDepressionHigh = Color.blue;
	public Color colDepressionLow = Color.blue;
	
	public Color vignOnFire = Color.grey;
	public Color vignNeutral = Color.grey;
	public Color vignDepression = Color.grey;
	
	public float blurSizeX = 1.0f;
	public float blurSizeY = 1.0f;
	
	/// <summary>
	/// Start forces 1 on low-power devices; OnRenderImage treats 1 as a single blur round and any
	/// other value as two.
	/// </summary>
	[Range(1, 2)]
	public int blurIterations = 2;
	
	public BlurType lowQualityBlurType = BlurType.Sgx;
	
	/// <summary>
	/// Divides the power-of-two screen size down to the work texture size; Start sets it to 2 or 4
	/// for screens under 2048 pixels wide and to 4 or 8 otherwise, taking the larger value on
	/// low-power devices.
	/// </summary>
	private int qualityDivider;
	
	private int screenWidthCPOT;
	private int screenHeightCPOT;
	
	public bool useWeather;
	
	/// <summary>
	/// Only element 0 of each preset array is read, so each array needs at least one entry.
	/// </summary>
	public BloomSettings[] bloomOnFire;
	public BloomSettings[] bloomNeutral;
	public BloomSettings[] bloomDepressed;

	/// <summary>
	/// These three and the blur sizes are recomputed from the presets every Update, so values set
	/// in the inspector are overwritten.
	/// </summary>
	public float threshhold;
	public float intensity;
	public float intensityAlpha;
	
	private Resolution _resolution;
	public BlurType blurType;
	
	public Shader fastBloomShader;
	
	[HideInInspector]
	public Material fastBloomMaterial = null;
	
	/// <summary>
	/// Taken in OnRenderImage and held until the next frame, when Update reads it to build the
	/// lighting texture and OnRenderImage swaps it for a new one.
	/// </summary>
	[HideInInspector]
	public RenderTexture _ScaledPOTCameraCapture;
	[HideInInspector]
	public RenderTexture _RainTex;
	[HideInInspector]
	public RenderTexture _LightingTex;
	
	[HideInInspector]
	public Camera renderTexCamera;
	
	public LayerMask layerMasksLQ;
	public LayerMask layerMasksHQ;
	
	/// <summary>
	/// Returns the largest power of two not above the target, for example 1024 for 1920 and 2048
	/// for 2560; targets below 2 give 1.
	/// </summary>
	int ClosestPowerOfTwo ( int targetValue )
	{
		int result = 1;
		while (result + result <= targetValue)
		{
			result += result;
		}
		return result;
	}
	
	/// <summary>
	/// Keeps only the fractional part of each component, wrapping negatives upward: (2.3, -0.25)
	/// becomes (0.3, 0.75).
	/// </summary>
	Vector2 Vec2Frac(Vector2 vec)
	{
		vec.x -= Mathf.Floor(vec.x);
		vec.y -= Mathf.Floor(vec.y);
		return vec;
	}
	
	/// <summary>
	/// Blends a to b as x goes from 0 to 0.5, then b to c as x goes from 0.5 to 1. With a 0, b 1, c
	/// 3 and x 0.75, the first lerp reaches b and the second goes halfway to c, giving 2.
	/// </summary>
	float tweenABC(float a, float b, float c, float x)
	{
		x = Mathf.Clamp01(x);
		a = Mathf.Lerp(a,b,Mathf.Clamp01(x * 2));
		return Mathf.Lerp(a,c,Mathf.Clamp01((x * 2) - 1));
	}
	
	[HideInInspector]
	RenderTexture _RainBuffer;
	public Shader rainShader;
	public Texture texLayer1;
	public Texture texLayer2;
	public Texture texLayer3;
	Material rainMaterial;
	
	public Vector2 rainDir = new Vector2(0.1f,14.0f);
	public Vector4 rainIntensity = new Vector4(0.1f, 0.1f, 0.1f, 10.0f);
	public float layer1ScrollSpeed = 0.28f;
	public float layer2ScrollSpeed = 0.05f;
	public float layer3ScrollSpeed = 0.01f;
	
	public Vector2 vecLayer1Tile = new Vector2(1.0f, 1.0f);
	public Vector2 vecLayer2Tile = new Vector2(1.0f, 1.0f);
	public Vector2 vecLayer3Tile = new Vector2(1.0f, 1.0f);
	
	void createRainTexture()
	{
		// Each layer offset is the camera position with x negated plus rainDir times the time,
		// scaled by that layer's tile and speed and wrapped into 0 to 1.
		Vector2 vecTime = rainDir * Time.time;
		Vector2 vecCameraPosition = new Vector2( -renderTexCamera.transform.position.x, renderTexCamera.transform.position.y);
		rainMaterial.SetVector("_intensity", rainIntensity);
		rainMaterial.SetTextureScale("_texLayer1", vecLayer1Tile);
		rainMaterial.SetTextureScale("_texLayer2", vecLayer2Tile);
		rainMaterial.SetTextureScale("_texLayer3", vecLayer3Tile);
		rainMaterial.SetTextureOffset("_texLayer1", Vec2Frac(Vector2.Scale(vecCameraPosition + vecTime, vecLayer1Tile) * layer1ScrollSpeed));
		rainMaterial.SetTextureOffset("_texLayer2", Vec2Frac(Vector2.Scale(vecCameraPosition + vecTime, vecLayer2Tile) * layer2ScrollSpeed));
		rainMaterial.SetTextureOffset("_texLayer3", Vec2Frac(Vector2.Scale(vecCameraPosition + vecTime, vecLayer3Tile) * layer3ScrollSpeed));
		// Width is screenWidthCPOT / qualityDivider and height half that, so a 1024 power-of-two
		// width with divider 2 gives 512 by 256.
		int maxDim = screenWidthCPOT / qualityDivider;
		this._RainTex = RenderTexture.GetTemporary(maxDim, maxDim/2, 0, RenderTextureFormat.DefaultHDR);
		this._RainTex.filterMode = FilterMode.Bilinear;
		this._RainTex.isPowerOfTwo = true;
		this._RainTex.antiAliasing = 1;
		// The bloom material receives the rain texture here; OnRenderImage reads it in pass 6 and
		// then returns it to the pool.
		fastBloomMaterial.SetTexture("_weatherTex", _RainTex);
		rainMaterial.SetTexture("_texLayer1", texLayer1);
		rainMaterial.SetTexture("_texLayer2", texLayer2);
		rainMaterial.SetTexture("_texLayer3", texLayer3);
		Graphics.Blit(null, this._RainTex, rainMaterial, 0);
	}
	
	void createLightingTexture()
	{
		// Each size is the capture size divided by a factor chosen to land on 32, then 16, then 8
		// pixels: for a 512-wide capture, 512 / (512 / 32) is 32. Each step draws the last texture
		// with pass 1 and returns the previous one to the pool.
		RenderTexture _LightingTex4 = RenderTexture.GetTemporary(
			_ScaledPOTCameraCapture.width / ( _ScaledPOTCameraCapture.width / 32),
			_ScaledPOTCameraCapture.height / ( _ScaledPOTCameraCapture.height / 32),
			0, RenderTextureFormat.DefaultHDR);
		
		_LightingTex4.filterMode = FilterMode.Bilinear;
		_LightingTex4.isPowerOfTwo = true;
		_LightingTex4.wrapMode = TextureWrapMode.Clamp;
		_LightingTex4.antiAliasing = 1;
		
		Graphics.Blit(_ScaledPOTCameraCapture, _LightingTex4, fastBloomMaterial, 1);
		
		RenderTexture _LightingTex8 = RenderTexture.GetTemporary(
			_ScaledPOTCameraCapture.width / ( _ScaledPOTCameraCapture.width / 16),
			_ScaledPOTCameraCapture.height / ( _ScaledPOTCameraCapture.height / 16),
			0, RenderTextureFormat.DefaultHDR);
		
		_LightingTex8.filterMode = FilterMode.Bilinear;
		_LightingTex8.isPowerOfTwo = true;
		_LightingTex8.wrapMode = TextureWrapMode.Clamp;
		_LightingTex8.antiAliasing = 1;
		
		Graphics.Blit(_LightingTex4, _LightingTex8, fastBloomMaterial, 1);
		
		RenderTexture.ReleaseTemporary(_LightingTex4);
		
		_LightingTex = RenderTexture.GetTemporary(
			_ScaledPOTCameraCapture.width / ( _ScaledPOTCameraCapture.width / 8),
			_ScaledPOTCameraCapture.height / ( _ScaledPOTCameraCapture.height / 8),
			0, RenderTextureFormat.DefaultHDR);
		
		_LightingTex.filterMode = FilterMode.Bilinear;
		_LightingTex.isPowerOfTwo = true;
		_LightingTex.wrapMode = TextureWrapMode.Clamp;
		_LightingTex.antiAliasing = 1;
		
		Graphics.Blit(_LightingTex8, _LightingTex, fastBloomMaterial, 1);
		
		RenderTexture.ReleaseTemporary(_LightingTex8);
		
		// Only the smallest result is kept and published to all shaders; OnRenderImage releases
		// it.
		Shader.SetGlobalTexture( "_LightingTex", _LightingTex);
		
	}
	
	void Start ()
	{
		renderTexCamera = camera;
		
		// Example: a 1920 by 1080 screen on a device that is not low-power is Low resolution with
		// divider 2, and both sizes round down to 1024, so the capture is 512 by 512.
		_resolution = Screen.width < 2048 ? Resolution.Low : Resolution.High;
		
		int mobilePlatformSpecificTweaks = Game.isLowPowerDevice ? 2 : 1;
		
		qualityDivider = _resolution == Resolution.Low ? 2 * mobilePlatformSpecificTweaks : 4 * mobilePlatformSpecificTweaks;
		
		screenWidthCPOT = ClosestPowerOfTwo(Screen.width);
		screenHeightCPOT = ClosestPowerOfTwo(Screen.height);
		
		blurType = Game.isLowPowerDevice ? BlurType.Sgx : blurType;
		blurIterations = Game.isLowPowerDevice ? 1 : blurIterations;
		
		// Materials are created only when none is set, and the vignette texture is bound only to a
		// material made here.
		if (!fastBloomMaterial) {
			fastBloomMaterial = new Material(fastBloomShader);
			fastBloomMaterial.SetTexture("_vignetteTex", vignetteTex);
		}
		
		if (!rainMaterial) {
			rainMaterial = new Material(rainShader);
		}
	}
	
	void OnPreCull()
	{
	}

    void Update()
	{
		emotionstate = Mathf.Clamp01(emotionstate);
		
		// Two blends make a three-point curve: emotionstate 0 to 0.5 moves from depression to
		// neutral, and 0.5 to 1 moves from neutral to on fire. The result is doubled in every
		// channel, alpha included.
		Color col = Color.Lerp(colDepressionHigh, colNeutralHigh,
			Mathf.Lerp(0f, 1f, Mathf.Clamp01(emotionstate * 2f)));
		
		col = Color.Lerp(col, colOnFireHigh,
			Mathf.Lerp(0f, 1f, Mathf.Clamp01(emotionstate * 2f - 1f))) * new Color(2,2,2,2);
		
		fastBloomMaterial.SetVector("_emStateColorHigh", col);
		
		Color colLow = Color.Lerp(colDepressionLow, colNeutralLow,
			Mathf.Lerp(0f, 1f, Mathf.Clamp01(emotionstate * 2f)));
		
		colLow = Color.Lerp(colLow, colOnFireLow,
			Mathf.Lerp(0f, 1f, Mathf.Clamp01(emotionstate * 2f - 1f))) * new Color(2,2,2,2);

		fastBloomMaterial.SetVector("_emStateColorLow", colLow);
		
		threshhold = tweenABC(bloomDepressed[0].threshhold, bloomNeutral[0].threshhold, bloomOnFire[0].threshhold, emotionstate);
		intensity = tweenABC(bloomDepressed[0].intensity, bloomNeutral[0].intensity, bloomOnFire[0].intensity, emotionstate);
		intensityAlpha = tweenABC(bloomDepressed[0].intensityAlpha, bloomNeutral[0].intensityAlpha, bloomOnFire[0].intensityAlpha, emotionstate);
		
		blurSizeX = tweenABC(bloomDepressed[0].blurSizeX, bloomNeutral[0].blurSizeX, bloomOnFire[0].blurSizeX, emotionstate);
		blurSizeY = tweenABC(bloomDepressed[0].blurSizeY, bloomNeutral[0].blurSizeY, bloomOnFire[0].blurSizeY, emotionstate);
		
		threshhold = Mathf.Clamp(threshhold, 0f, 1.5f);
		intensity = Mathf.Clamp(intensity, 0f, 2.5f);
		intensityAlpha = Mathf.Clamp(intensityAlpha, 0f, 2.5f);
		
		blurSizeX = Mathf.Clamp(blurSizeX, 0.25f, 5.5f);
		blurSizeY = Mathf.Clamp(blurSizeY, 0.25f, 5.5f); 

		Color vigncol = Color.Lerp(vignDepression, vignNeutral,
			Mathf.Lerp(0f, 1f, Mathf.Clamp01(emotionstate * 2f)));
		
		// The vignette colour is doubled in RGB only; its alpha stays as blended.
		vigncol = Color.Lerp(vigncol, vignOnFire,
			Mathf.Lerp(0f, 1f, Mathf.Clamp01(emotionstate * 2f - 1f))) * new Color(2,2,2,1);
		
		fastBloomMaterial.SetVector("_emStateColorHigh", col);
		fastBloomMaterial.SetColor("_vignetteBlend", vigncol);

		
		if(useWeather)
		{
			createRainTexture();
		}
		
		// The capture is made only in OnRenderImage, so on the first frame there is nothing to
		// build the lighting texture from.
		if(_ScaledPOTCameraCapture)
		{
			createLightingTexture();
		}
		
		
	}
	
	
	void OnRenderImage (RenderTexture src, RenderTexture dest)
	{
		// The lighting texture from this frame's Update goes back to the pool before new
		// temporaries are taken; the next Update rebuilds it.
		if(_LightingTex)
		{
			RenderTexture.ReleaseTemporary(_LightingTex);
			_LightingTex = null;
		}

		// Blur sizes are halved on Low resolution.
		float blurScaler = _resolution == Resolution.Low ? 0.5f : 1.0f;

		// x is an integer ratio of the screen width to the power-of-two width over half the
		// divider: 1920 / (1024 / 1) gives 1. The other components carry intensityAlpha,
		// threshhold and intensity.
		fastBloomMaterial.SetVector ("_Parameter", new Vector4 (Screen.width / ( screenWidthCPOT / (qualityDivider/2)), intensityAlpha, threshhold, intensity));
		
		if(_ScaledPOTCameraCapture) RenderTexture.ReleaseTemporary(_ScaledPOTCameraCapture);
		
		_ScaledPOTCameraCapture = RenderTexture.GetTemporary(screenWidthCPOT / qualityDivider, screenHeightCPOT / qualityDivider, 0, RenderTextureFormat.DefaultHDR);
		_ScaledPOTCameraCapture.filterMode = FilterMode.Bilinear;
		_ScaledPOTCameraCapture.isPowerOfTwo = true;
		_ScaledPOTCameraCapture.wrapMode = TextureWrapMode.Clamp;
		
		Graphics.Blit(src, _ScaledPOTCameraCapture, fastBloomMaterial, 1);
		
		RenderTexture _BloomTex = RenderTexture.GetTemporary(_ScaledPOTCameraCapture.width, _ScaledPOTCameraCapture.height, 0, RenderTextureFormat.DefaultHDR);
		
		_BloomTex.filterMode = FilterMode.Bilinear;
		_BloomTex.isPowerOfTwo = true;
		_BloomTex.wrapMode = TextureWrapMode.Clamp;
		_BloomTex.antiAliasing = 1;
		
		// Standard blur uses passes 2 and 3, Sgx passes 4 and 5.
		int blurOffset = blurType == BlurType.Standard ? 0 : 2;
		
		if(blurIterations == 1)
		{
			RenderTexture rtDown4 = RenderTexture.GetTemporary(_ScaledPOTCameraCapture.width, _ScaledPOTCameraCapture.height, 0, RenderTextureFormat.DefaultHDR);
			rtDown4.filterMode = FilterMode.Bilinear;
			rtDown4.isPowerOfTwo = true;
			rtDown4.wrapMode = TextureWrapMode.Clamp;
			rtDown4.antiAliasing = 1;
			
			fastBloomMaterial.SetVector ("_BlurSize", new Vector4(blurSizeX * blurScaler, blurSizeY * blurScaler, 0.0f, 0.0f));
			
			Graphics.Blit (_ScaledPOTCameraCapture, rtDown4, fastBloomMaterial, 2 + blurOffset);
			Graphics.Blit (rtDown4, _BloomTex, fastBloomMaterial, 3 + blurOffset);
			
			RenderTexture.ReleaseTemporary(rtDown4);

		}else{
			// The two-round path repeats the pass pair with the second round 1.5 times wider,
			// freeing each intermediate once it has been read.
			RenderTexture rtDown4 = RenderTexture.GetTemporary(_ScaledPOTCameraCapture.width, _ScaledPOTCameraCapture.height, 0, RenderTextureFormat.DefaultHDR);
			rtDown4.filterMode = FilterMode.Bilinear;
			rtDown4.isPowerOfTwo = true;
			rtDown4.wrapMode = TextureWrapMode.Clamp;
			rtDown4.antiAliasing = 1;
			
			fastBloomMaterial.SetVector ("_BlurSize", new Vector4(blurSizeX * blurScaler, blurSizeY * blurScaler, 0.0f, 0.0f));
			
			Graphics.Blit (_ScaledPOTCameraCapture, rtDown4, fastBloomMaterial, 2 + blurOffset);
			
			RenderTexture rtDown4b = RenderTexture.GetTemporary(_ScaledPOTCameraCapture.width, _ScaledPOTCameraCapture.height, 0, RenderTextureFormat.DefaultHDR);
			rtDown4b.filterMode = FilterMode.Bilinear;
			rtDown4b.isPowerOfTwo = true;
			rtDown4b.wrapMode = TextureWrapMode.Clamp;
			rtDown4b.antiAliasing = 1;
			
			Graphics.Blit (rtDown4, rtDown4b, fastBloomMaterial, 3 + blurOffset);
			
			RenderTexture.ReleaseTemporary(rtDown4);
			
			rtDown4 = RenderTexture.GetTemporary(_ScaledPOTCameraCapture.width, _ScaledPOTCameraCapture.height, 0, RenderTextureFormat.DefaultHDR);
			rtDown4.filterMode = FilterMode.Bilinear;
			rtDown4.isPowerOfTwo = true;
			rtDown4.wrapMode = TextureWrapMode.Clamp;
			rtDown4.antiAliasing = 1;
			
			fastBloomMaterial.SetVector ("_BlurSize", new Vector4(blurSizeX * blurScaler * 1.5f, blurSizeY * blurScaler * 1.5f, 0.0f, 0.0f));
			
			Graphics.Blit (rtDown4b, rtDown4, fastBloomMaterial, 2 + blurOffset);
			
			RenderTexture.ReleaseTemporary(rtDown4b);

			Graphics.Blit (rtDown4, _BloomTex, fastBloomMaterial, 3 + blurOffset);
			
			RenderTexture.ReleaseTemporary(rtDown4);
		}
		
		RenderTexture rt = RenderTexture.GetTemporary(screenWidthCPOT / qualityDivider, screenHeightCPOT / qualityDivider, 0, RenderTextureFormat.DefaultHDR);
		rt.filterMode = FilterMode.Bilinear;
		rt.isPowerOfTwo = true;
		rt.wrapMode = TextureWrapMode.Clamp;
		rt.antiAliasing = 1;
		
		// The composite target is bound as _Bloom for the final pass before pass 6 or 7 fills it.
		fastBloomMaterial.SetTexture ("_Bloom", rt);
		
		Shader.SetGlobalTexture( "_CaptureTexScaled", _ScaledPOTCameraCapture);
		
		// With weather on, pass 6 is used and the rain texture Update made this frame is released
		// right after.
		if(useWeather)
		{
			Graphics.Blit (_BloomTex, rt, fastBloomMaterial, 6);
			RenderTexture.ReleaseTemporary(_RainTex);
			_RainTex = null;
		}else{
			Graphics.Blit (_BloomTex, rt, fastBloomMaterial, 7);
		}
		
		RenderTexture.ReleaseTemporary(_BloomTex);
		
		Graphics.Blit (src, dest, fastBloomMaterial, 0);
		
		RenderTexture.ReleaseTemporary(rt);
		
	}

	void OnDisable ()
	{
		// The textures still held go back to the temporary pool; the fields are cleared so none is
		// returned twice. Enabling again builds them anew from the next frame.
		if(_RainTex) RenderTexture.ReleaseTemporary(_RainTex);
		if(_LightingTex) RenderTexture.ReleaseTemporary(_LightingTex);
		if(_ScaledPOTCameraCapture) RenderTexture.ReleaseTemporary(_ScaledPOTCameraCapture);
		_RainTex = _LightingTex = _ScaledPOTCameraCapture = null;
	}

	// The materials Start made go with this component.
	void OnDestroy ()
	{
		if(fastBloomMaterial) Destroy(fastBloomMaterial);
		if(rainMaterial) Destroy(rainMaterial);
	}
}
