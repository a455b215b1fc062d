// Stand-in for the Android device: AndroidJavaClass/AndroidJavaObject are a stand-in activity. Billing never answers (calls are taken, no purchase
// ever completes), ads are never ready, notifications set or cancelled are logged, analytics/rating/sharing/more-games do nothing, server time
// is this machine's clock.
// Also WWW/AssetBundle (bundles read from the APK): plain state, no bundle is ever there.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        static AndroidJavaObject activity;

        public AndroidJavaObject(string className, params object[] args) { }

        public void Call(string methodName, params object[] args)
        {
            if (methodName.EndsWith("Notification")) Debug.Log("device: " + methodName + "(" + string.Join(", ", args) + ")");
        }
        public T Call<T>(string methodName, params object[] args) { return Answer<T>(methodName); }
        public void CallStatic(string methodName, params object[] args) { }
        public T GetStatic<T>(string fieldName) { return Answer<T>(fieldName); }

        // Every bool question (ads ready or showing, ads-free) answers false; unknown names give default(T).
        static T Answer<T>(string name)
        {
            object r;
            switch (name)
            {
                case "currentActivity": r = activity ?? (activity = new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity")); break;
                case "internalGetServerTime": r = DateTimeOffset.UtcNow.ToUnixTimeSeconds(); break;
                case "internalGetTimeLeft": r = 0L; break;
                case "getModel": r = "StandIn"; break;
                case "GetSDKVersion": r = 19; break;
                default: r = null; break;
            }
            return r is T t ? t : default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public class AssetBundle : Object
    {
        public Object mainAsset;
        public Object Load(string name) { return null; }
        public void Unload(bool unloadAllLoadedObjects) { }
    }

    public class WWW
    {
        public AssetBundle assetBundle;
        public string error;

        public WWW(string url) { error = "No asset bundle at " + url; }
    }
}
