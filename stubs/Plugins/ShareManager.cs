// Stand-in for the publisher's share utility (TTUSingleton<ShareManager>, not here). There is no share sheet here:
// the last screenshot asked to be shared is kept, like Application.OpenURL keeps its address.
using UnityEngine;

public static class TTUSingleton<T> where T : class, new()
{
    private static T sInstance;

    public static T Instance {
        get { return sInstance ?? (sInstance = new T()); }
    }
}

public class ShareManager
{
    public string lastSharedPath { get; private set; }

    public void ShareScreenShot(string pPath, string pSubject, string pText, string pChooserTitle)
    {
        Debug.Log("No share sheet here; asked to share " + pPath);
        lastSharedPath = pPath;
    }
}
