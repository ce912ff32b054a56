using UnityEngine;

/// <summary>
/// Opens the player's mail app with a prefilled feedback message.
/// </summary>
public class EmailSender : MonoBehaviour
{
    public string email, subject, body;

    public void SendEmail()
    {
        Application.OpenURL("mailto:" + email + "?subject=" + System.Uri.EscapeDataString(subject) + "&body=" + System.Uri.EscapeDataString(body));
    }
}
