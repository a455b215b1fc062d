/*
 * Holds shared tuning values for the character, camera and UI, and a set of static helpers.
 * Functions sets a layer on a whole object tree, logs messages under the calling method's name,
 * and converts between screen pixels and UIRoot units. AdaptiveUI writes UIRoot.manualHeight,
 * which GetCameraFOV later reads. AdaptiveUI should therefore run before GetCameraFOV for the FOV
 * to reflect the current screen.
 */
using System.Reflection;
using UnityEngine;
using System.Diagnostics;
using System;


namespace CommonContainer
{
    public static class Constants
    {
        /// <summary>
        /// Rest rotation of the rolling object: SkillController.DeRolling lerps back to it, and
        /// PreOnRollingSkill applies it to each roll axis.
        /// </summary>
        public static Quaternion InnerObjInitialRotation = Quaternion.Euler(0,-90,0);
        public static Vector3 InnerObjInitialPosition = Vector3.zero;
        public static Quaternion RealModelInitialRotation = Quaternion.identity;
        public static Vector3 RealModelInitialPosition = new Vector3(0, -0.8f, 0);
        /// <summary>
        /// Lies outside -180..180, so SkillController.GetRollingState maps this value to DeRolling.
        /// </summary>
        public static float JoystickNoneAngle = -200;
        public static float collidingDuration = 1;
        public static float velocityLossRatioAfterColliding = 0.5f;

        /// <summary>
        /// Read-only accessor over the public field above, which can still be assigned directly.
        /// </summary>
        public static float VelocityLossRatioAfterColliding
        {
            get { return velocityLossRatioAfterColliding; }
        }


        public static bool dailyBonusShownOnEnterGame = false;
        public static string JumpPlatformName = "feitai";
        public static string BoardPath = "Bip001/Dummy001/huaban";
        public static string BoardParentPath = "Bip001/Dummy001";
        public static float fallDownBounceForce = 150;
        public static float minBounceVelocity = 10;
        public static float minAjustPostureHeight = 2;
        public static float ground2AirHeight = 1;
        public static float minSkillHeight = 4;
        public static float minFallOverAngle = 90;
        public static float maxClimbGradient = 30;
        public static float gameTimeScaleWhileSkilling = 0.5f;

        /// <summary>
        /// Auto-property with no initializer, so it starts as false.
        /// </summary>
        public static bool CameraRotateAlongCharacter
        {
            get;
            set;
        }
    }
    public static class Functions
    {
        public static void SetLayerRecursively(GameObject obj, int layer)
        {
            // The true argument includes inactive children, and the result also contains obj's own
            // Transform, so the root is relabelled too.
            foreach (Transform childTs in obj.GetComponentsInChildren<Transform>(true))
            {
                childTs.gameObject.layer = layer;
            }
        }

        public static void DebugError()
        {
            StackTrace st = new StackTrace();
            // Frame 0 is this method, so frame 1 is whoever called DebugError, and that caller's
            // name is what gets logged.
            MethodBase method = st.GetFrame(1).GetMethod();
            UnityEngine.Debug.LogError(method.Name);
        }

        public static void DebugLog(string additionalInfo = "")
        {
            StackTrace st = new StackTrace();
            MethodBase method = st.GetFrame(1).GetMethod();

            // An empty or null message logs just the caller's name; otherwise the output looks
            // like "Start--message".
            if (string.IsNullOrEmpty(additionalInfo))
            {
                UnityEngine.Debug.Log(method.Name);
            }
            else
            {
                UnityEngine.Debug.Log(method.Name + "--" + additionalInfo);
            }
        }

        public static void DebugWarning(string additionalInfo = "")
        {
            StackTrace st = new StackTrace();
            MethodBase method = st.GetFrame(1).GetMethod();

            if (string.IsNullOrEmpty(additionalInfo))
            {
                UnityEngine.Debug.LogWarning(method.Name);
            }
            else
            {
                UnityEngine.Debug.LogWarning(method.Name + "--" + additionalInfo);
            }
        }

        /// <summary>
        /// Converts a pixel size into UIRoot units by scaling with activeHeight / Screen.height:
        /// activeHeight 800 on a 1600-pixel-high screen gives 0.5, so (400, 300) becomes (200,
        /// 150). Without a UIRoot the input comes back unchanged.
        /// </summary>
        public static Vector2 GetActiveScreenSize(Vector2 realSize)
        {
            var result = realSize;
            var uiRoot = GameObject.FindObjectOfType(typeof(UIRoot)) as UIRoot;
            if (uiRoot != null)
            {
                float ratio = (float)uiRoot.activeHeight / (float)Screen.height;
                result.x = realSize.x * ratio;
                result.y = realSize.y * ratio;
            }
            return result;
        }


        public static Vector2 GetActiveScreenSize(int width, int height)
        {
            var result = new Vector2(width,height);
            var uiRoot = GameObject.FindObjectOfType(typeof(UIRoot)) as UIRoot;
            if (uiRoot != null)
            {
                float ratio = (float)uiRoot.activeHeight / (float)Screen.height;
                result.x =  width * ratio;
                result.y =  height * ratio;
            }
            return result;
        }

        /// <summary>
        /// Keeps a 480×800 design layout. Screens taller than 800/480 (about 1.667) get a
        /// manualHeight that matches the width to 480. For example, 1080×2160 has a ratio of 2, so
        /// manualHeight = 480 / 1080 × 2160 = 960. Any other screen gets 800.
        /// </summary>
        public static void AdaptiveUI()
        {
            //自动UI适配函数
            int SCENE_W = 480;
            int SCENE_H = 800;


            UIRoot tempUIRoot = UnityEngine.Object.FindObjectOfType(typeof(UIRoot)) as UIRoot;
            if (tempUIRoot != null)
            {
                if (Convert.ToSingle(UnityEngine.Screen.height) / UnityEngine.Screen.width > Convert.ToSingle(SCENE_H) / SCENE_W)//调整高度
                {
                    tempUIRoot.manualHeight = Mathf.RoundToInt(Convert.ToSingle(SCENE_W) / Screen.width * Screen.height);
                }
                else
                {
                    tempUIRoot.manualHeight = SCENE_H;
                }
            }
        }

        //获得适应各种屏幕的Camera FOV
        public static float GetCameraFOV(float currentFOV)
        {
            //获取UI Root的高度比例
            UIRoot tempUIRoot = UIRoot.FindObjectOfType(typeof(UIRoot)) as UIRoot;
            // Assumes a UIRoot exists, because it is dereferenced without a check. After
            // AdaptiveUI on 1080×2160, 960 / 800 = 1.2, so a FOV of 60 becomes 72.
            float heightRatio = tempUIRoot.manualHeight / 800f;

            return currentFOV*heightRatio;
        }

        /// <summary>
        /// Computes the same ratio as GetCameraFOV but straight from the screen, so no UIRoot is
        /// needed. Unlike AdaptiveUI, it can go below 1: 1200×1600 gives 640 / 800 = 0.8. It also
        /// logs width and height as warnings.
        /// </summary>
        public static float GetAspectRatio()
        {
            float screenHeight = Screen.height;
            float screenWidth = Screen.width;

            UnityEngine.Debug.LogWarning(screenWidth);
            UnityEngine.Debug.LogWarning(screenHeight);

            // The UI height at 480 units of width: 1080×2160 gives 960, then 1.2.
            float uiHeight = screenHeight * 480 / screenWidth;

            return uiHeight / 800f;

        }
    }
    
 }
