using UnityEngine;

namespace Assets.Scripts.BattleArea {
  public class CloudObject : MonoBehaviour {
    public SpriteRenderer spriteRenderer;

    private float PixelValue { get { return 0f; } }
    public Vector3 mov = Vector3.one;

    private void LateUpdate() {
      // The cloud moves by -mov per second, with the default of one unit per axis.
      transform.position -= mov * Time.deltaTime;
    }
  }
}
