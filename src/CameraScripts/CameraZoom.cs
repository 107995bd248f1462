/*
 * Zooms a pixel-perfect camera by stepping assetsPPU one unit per frame between startPPU and
 * finalPPU, while a DOTween move carries the camera to a position over zoomDuration. StartZoom is
 * gated on the player's cameraZoom setting. EndZoom steps back down and returns the camera to the
 * origin. The static running flag, read by ScreenShakeController, is cleared one frame after the
 * return move completes.
 */
using Assets.Scripts.Controllers;
using DG.Tweening;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.U2D;

namespace Assets.Scripts.CameraScripts {

  public class CameraZoom : MonoBehaviour {
    public static CameraZoom instance;
    public static bool running;
    public PixelPerfectCamera pixelPerfectCamera;
    [SerializeField] private int finalPPU = 32;
    [SerializeField] private int startPPU = 16;
    [SerializeField] private int currentPPU = 16;
    [SerializeField] private float zoomDuration = 0.75f;
    private void Start() {
      instance = this;
    }

    public static async void StartZoom(Vector3 finalPosition) {
      PlayerSettingsController.playerSettings.cameraZoom = false;
      if(PlayerSettingsController.playerSettings.cameraZoom == false) { return; }
      running = true;
      instance.IncreansePPU();
      // The target height is forced to 1, whatever y the caller passed.
      finalPosition.y = 1f;
      await instance.MoveToPosition(finalPosition);
    }
    public static async void EndZoom() {
      instance.DecreansePPU();
      await instance.MoveToPosition(Vector3.zero);
      await Task.Yield();
      running = false;
    }
    /// <summary>
    /// Runs unawaited alongside the move. Going from 16 to 32 takes 16 frames, one increment per
    /// yield.
    /// </summary>
    private async void IncreansePPU() {
      do {
        if (currentPPU < finalPPU) {
          currentPPU++;
        }
        pixelPerfectCamera.assetsPPU = currentPPU;
        await Task.Yield();
      } while (currentPPU < finalPPU);
    }
    /// <summary>
    /// Mirrors IncreansePPU, stepping down to startPPU. A value already at or below startPPU is
    /// written once and the loop stops.
    /// </summary>
    private async void DecreansePPU() {
      do {
        if (currentPPU > startPPU) {
          currentPPU--;
        }
        pixelPerfectCamera.assetsPPU = currentPPU;
        await Task.Yield();
      } while (currentPPU > startPPU);
    }
    private async Task MoveToPosition(Vector3 position) {
      // Keeps the camera's own z, so only x and y are tweened.
      position.z = instance.transform.position.z;
      await transform.DOMove(position, zoomDuration).AsyncWaitForCompletion();
    }
  }
}
