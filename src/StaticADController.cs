/*
 * Shows ads by calling a method by name on the current Android activity, logging the request
 * first. The no-argument overload always calls "ShowAD". The other overloads call whatever name
 * they are given, and the note only goes to the log.
 */
using UnityEngine;

public  static  class StaticADController
{

    public static  void ShowAD()
    {
        Debug.Log("默认广告接口。");
        // The activity comes from UnityPlayer's static currentActivity field, and the using blocks
        // release both Java references after the call.
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("ShowAD");
            }
        }

    }// Show AD

    public static  void ShowAD(string ADName)
    {
        Debug.Log($"{ADName} 广告接口。");
    
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // ADName is used directly as the Java method name and is called with no arguments.
                jo.Call(ADName);
            }
        }
    }
    public static  void ShowAD(string AdName, string Note)
    {
        // The note only reaches the log; the Java call is the same as in the one-argument
        // overload.
        Debug.Log($"{AdName} 广告接口。\n\n{Note}");
     
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call(AdName);
            }
        }
    }

}
