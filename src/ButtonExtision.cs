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
            // This writes pressed every frame, so it also clears a press made by touch on this
            // button while the key is up.
            this.GetComponent<TouchControls>().pressed = Input.GetKey(KeyCode.W);
        }
        else if (this.gameObject.name == "Right")
        {
            this.GetComponent<TouchControls>().pressed = Input.GetKey(KeyCode.D);
        }
        else if (this.gameObject.name == "Left")
        {
            this.GetComponent<TouchControls>().pressed = Input.GetKey(KeyCode.A);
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
            this.GetComponent<TouchControls>().pressed = Input.GetKey(KeyCode.W);
        }
        else if (this.gameObject.name == "Right")
        {
            this.GetComponent<TouchControls>().pressed = Input.GetKey(KeyCode.D);
        }
        else if (this.gameObject.name == "Left")
        {
            this.GetComponent<TouchControls>().pressed = Input.GetKey(KeyCode.A);
        }
        #endregion
    }
}
