/*
 * Shakes the UI camera with a random jitter that fades over shakeTime seconds, then puts the
 * camera back. The static shakeCamera finds or adds this component on UICamera.mainCamera, and
 * Update moves the camera each frame.
 */
using UnityEngine;
using System.Collections;

public class slot_shakeCamera : MonoBehaviour {

	public float shakeTime = 0.5f;//震動時間
	public float shakeRange = 10f;//震動幅度
	private static slot_shakeCamera instance;
	private float timer = 0;
	private Vector3 originPosition;

	void Awake () {
		instance = this;
	}
	void OnDestroy () {
		if (instance == this) {
			instance = null;
		}
	}
	//震動UI攝像機
	public static void shakeCamera () {
		if (instance == null) {
			Camera cam = UICamera.mainCamera;
			if (cam == null) {
				return;
			}
			instance = cam.GetComponent<slot_shakeCamera>();
			if (instance == null) {
				instance = cam.gameObject.AddComponent<slot_shakeCamera>();
			}
		}
		instance.shake ();
	}
	void shake () {
		// Only a shake that starts from rest records the position, so a new shake during a running
		// one just restarts the timer and keeps the true rest position.
		if (timer <= 0) {
			originPosition = transform.localPosition;
		}
		timer = shakeTime;
	}
	void Update () {
		if (timer <= 0) {
			return;
		}
		timer -= Time.deltaTime;
		if (timer <= 0) {
			transform.localPosition = originPosition;
			return;
		}
		float range = shakeRange * timer / shakeTime;//越來越弱
		transform.localPosition = originPosition + new Vector3 (Random.Range (-100, 101) * range / 100f, Random.Range (-100, 101) * range / 100f, 0);
	}
}
