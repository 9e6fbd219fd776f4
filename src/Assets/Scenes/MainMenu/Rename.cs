/*
 * Checks a typed player name when the ready button is pressed, then stores the trimmed name in
 * PlayerPrefs and the static MainMenu.username and loads a new scene after a fade. If no username
 * existed at Start, the next scene is LevelSelect; otherwise it is MainMenu. ValidateName records
 * why a name failed in errorType, which DisplayErrorMessage then reads, so validation must run
 * first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;
using System.Text.RegularExpressions;

public class Rename : MonoBehaviour
{
    [SerializeField] private InputField nameInputField;
    [SerializeField] private Button readyButton;
    [SerializeField] private TextMeshProUGUI errorMessage;

    /// <summary>
    /// The star lets an empty string match, so empty names fall through to the length checks
    /// instead.
    /// </summary>
    private Regex regex = new Regex(@"^[a-zA-Z0-9 _.-]*$");
    private int maxNameLength = 18;
    private string errorType;
    private bool newCharacter;

    void Start()
    {
        if(MainMenu.username == "")
        {
            newCharacter = true;
        }
        readyButton.onClick.AddListener(() =>
        {
            // Text is trimmed before checking, so "   " becomes "" and is reported as "short".
            if (ValidateName(nameInputField.text.Trim()))
            {
                PlayerPrefs.SetString("Username", nameInputField.text.Trim());
                MainMenu.username = nameInputField.text.Trim();

                if (newCharacter)
                {
                    StartCoroutine(ChangeScene("LevelSelect"));
                }
                else
                {
                    StartCoroutine(ChangeScene("MainMenu"));
                }
            }
            else
            {
                DisplayErrorMessage();
            }
        });
    }

    private void DisplayErrorMessage()
    {
        if (errorType == "regex")
        {
            errorMessage.text = "Please don't use special characters in your name! (underline, dash and dot are allowed)";
        }
        else if (errorType == "long")
        {
            errorMessage.text = "Your name is too long!";
        }
        else if (errorType == "short")
        {
            errorMessage.text = "Name can not be empty!";
        }
    }

    /// <summary>
    /// Checks run in order (characters, length limit, non-empty), and only the first failure is
    /// stored; a 19-character "Bob!" reports "regex", not "long".
    /// </summary>
    private bool ValidateName(string name)
    {
        if (regex.IsMatch(name))
        {
            if (name.Length <= maxNameLength)
            {
                if (name.Length > 0)
                {
                    return true;
                }
                else
                {
                    errorType = "short";
                    return false;
                }
            }
            else
            {
                errorType = "long";
                return false;
            }
        }
        else
        {
            errorType = "regex";
            return false;
        }
    }

    private void Update()
    {
        // Clearing the message makes this fire once per error, wiping the rejected input when the
        // player refocuses the field.
        if(nameInputField.isFocused && errorMessage.text != "")
        {
            errorMessage.text = "";
            nameInputField.text = "";
        }
    }
    IEnumerator ChangeScene(string destination)
    {
        // Waiting for the returned fade time delays the scene load until the fade has finished.
        float fadeTime = gameObject.GetComponent<Fading>().BeginFade(1);
        yield return new WaitForSeconds(fadeTime);
        SceneManager.LoadScene(destination);
    }
}
