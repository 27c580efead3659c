/*
 * Configures a modal alert: the title, a message wrapped to maxCharsPerLine by TextSize, and up to
 * four buttons whose visibility follows the labels passed to Set. Each button's buttonName is set
 * to its label, and ui_alert_press sends that name to GuiAlert.OnPress.
 */
using UnityEngine;

public class ui_alert : MonoBehaviour
{
    public TextMesh title;
    public TextMesh message;

    public ui_alert_press btnExit;
    public ui_alert_press btnYes;
    public ui_alert_press btnNo;
    public ui_alert_press btnMaybe;

    public TextMesh labelYes;
    public TextMesh labelNo;
    public TextMesh labelMaybe;
    public int maxCharsPerLine = 16;

    public void Set(string title, string message, string yesLabel, string noLabel, string maybeLabel, bool isExitButton)
    {
        labelYes.text = yesLabel;
        btnYes.buttonName = yesLabel;
        // An empty maybe label hides that button. Otherwise the maybe and no buttons swap
        // positions, so calling Set twice with a maybe label swaps them back.
        if(maybeLabel!=string.Empty)
        {
            labelMaybe.text = maybeLabel;
            btnMaybe.buttonName = maybeLabel;
            Vector3 pos = btnMaybe.transform.position;
            btnMaybe.transform.position = btnNo.transform.position;
            btnNo.transform.position = pos;
        }
        else btnMaybe.gameObject.SetActive(false);

        if(noLabel!=string.Empty)
        {
            labelNo.text = noLabel;
            btnNo.buttonName = noLabel;
        }
        else btnNo.gameObject.SetActive(false);


        if(maybeLabel!=string.Empty)
        {
            labelMaybe.text = maybeLabel;
            btnMaybe.buttonName = maybeLabel;
        }
        else btnMaybe.gameObject.SetActive(false);

        btnExit.gameObject.SetActive(isExitButton);

        this.title.text = title;
        this.message.text = TextSize.ResolveTextSize(message, maxCharsPerLine);
    }
}
