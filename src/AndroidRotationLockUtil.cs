using UnityEngine;

public static class AndroidRotationLockUtil
{
    /// <summary>
    /// Reads Android's auto-rotate system setting, "accelerometer_rotation", which is 1 when the
    /// user lets the screen rotate.
    /// </summary>
    public static bool AllowAutorotation()
    {
        using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
        using (AndroidJavaObject contentResolver = activity.Call<AndroidJavaObject>("getContentResolver"))
        using (AndroidJavaClass settingsSystem = new AndroidJavaClass("android.provider.Settings$System"))
        {
            return settingsSystem.CallStatic<int>("getInt", contentResolver, "accelerometer_rotation") == 1;
        }
    }
}
