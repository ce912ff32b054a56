/*
 * Forwards ad requests to the running Android activity. Each ShowAD overload logs first, then gets
 * UnityPlayer.currentActivity through JNI and calls a Java method on it. The parameterless
 * overload always calls ShowAD. The other two overloads call the method named by the ad string, so
 * that string must match a method on the activity. Enable requests the opening ad.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 广告控制器。
/// </summary>
public class ADController : MonoBehaviour
{
    /// <summary>
    /// 主广告管理器。
    /// </summary>
    public static ADController ADMannagers;

    /// <summary>
    /// 使能。
    /// </summary>
    public void Enable()
    {
        // 开场的定插屏广告。
        ShowAD("ShowADOnOpen");
    }

    /// <summary>
    /// 展示广告。
    /// </summary>
    public void ShowAD()
    {
        Debug.Log("默认广告接口。");
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("ShowAD");
            }
        }
    }

    /// <summary>
    /// 展示广告。
    /// </summary>
    /// <param name="ADName"></param>
    public void ShowAD(string ADName)
    {
        Debug.Log(ADName + " 广告接口。");
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // The ad name is used unchanged as the Java method name; in the next overload,
                // Note only goes to the log.
                jo.Call(ADName);
            }
        }
    }

    /// <summary>
    /// 展示广告。
    /// </summary>
    /// <param name="AdName">广告名。</param>
    /// <param name="Note">注解。</param>
    public void ShowAD(string AdName, string Note)
    {
        Debug.Log(AdName + " 广告接口。" + "\n\n" + Note);
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call(AdName);
            }
        }
    }
}
