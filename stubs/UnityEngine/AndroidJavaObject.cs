// Stand-in for Unity's Java bridge and the Android device behind it (plain, not a device): an activity
// whose package manager lists the packages named in the setting VR_INSTALLED_PACKAGES (comma-separated),
// gives a launch intent for an installed one, and starts it by saying what it launched.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        // The device-side value: a class or object name, the list of packages, a package name, or an intent.
        readonly object value;

        internal AndroidJavaObject(object value)
        {
            this.value = value;
        }

        public void Call(string methodName, params object[] args) => Invoke(methodName, args);

        public T Call<T>(string methodName, params object[] args) => Wrap<T>(Invoke(methodName, args));

        public T Get<T>(string fieldName) => Wrap<T>(Invoke(fieldName, null));

        // The device keeps no references, so there is nothing to release.
        public void Dispose()
        {
        }

        static T Wrap<T>(object result) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(result) : (T)result;

        object Invoke(string member, object[] args)
        {
            switch (member)
            {
                case "currentActivity": return "activity";
                case "getPackageManager": return "packageManager";
                case "getInstalledPackages":
                    return (Environment.GetEnvironmentVariable("VR_INSTALLED_PACKAGES") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).ToList();
                case "size": return ((List<string>)value).Count;
                case "get": return ((List<string>)value)[(int)args[0]];
                case "packageName": return value;
                case "getLaunchIntentForPackage":
                    return ((List<string>)Invoke("getInstalledPackages", null)).Contains((string)args[0]) ? "intent " + args[0] : null;
                case "startActivity":
                    Engine.Say("launch " + ((string)((AndroidJavaObject)args[0]).value).Substring("intent ".Length));
                    return null;
            }
            throw new ArgumentException("no such member on the device: " + member);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }

        public T GetStatic<T>(string fieldName) => Get<T>(fieldName);
    }
}
