using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Main-menu window where the player enters a name on desktop builds.
/// </summary>
public class ConfigurePlayerName : MonoBehaviour
{
    // the place to set the player's name (main menu)
    public GameObject Button_Confirmation;

    private string _playerName = string.Empty;
    private GameManager _gameManager;

    // Use this for initialization
    void Start()
    {
        _gameManager = FindObjectOfType<GameManager>();

        if (Application.platform == RuntimePlatform.Android)
        {
            // don't display the player name window on Android
            return;
        }

        DisplayPlayerNameWindow();
    }

    public void SetPlayerName(string name)
    {
        PlayerPrefs.SetString("PlayerName", name);
        _playerName = name;
        _gameManager.MainMenuButtons.Find(x => x.name == "Window_SetPlayerName").SetActive(false);
    }

    /// <summary>
    /// The name loaded when the window opened, or the one saved since.
    /// </summary>
    public string GetPlayerName()
    {
        return _playerName;
    }

    public void DisplayPlayerNameWindow()
    {
        GameObject configWindow = _gameManager.MainMenuButtons.Find(x => x.name == "Window_SetPlayerName");

        // Prefills the input field with the saved name so returning players can just confirm.
        if (PlayerPrefs.HasKey("PlayerName"))
        {
            _playerName = PlayerPrefs.GetString("PlayerName");
            // set the input field text
            configWindow.transform.FindChild("Buttons/NamePanel/Name/InputField").GetComponent<InputField>().text = _playerName;
        }

        configWindow.SetActive(true);
        configWindow.GetComponent<Animation>().Play();
    }

    public void DisplayConfirmation(InputField nameInputField)
    {
        // Keeps the confirm button disabled while the field is empty.
        if(string.Equals(nameInputField.text, string.Empty))
        {
            Button_Confirmation.GetComponent<Button>().interactable = false;
        }
        else
        {
            Button_Confirmation.GetComponent<Button>().interactable = true;
        }
    }

    public void ConfirmPlayerName_Click(InputField inputField)
    {
        _gameManager.Audio_UIClick.Play();
        // Checked again on click so an empty name is never saved, even if the button state is out
        // of date.
        if (!string.Equals(inputField.text, string.Empty))
        {
            SetPlayerName(inputField.text);
            _gameManager.ToggleMainMenu(true);
        }
    }
}
