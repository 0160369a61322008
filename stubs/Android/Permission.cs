// Stand-in for UnityEngine.Android's Permission: a permission is granted once requested, for the install (persistentDataPath) that asked.
using System.Collections.Generic;

namespace UnityEngine.Android
{
    public static class Permission
    {
        public const string ExternalStorageRead = "android.permission.READ_EXTERNAL_STORAGE";
        public const string ExternalStorageWrite = "android.permission.WRITE_EXTERNAL_STORAGE";

        private static readonly HashSet<(string, string)> granted = new HashSet<(string, string)>();

        public static bool HasUserAuthorizedPermission(string permission)
        {
            return granted.Contains((Application.persistentDataPath, permission));
        }

        public static void RequestUserPermission(string permission)
        {
            granted.Add((Application.persistentDataPath, permission));
            Debug.Log("Permission granted: " + permission);
        }
    }
}
