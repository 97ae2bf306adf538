/*
 * Shows a message dialog with up to two buttons and toggles its visibility through the Animator
 * bool "hidden". ShowDialog rewires both buttons on every call. Each button then closes the dialog
 * before running the caller's handler. CloseDialog only sets the bool and leaves the GameObject
 * active.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class OkDialogController : MonoBehaviour
{
    public Text textField;
    public Button btOk;
    public Button btCancel;

    /// <summary>
    /// Set the text-value getter and setter.
    /// </summary>
    /// <value>The text to display.</value>
    public string Text
    {
        get
        {
            return textField.text;
        }
        set
        {
            textField.text = value;
        }
    }

    public void ShowDialog(string message, string okLabel, UnityAction okHandler, string cancelLabel, UnityAction cancelHandler)
    {
        GetComponent<Animator>().SetBool("hidden", false);

        // RemoveAllListeners drops only listeners added from script, such as those from an earlier
        // ShowDialog. CloseDialog is added first, so it runs before the caller's handler. A null
        // handler hides the button and ignores its label.
        btOk.onClick.RemoveAllListeners();
        btOk.onClick.AddListener(CloseDialog);

        if (okHandler != null)
        {
            btOk.onClick.AddListener(okHandler);
            btOk.gameObject.SetActive(true);
            btOk.GetComponentInChildren<Text>().text = okLabel;
        }
        else
        {
            btOk.gameObject.SetActive(false);
        }

        btCancel.onClick.RemoveAllListeners();
        btCancel.onClick.AddListener(CloseDialog);

        if (cancelHandler != null)
        {
            btCancel.onClick.AddListener(cancelHandler);
            btCancel.gameObject.SetActive(true);
            btCancel.GetComponentInChildren<Text>().text = cancelLabel;
        }
        else
        {
            btCancel.gameObject.SetActive(false);
        }

        textField.text = message;
        this.gameObject.SetActive(true);
    }

    public void CloseDialog()
    {
        GetComponent<Animator>().SetBool("hidden", true);
    }
}
