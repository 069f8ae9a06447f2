// Stand-in for the publisher SDK's ("PSDK") MonoBehaviour singleton and its event system object (the SDK is not
// here): the instance is made on first use on its own object, kept across level loads.
using UnityEngine;

namespace TabTale.Plugins.PSDK
{
    public class PsdkSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T sInstance;

        public static T Instance {
            get {
                if (sInstance == null) {
                    GameObject tHolder = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(tHolder);
                    sInstance = tHolder.AddComponent<T>();
                }
                return sInstance;
            }
        }
    }

    public class PsdkEventSystem : PsdkSingleton<PsdkEventSystem>
    {
    }
}
