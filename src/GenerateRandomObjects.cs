/*
 * Keeps a strip of randomly chosen prefabs laid out along x ahead of the main orthographic camera,
 * as children of this object. Every quarter second Update places objects until the cursor nextPos
 * passes the view plus lookAheadX, each pick weighted by frequency with a random gap, height and
 * scale, then deactivates objects far enough behind the camera. Deactivated objects go to a free
 * list and are reused for the same prefab before a new clone is made. Init, run on Start and on
 * retry and run-entry notifications, deletes the clones and resets the cursor and lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace LORVINEX
{
    public class GenerateRandomObjects : ALTBehaviour
    {
        [Serializable]
        public class RandomSprite
        {
            public GameObject sprite;
            public int frequency;
        }

        [Serializable]
        public class Spacing
        {
            public float space;
            public int frequency;
        }

        const float INTERVAL = 0.25f;

        /// <summary>
        /// World units past the view's right edge that are filled in advance.
        /// </summary>
        public float lookAheadX = 20;

        //Minimum and maximum y position values
        public MinMaxF yPos = new MinMaxF(1, 5);

        //Minimum and maximum x spacings between next sprite
        public MinMaxF xSpace = new MinMaxF(0.5f, 1);

        //List of sprites to choose from, weighted by frequency
        public RandomSprite[] sprites;
        /// <summary>
        /// Multiplier on the prefab's own scale, drawn for each placed object.
        /// </summary>
        public MinMaxF scaling = new MinMaxF(1, 1);

        [Tooltip("How much off from the camera should I first render")]
        public float xOffset = 0f;

        /// <summary>
        /// When non-empty, these weighted gaps are used instead of xSpace.
        /// </summary>
        public Spacing[] spaces;

        /// <summary>
        /// A user data key; when its stored bool is false the strip stops growing and only culls,
        /// and an unset key counts as true.
        /// </summary>
        public string prefTypeDisable;

        /// <summary>
        /// Every clone made since the last Init; deactivated ones stay here while also sitting in
        /// freeList.
        /// </summary>
        List<GameObject> activeList = new List<GameObject>();
        List<GameObject> freeList = new List<GameObject>();
        /// <summary>
        /// Local-space cursor: x is the right edge of the last placed object, y its height.
        /// </summary>
        Vector3 nextPos;
        float updateInterval = INTERVAL;
        float worldScreenHeight;
        float worldScreenWidth;
        /// <summary>
        /// Width of the widest object placed so far, added to the cull margin in Cleanup.
        /// </summary>
        float maxWidth = 0;
        bool isGenerating = true;

        bool cameraSizeValid;
        UserDataMgr udm;
        Camera mainCam;

        // Use this for initialization
        void Start()
        {
            Init();
        }

        /// <summary>
        /// Listeners are added here and removed in OnDisable, so Init reruns on these notifications
        /// only while the component is enabled.
        /// </summary>
        void OnEnable()
        {
            NotifyMgr nm = GetNotifyMgr();
            if (nm != null) {
                nm.AddListener(NotifyType.UIPauseRetry, new NotifyMgr.NotifyDelegate(OnUIPauseRetry));
                nm.AddListener(NotifyType.RunEnter, new NotifyMgr.NotifyDelegate(OnRunEnter));
            }

            udm = GetUserDataMgr();
            isGenerating = true;
        }

        void OnDisable()
        {
            NotifyMgr nm = GetNotifyMgr();
            if (nm != null) {
                nm.RemoveListener(NotifyType.UIPauseRetry, new NotifyMgr.NotifyDelegate(OnUIPauseRetry));
                nm.RemoveListener(NotifyType.RunEnter, new NotifyMgr.NotifyDelegate(OnRunEnter));
            }
        }

        void Init()
        {
            nextPos = new Vector3();
            activeList.Clear();
            freeList.Clear();
            // Zero makes the first Update after Init lay out at once instead of waiting a full
            // interval.
            updateInterval = 0;
            maxWidth = 0;

            cameraSizeValid = false;

            if (xSpace.min < 0) {
                xSpace.min = 0;
            }
            if (xSpace.max < 0) {
                xSpace.max = 0;
            }

            // Removes clones left from before, since both lists were just cleared and no longer
            // track them.
            Util.DeleteAllChildrenClones(this.gameObject);
            UpdateCameraSize();
        }

        void UpdateCameraSize()
        {
            if (cameraSizeValid) {
                return;
            }

            if (GetMainCam() == null) {
                return;
            }

            // Example: orthographic size 5 on a 1920x1080 screen gives height 10 and width 10 /
            // 1080 * 1920, about 17.78 units. This is computed once per Init, until
            // cameraSizeValid is reset.
            worldScreenHeight = mainCam.orthographicSize * 2;
            worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;

            cameraSizeValid = true;
        }

        Camera GetMainCam()
        {
            if (mainCam == null) {
                mainCam = Camera.main;
            }
            return mainCam;
        }

        // Update is called once per frame
        void Update()
        {
            // udm is set in OnEnable, so nothing runs before the component has been enabled.
            if (udm == null) {
                return;
            }

            if (udm.GetBool(prefTypeDisable, true) == false) {
                Cleanup();
                return;
            }

            UpdateCameraSize();

            updateInterval -= Time.deltaTime;
            if (updateInterval > 0) {
                return;
            }
            updateInterval = INTERVAL;

            if (GetMainCam() == null) {
                return;
            }
            float camXLeft = GetMainCam().transform.position.x + xOffset;
            float camXRight = camXLeft + worldScreenWidth;
            // Fills until the next slot lies past the right edge plus lookAheadX. A generate that
            // places nothing does not advance nextPos, so it ends the fill until the next pass.
            while ((camXRight + lookAheadX) > (transform.position.x + nextPos.x)) {
                float prevX = nextPos.x;
                Generate();
                if (nextPos.x <= prevX) {
                    break;
                }
            }

            Cleanup();
        }

        void Cleanup()
        {
            if (GetMainCam() == null || activeList.Count == 0) {
                return;
            }
            float camXLeft = GetMainCam().transform.position.x + xOffset;
            for (int i = 0; i < activeList.Count; i++) {
                GameObject go = activeList[i];
                if (!go) {
                    continue;
                }

                if (!go.activeSelf) {
                    continue;
                }

                // Example: camXLeft 30 and maxWidth 4 hide an object at x 20, since 20 + 4 + 5 =
                // 29 is below 30.
                if ((camXLeft) > (go.transform.position.x + maxWidth + 5)) {
                    go.SetActive(false);
                    freeList.Add(go);
                    i--;
                }
            }
        }

        float GetRandomSpace()
        {
            if (spaces.Length > 0) {
                int totalFrequency = 0;
                foreach (Spacing spacing in spaces) {
                    totalFrequency += spacing.frequency;
                }

                // Example: gaps 1 and 3 with frequencies 2 and 1 total 3, so num 0 or 1 returns 1
                // and num 2 returns 3. If no entry is picked, the xSpace range is used.
                int num = UnityEngine.Random.Range(0, totalFrequency);

                totalFrequency = 0;

                foreach (Spacing spacing in spaces) {
                    totalFrequency += spacing.frequency;
                    if (num < totalFrequency) {
                        return spacing.space;
                    }
                }
            }
            float space = xSpace.GetRandom();
            return space;
        }

        GameObject FindInFreeList(GameObject src)
        {
            if (freeList.Count <= 0) {
                return null;
            }

            // Clones carry the "(Clone)" suffix Unity adds, so it is stripped before comparing
            // with the prefab name, and the first match is taken off the free list.
            string lookName = src.name;

            int count = 0;
            foreach (GameObject go in freeList) {
                string goName = go.name;
                goName = goName.Replace("(Clone)", string.Empty);
                if (goName == lookName) {
                    freeList.RemoveAt(count);
                    return go;
                }
                count++;
            }

            return null;
        }

        // Generates a GameObject using the pre-defined params
        void GenerateSprite(GameObject spr)
        {
            if (spr == null) {
                return;
            }

            float scale = scaling.GetRandom();

            nextPos.y = yPos.GetRandom();
            nextPos.x += GetRandomSpace();

            GameObject goNext = FindInFreeList(spr);
            if (goNext != null) {
                //Already have a generated and available so reuse
            }
            else {
                goNext = (GameObject)GameObject.Instantiate(spr);
                activeList.Add(goNext);
            }

            // Reused objects are re-parented and rescaled before measuring, so the width read
            // below reflects the new scale.
            goNext.transform.parent = transform;
            // The scale multiplies the prefab's, so a reused object does not grow or shrink on
            // every reuse.
            Vector3 sc = spr.transform.localScale * scale;
            goNext.transform.localScale = sc;


            Bounds wb = Util.GetBounds2D(goNext);
            float halfWidth = wb.size.x * 0.5f;
            // The cursor takes a gap, then half the width to reach the centre, then the other
            // half: with nextPos.x 10, gap 1 and width 2, the centre lands at 11.99 and the cursor
            // ends at 12.99.
            nextPos.x += halfWidth - 0.01f;
            goNext.transform.localPosition = nextPos;
            goNext.SetActive(true);

            nextPos.x += halfWidth;
            if (halfWidth * 2 > maxWidth) {
                maxWidth = halfWidth * 2;
            }
        }

        public void Generate()
        {
            // Frequencies of zero or less are raised to 1 in the serialized array itself, so every
            // sprite can be picked. With one sprite the weights are skipped; with none, nothing is
            // placed and the fill loop in Update stops.
            if (sprites.Length > 1) {
                int totalFrequency = 0;
                foreach (RandomSprite spr in sprites) {
                    if (spr.frequency <= 0) {
                        spr.frequency = 1;
                    }
                    totalFrequency += spr.frequency;
                }
                int num = UnityEngine.Random.Range(0, totalFrequency);

                totalFrequency = 0;

                foreach (RandomSprite spr in sprites) {
                    totalFrequency += spr.frequency;
                    if (num < totalFrequency) {
                        GenerateSprite(spr.sprite);
                        break;
                    }
                }
            }
            else if (sprites.Length == 1) {
                GenerateSprite(sprites[0].sprite);
            }
        }

        public void OnUIPauseRetry(Notify n)
        {
            Init();
        }

        public void OnRunEnter(Notify n)
        {
            Init();
        }

        public void OnGenerateDisable(Notify n)
        {
            isGenerating = false;
        }
        public void OnGenerateEnable(Notify n)
        {
            isGenerating = true;
        }
    }
}
