/*
 * Renders three scrolling rain layers into a render texture once per frame in LateUpdate, moving
 * them with the main camera and with time. Start sets up the material and, if no buffer is
 * assigned, creates a 256 by 256 HDR one. OnDisable frees the buffer's GPU memory and OnDestroy
 * removes the material.
 */
using UnityEngine;

public class RainEffect : MonoBehaviour
{
    public RenderTexture rainBuffer;

	public Shader rainShader;

	public Texture texLayer1;
	public Texture texLayer2;
	public Texture texLayer3;

	Transform targetCameraTransform;
	Material rainMaterial;

	public Vector2 rainDir = new Vector2(0.1f,14.0f);
	public Vector4 rainIntensity = new Vector4(0.1f, 0.1f, 0.1f, 10.0f);
	public float layer1ScrollSpeed = 0.28f;
	public float layer2ScrollSpeed = 0.05f;
	public float layer3ScrollSpeed = 0.01f;

	public Vector2 vecLayer1Tile = new Vector2(1.0f, 1.0f);
	public Vector2 vecLayer2Tile = new Vector2(1.0f, 1.0f);
	public Vector2 vecLayer3Tile = new Vector2(1.0f, 1.0f);

	Vector2 Vec2Frac(Vector2 vec)
	{
		vec.x -= Mathf.Floor(vec.x);
		vec.y -= Mathf.Floor(vec.y);
		return vec;
	}

	void Start()
	{
		// On low-power devices the component turns itself off before creating anything, so
		// LateUpdate never runs.
		if(Game.isLowPowerDevice)
		{
			this.enabled = false;
			return;
		}
            
		targetCameraTransform = Camera.main.transform;
		rainMaterial = new Material(rainShader);
		rainMaterial.SetTexture("_texLayer1", texLayer1);
		rainMaterial.SetTexture("_texLayer2", texLayer2);
		rainMaterial.SetTexture("_texLayer3", texLayer3);

		if (!rainBuffer)
		{
			rainBuffer = new RenderTexture(256, 256, 0, RenderTextureFormat.DefaultHDR);
			rainBuffer.filterMode = FilterMode.Bilinear;
		}
	}

	void LateUpdate()
	{
		Vector2 vecTime = rainDir * Time.time;
		Vector2 vecCameraPosition = new Vector2( -targetCameraTransform.position.x, targetCameraTransform.position.y);
		
		rainMaterial.SetVector("_intensity", rainIntensity);
		rainMaterial.SetTextureScale("_texLayer1", vecLayer1Tile);
		rainMaterial.SetTextureScale("_texLayer2", vecLayer2Tile);
		rainMaterial.SetTextureScale("_texLayer3", vecLayer3Tile);
		// Example: a camera at (3, 0), time 1, the default rainDir, tile 1 and speed 0.28 give
		// (-2.9, 14) times 0.28, which is (-0.812, 3.92) and wraps to (0.188, 0.92).
		rainMaterial.SetTextureOffset("_texLayer1", Vec2Frac(Vector2.Scale(vecCameraPosition + vecTime, vecLayer1Tile) * layer1ScrollSpeed));
		rainMaterial.SetTextureOffset("_texLayer2", Vec2Frac(Vector2.Scale(vecCameraPosition + vecTime, vecLayer2Tile) * layer2ScrollSpeed));
		rainMaterial.SetTextureOffset("_texLayer3", Vec2Frac(Vector2.Scale(vecCameraPosition + vecTime, vecLayer3Tile) * layer3ScrollSpeed));

		// The old contents are discarded since the blit overwrites the whole buffer.
		rainBuffer.DiscardContents();
		Graphics.Blit(null, rainBuffer, rainMaterial, 0);
	}

	void OnDisable ()
	{
		if (rainBuffer) rainBuffer.Release();
	}

	void OnDestroy ()
	{
		if (rainMaterial) Destroy(rainMaterial);
	}
}
