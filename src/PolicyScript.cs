using UnityEngine;
using UnityEngine.UI;

public class PolicyScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // The panel starts hidden and only appears once something activates it.
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// 打开。
    /// </summary>
    public void OpenPrivacy()
    {
        Debug.Log("弹出隐私政策。");
    }
}
