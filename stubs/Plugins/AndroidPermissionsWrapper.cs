// Stand-in for the Android runtime-permissions wrapper plug-in (not here). The player here is never Android, where
// no runtime permission is asked for: every permission is held, and a request reports each one granted.
using System;

public class AndroidPermissionsWrapper
{
    public static AndroidPermissionsWrapper Instance { get; } = new AndroidPermissionsWrapper();

    public event Action<string[], bool[]> OnRequestPermissionsResultEvent;

    public bool CheckSelfPermission(string pPermission)
    {
        return true;
    }

    public void RequestPermissions(string[] pPermissions)
    {
        if (OnRequestPermissionsResultEvent != null) {
            OnRequestPermissionsResultEvent(pPermissions, Array.ConvertAll(pPermissions, tPermission => CheckSelfPermission(tPermission)));
        }
    }
}
