/*
 * Jitters the main camera's local position randomly each frame while shakeDuration stays positive,
 * then holds it at the position saved on enable.
 */
using UnityEngine;
using Firebase.Analytics;

/// <summary>
/// Camera shake effect
/// </summary>
public class CameraShake : MonoBehaviour
{
	public Transform camTransform;
	public float shakeDuration;
	public float shakeAmount = 0.7f;
	public float decreaseFactor = 1f;

	Vector3 originalPos;

	void Awake()
	{
		camTransform = Camera.main.transform;
	}

	void OnEnable()
	{
		originalPos = camTransform.localPosition;
	}

	void Update()
	{
		if (shakeDuration > 0)
		{
			camTransform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;
			// With decreaseFactor 1, a shakeDuration of 0.5 ends after about half a second.
			shakeDuration -= Time.deltaTime * decreaseFactor;
		}
		else
		{
			shakeDuration = 0f;
			camTransform.localPosition = originalPos;
		}
	}
}
