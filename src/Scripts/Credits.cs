/*
 * Wires two buttons when the scene starts: one opens an external web page in the system browser,
 * and the other hides the credits panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class Credits : MonoBehaviour
{
    [SerializeField] GameObject creditsUI;
    [SerializeField] Button musicLink;
    [SerializeField] Button returnButton;

    void Start()
    {
        musicLink.onClick.AddListener(delegate
        {
            Application.OpenURL("https://www.youtube.com/user/ExampleComposer");
        });

        returnButton.onClick.AddListener(delegate
        {
            ExitCredits();
        });
    }

    void ExitCredits()
    {
        creditsUI.SetActive(false);
    }
}
