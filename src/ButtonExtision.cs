using UnityEngine;

/// <summary>
/// Mirrors the W, D and A keys onto the touch button named Run, Right or Left, so the game can be
/// driven from a keyboard.
/// </summary>
public class ButtonExtision : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        #region 检测按键。

        // The key is chosen by the GameObject's name, so renaming a button in the scene silently
        // stops its key from working.
        if (this.gameObject.name == "Run")
        {
            // pressed changes only in the frame the key goes down or up, so a touch press on
            // this button stays while the key is up.
            Mirror(KeyCode.W);
        }
        else if (this.gameObject.name == "Right")
        {
            Mirror(KeyCode.D);
        }
        else if (this.gameObject.name == "Left")
        {
            Mirror(KeyCode.A);
        }
        #endregion
    }


    /// <summary>
    /// Runs the same key check as Update, for callers that want it outside the frame loop.
    /// </summary>
    public void UIInput()
    {
        #region 检测按键。

        if (this.gameObject.name == "Run")
        {
            Mirror(KeyCode.W);
        }
        else if (this.gameObject.name == "Right")
        {
            Mirror(KeyCode.D);
        }
        else if (this.gameObject.name == "Left")
        {
            Mirror(KeyCode.A);
        }
        #endregion
    }

    void Mirror(KeyCode key)
    {
        if (Input.GetKeyDown(key) || Input.GetKeyUp(key))
            this.GetComponent<TouchControls>().pressed = Input.GetKey(key);
    }
}
