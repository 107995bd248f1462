/*
 * Tile asset that shows a random frame from sprites as its still image. When frames exist, it
 * animates through all of them at animationSpeed from a random start offset. With a null or empty
 * array, both methods fall back to TileBase.
 */
using System;
using UnityEngine;
using UnityEngine.Tilemaps;

namespace Assets.Scripts.BattleArea {
  [CreateAssetMenu(menuName = "Tile.../Animated Tile", fileName = "Novo Tile Animado")]
  public class AnimatedTile : TileBase {

    public Sprite[] sprites;
    private System.Random rng = new System.Random();
    public float animationSpeed = 1;

    public override void GetTileData(Vector3Int position, ITilemap tilemap, ref TileData tileData) {
      if (sprites != null && sprites.Length > 0) { 
        tileData.sprite = sprites[rng.Next(0, sprites.Length)];
      }
      base.GetTileData(position, tilemap, ref tileData);
    }

    public override bool GetTileAnimationData(Vector3Int position, ITilemap tilemap, ref TileAnimationData tileAnimationData) {
      if(sprites != null && sprites.Length > 0) {
        tileAnimationData.animatedSprites = sprites;
        tileAnimationData.animationSpeed = animationSpeed;
        // The start time is k divided by the frame count, for k from 0 to count minus 1. With 4
        // sprites it is 0, 0.25, 0.5 or 0.75.
        tileAnimationData.animationStartTime = Mathf.Clamp01((float)rng.Next(0, sprites.Length) / sprites.Length);
        return true;
      }
      return base.GetTileAnimationData(position, tilemap, ref tileAnimationData);
    }
  }
}
