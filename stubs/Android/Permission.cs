// Stand-in for UnityEngine.Android's Permission: a permission is granted once requested, and stays granted for the install, kept in persistentDataPath/permissions.txt.
using System.IO;
using System.Linq;

namespace UnityEngine.Android
{
    public static class Permission
    {
        public const string ExternalStorageRead = "android.permission.READ_EXTERNAL_STORAGE";
        public const string ExternalStorageWrite = "android.permission.WRITE_EXTERNAL_STORAGE";

        private static string FilePath => Path.Combine(Application.persistentDataPath, "permissions.txt");

        public static bool HasUserAuthorizedPermission(string permission)
        {
            return File.Exists(FilePath) && File.ReadLines(FilePath).Contains(permission);
        }

        public static void RequestUserPermission(string permission)
        {
            if (!HasUserAuthorizedPermission(permission))
            {
                // Grants at once with no prompt, unlike Unity, whose request shows the Android
                // permission dialog.
                File.AppendAllLines(FilePath, new[] { permission });
                Debug.Log("Permission granted: " + permission);
            }
        }
    }
}
