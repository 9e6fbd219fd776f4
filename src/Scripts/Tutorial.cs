/*
 * Runs an on-screen tutorial. Start hides the three ability buttons and turns off the jump
 * ability. Numbered Step methods, called by trigger zones in the level, then replace the hint text
 * and reveal the buttons in turn. Nothing here hides a button again, so once revealed they stay
 * visible. Step4 and Step5 hide the text background and then bring it back.
 */
using UnityEngine;
using TMPro;

public class Tutorial : MonoBehaviour
{
    [SerializeField] PlayerMovement playerMovement;

    [Header("Buttons")]
    [SerializeField] GameObject jumpButton;
    [SerializeField] GameObject flyButton;
    [SerializeField] GameObject gravityButton;

    [Header("Texts")]
    [SerializeField] TextMeshProUGUI tutorialText;
    [SerializeField] GameObject tutorialBackground;

    void Start()
    {
        // Disables the ability so that button functionality can be demonstrated later in tutorial
        playerMovement.ability_jump = false;

        jumpButton.SetActive(false);
        flyButton.SetActive(false);
        gravityButton.SetActive(false);

        tutorialText.text = "You can move with A and D or with arrow keys.";
    }

    public void Step1()
    {
        tutorialText.text = "You can jump by pressing spacebar, holding it down allows you to jump higher.";
    }

    public void Step2()
    {
        tutorialText.text = "Jumping off from walls allows you to wall jump.";
    }

    public void Step3()
    {
        tutorialText.text = "It is time for you to learn your first super ability.. triple jump. Activate the ability by pressing the button on top right corner of the screen.";
        // Only shows the button. This method does not touch playerMovement, so the jump ability
        // stays as Start left it until something else enables it.
        jumpButton.SetActive(true);
    }

    public void Step4()
    {
        // Background might be overlapping buttons, therefore it can be disabled
        tutorialBackground.SetActive(false);
    }

    public void Step5()
    {
        // Restores the background that Step4 hid, before new text is shown on it.
        tutorialBackground.SetActive(true);
        tutorialText.text = "Real super heroes must have more than 1 special ability, therefore I teach you the floating ability. Hold the jump button to float while in air";
        flyButton.SetActive(true);
    }

    public void Step6()
    {
        // The 1, 2 and 3 key handling described in this text is done in the UI class's Update.
        tutorialText.text = "Your final ability will be to control the gravity itself!\nYou can toggle these abilities with keys 1,2 and 3 (both normal and numpad keys work)";
        gravityButton.SetActive(true);
    }

    public void Step7()
    {
        tutorialText.text = "Pushing youself to the wall while falling allows you to slide it, very useful when you don't know what is waiting for you down in the pit.";
    }

    public void Step8()
    {
        tutorialText.text = "These are golden meatballs, they are very highly valued among some of us, I am sure you could unlock few bonus levels by collecting enough of them.";
    }
}
