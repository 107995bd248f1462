/*
 * Shakes the camera by adding a random offset in each LateUpdate on top of the position that
 * Update resets, so offsets never pile up across frames. The reset is skipped while
 * CameraZoom.running, leaving the zoom tween in control.
 */
using UnityEngine;

namespace Assets.Scripts.CameraScripts {
  public class ScreenShakeController : MonoBehaviour {
    private static ScreenShakeController instance;

    private float shakeTimeRemaining, shakePower, shakeFadeTime;
    [SerializeField] private Vector3 startPosition;
    private void Start() {
      instance = this;
    }
    private void Update() {
      if(!CameraZoom.running) {
        transform.position = startPosition;
      }
    }
    private void LateUpdate() {
      if(shakeTimeRemaining > 0) {
        shakeTimeRemaining -= Time.deltaTime;
        float xAmount = Random.Range(-1f, 1f) * shakePower;
        float yAmount = Random.Range(-1f, 1f) * shakePower;
        transform.position += new Vector3(xAmount, yAmount, 0);
        shakePower = Mathf.MoveTowards(shakePower, 0, shakeFadeTime * Time.deltaTime);
      }
    }

    public static void StartShake(float lenght, float power) {
      instance.shakeTimeRemaining = lenght;
      instance.shakePower = power;
      // Power fades linearly to zero over the duration: length 0.5 and power 0.2 give a fade of
      // 0.4 per second.
      instance.shakeFadeTime = power / lenght;
    }
  }
}
