/*
 * Slides spawned scenery and clouds left in step with the parallax scroll speed, and removes floor
 * pieces once they are far off to the left. PropsArea is one shared instance. Turning Moving on
 * puts its spawn point back at startPosition and spawns an environment prefab. Update then moves
 * the environment parent and spawn point left until the spawn point reaches x 0, or endPosition
 * when heading there. Clouds spawn on a timer that counts down whether or not the area moves.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.BattleArea
{
    public class IndividualFloor : MonoBehaviour
    {
        private void LateUpdate()
        {
            // Example: with StartPosition x 10, a floor piece is destroyed once its x reaches -20.
            if (transform.position.x <= -(PropsArea.StartPosition.x) * 2) Destroy(gameObject);
        }
    }


    //THIS IS THE TILEMAP RELATED PART OF DISPLAYING THEM
    public class PropsArea : MonoBehaviour
    {
        public static PropsArea i;
        [SerializeField] bool moving = false;
        [SerializeField] bool moveToEndPosition = false;

        [SerializeField] Vector3 startPosition;
        [SerializeField] Vector3 endPosition;

        [Header("Tilemaps")]
        [SerializeField] Transform environmentArea;

        [SerializeField] GameObject[] environmentPrefabsArea1;
        GameObject lastEnvironmentPrefab = null;

        [SerializeField] GameObject[] environmentPrefabsArea2;
        [SerializeField] GameObject[] environmentPrefabsArea3;

        [Header("Clouds")]
        [SerializeField] GameObject[] cloudsPrefabsArea1;
        GameObject lastCloudPrefab = null;

        [Header("ParallaxEfect")]
        [SerializeField] Transform spawnArea;
        [SerializeField] float ScrollFactor;
        [SerializeField] float PixelValue;

        public float offsetX = 10;
        public float environmentOffsetX = -6;
        [SerializeField] float cloudSpawnerTimer = 2;
        [SerializeField] float cloudTimer = 0.2f;

        [SerializeField] float minCloudY = -2;
        [SerializeField] float maxCloudY = 2;

        private float velocity => Assets.Scripts.BackGround.ParallaxManager.i.scrollVelocity;
        /// <summary>
        /// Setting true resets the spawn point and spawns a new environment before moving; setting
        /// false only stops.
        /// </summary>
        public static bool Moving { get => i.moving; set { if (value) i.ResetPosition(); i.moving = value; } }
        /// <summary>
        /// This also sets moving, without resetting position, so scrolling continues from where it
        /// is toward endPosition.
        /// </summary>
        public static bool MovingToEndPosition { get => i.moveToEndPosition; set { i.moving = i.moveToEndPosition = value; } }
        public static Vector3 StartPosition { get => i.startPosition; set => i.startPosition = value; }
        void Awake()
        {
            // Keeps the first instance as i and destroys the whole GameObject of any later one.
            if (i == null)
            {
                i = this;
                return;
            }
            Destroy(gameObject);
        }
        void ResetPosition()
        {
            spawnArea.position = startPosition;
            SpawnEnvironment();
        }
        void Update()
        {
            // A cloud spawns when the timer runs out, and the timer then restarts from
            // cloudSpawnerTimer.
            if(cloudTimer <= 0)
            {
                SpawnCloud();
                cloudTimer = cloudSpawnerTimer;
            }

            if (!moving){cloudTimer -= Time.deltaTime; return;}
            // Example: ScrollFactor 0.5, PixelValue 0.01, velocity 160 and a 0.02 s frame give
            // 0.016 units that frame. While scrolling, the cloud timer runs by the time and the
            // distance.
            var change = ScrollFactor * PixelValue * velocity * Time.deltaTime;
            cloudTimer -= change + Time.deltaTime;

            environmentArea.position -= new Vector3(change, 0, 0);
            spawnArea.position -= new Vector3(change, 0, 0);


            // Without an end target, scrolling stops once the spawn point passes x 0. With one, it
            // reaches endPosition, respawns at the start and keeps moving.
            if (!moveToEndPosition && spawnArea.position.x <= Vector3.zero.x) Moving = false;
            if (moveToEndPosition && spawnArea.position.x <= endPosition.x) { ResetPosition(); moveToEndPosition = false; }
        }
        void SpawnEnvironment()
        {
            Vector3 pos = startPosition;
            pos.x += environmentOffsetX;

            System.Random r = new System.Random();

            GameObject g;
            
            // Rerolls while the pick's name matches the last spawned copy with "(Clone)" removed,
            // so one prefab is not spawned twice in a row; with a single prefab, the first pick
            // stands.
            do { g = environmentPrefabsArea1[r.Next(0, environmentPrefabsArea1.Length)]; }
            while (this.environmentPrefabsArea1.Count() > 1
                 && lastEnvironmentPrefab != null 
                 && g.name.Trim() == lastEnvironmentPrefab.name.Replace("(Clone)", " ").Trim());

            // Parenting to environmentArea makes the piece slide with the area's movement in
            // Update.
            lastEnvironmentPrefab = Instantiate(g, environmentArea, true);
            lastEnvironmentPrefab.transform.position = pos;
        }

        void SpawnCloud()
        {
            Vector3 pos = startPosition;
            pos.x += environmentOffsetX;

            System.Random r = new System.Random();
            // The cast truncates the bounds and the upper bound is exclusive, so -2 and 2 give a
            // whole-number offset from -2 to 1.
            pos.y += r.Next((int)minCloudY, (int)maxCloudY);

            GameObject g;
            do { g = cloudsPrefabsArea1[r.Next(0, cloudsPrefabsArea1.Length)]; }
            while (this.cloudsPrefabsArea1.Count() > 1
                 && lastCloudPrefab != null
                 && g.name.Trim() == lastCloudPrefab.name.Replace("(Clone)", " ").Trim());

            lastCloudPrefab = Instantiate(g, environmentArea, true);
            lastCloudPrefab.transform.position = pos;
        }

    }
}
