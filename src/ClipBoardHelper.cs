/*
 * Copies text to the Android clipboard. Setting ClipBoard stores the string and hands it to
 * ExportString, which reads the device API level, gets the current Unity activity and posts a
 * runnable to the Android UI thread. The runnable fetches the clipboard service and writes a
 * plain-text clip. Java exceptions are logged rather than thrown, so a failed copy leaves only a
 * log entry.
 */
using UnityEngine;
using System;
using System.Reflection;

public class ClipBoardHelper
{
    /// <summary>
    /// Holds the last value set, whether or not the export succeeded.
    /// </summary>
    static string clipboard;

    /// <summary>
    /// Reflection lookup cached by GetSystemCopyBufferProperty after the first call.
    /// </summary>
    static PropertyInfo m_systemCopyBufferProperty = null;
    static ClipBoardHelper()
    {
    }

    public static string ClipBoard
    {
        get
        {
            return clipboard;
        }
        set
        {
            clipboard = value;
            ExportString(clipboard);
        }
    }
       

    /// <summary>
    /// Finds the non-public static systemCopyBuffer property on GUIUtility once and throws when it
    /// is missing.
    /// </summary>
    static PropertyInfo GetSystemCopyBufferProperty()
    {
        if (m_systemCopyBufferProperty == null)
        {
            Type T = typeof(GUIUtility);
            m_systemCopyBufferProperty = T.GetProperty("systemCopyBuffer", BindingFlags.Static | BindingFlags.NonPublic);
            if (m_systemCopyBufferProperty == null)
                throw new Exception("Can't access internal member 'GUIUtility.systemCopyBuffer' it may have been removed / renamed");
        }

        return m_systemCopyBufferProperty;
    }

    /// <summary>
    /// Reads Build.VERSION.SDK_INT and returns 0 when the Java call throws.
    /// </summary>
    internal static int GetAndroidAPILevel()
    {
        int apilevel = 0;

        using (var version = new AndroidJavaClass("android.os.Build$VERSION"))
        {
            try
            {
                apilevel = version.GetStatic<int>("SDK_INT");
            }
            catch (AndroidJavaException e)
            {
                Debug.Log(e.Message);
            }
        }
        return apilevel;
    }

    /// <summary>
    /// クリップボードにテキストを設定します
    /// Android のみ
    /// </summary>    
    static void ExportString(string exportData)
    {
        int apilevel = GetAndroidAPILevel();

        Debug.Log("apilevel->" + apilevel);
        // classオブジェクトを渡して、activityオブジェクトを取得します
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

        try
        {
            // The activity is not disposed here: the runnable below still calls it on the UI thread.
            AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
            {
                try
                {
                    // The clipboard work runs later on the Android UI thread, not before
                    // ExportString returns; apilevel and exportData are captured by the closure.
                    activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                    {
                        using (var clipboardManager = activity.Call<AndroidJavaObject>("getSystemService", "clipboard"))
                        {
                            try
                            {
                                using (var ClipData = new AndroidJavaClass("android.content.ClipData"))
                                {
                                    using (var clipdata = ClipData.CallStatic<AndroidJavaObject>("newPlainText", "LABEL", exportData))
                                    {
                                        try
                                        {

                                            // API 11 and later take a ClipData through
                                            // setPrimaryClip; lower levels use setText with the
                                            // raw string.
                                            if (apilevel >= 11)
                                            {
                                                clipboardManager.Call("setPrimaryClip", clipdata);
                                            }
                                            else
                                            {
                                                clipboardManager.Call("setText", exportData);
                                            }

                                        }
                                        catch (AndroidJavaException e)
                                        {
                                            Debug.LogError(e.Message);
                                        }
                                    }
                                }
                            }
                            catch (AndroidJavaException e)
                            {
                                Debug.LogError(e.Message);
                            }
                        }
                    }));
                }
                catch (AndroidJavaException e)
                {
                    Debug.LogError(e.Message);
                }
            }
        }
        finally
        {
            // Releases the UnityPlayer class reference even when getting the activity throws.
            if (jc != null)
                jc.Dispose();
        }
    }

}
