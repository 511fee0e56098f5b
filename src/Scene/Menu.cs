/*
 * Drives the main menu. On start it polls the AR session state each frame and shows it as status
 * text. Once AR is unsupported, ready or tracking, it enables the new-game and load-game buttons.
 * Starting a game copies the toggles into Residuum's static settings and loads the main scene,
 * where Interaction reads them. A new game deletes saved data first.
 */
using System.Collections;
using Residuum.Interaction;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.XR.ARFoundation;
using Input = UnityEngine.Input;

namespace Residuum.Scene
{
public class Menu : MonoBehaviour
{
    public GameObject currentActiveMenu;
    public UnityEngine.UI.Text augmentedRealityStatusText;
    public Button newGameButton;
    public Button loadGameButton;
    public Toggle augmentedRealityPlanesVisibleToggle;
    public Toggle debugModeToggle;

    private void Start()
    {
        StartCoroutine(InitializeAugmentedReality());
    }

    private IEnumerator InitializeAugmentedReality()
    {
        // The availability check runs as its own coroutine and is not awaited; the loop below
        // polls ARSession.state instead.
        StartCoroutine(ARSession.CheckAvailability());

        var ready = false;

        // The loop ends only on Unsupported, Ready or SessionTracking; other states, such as
        // NeedsInstall, keep it waiting with the buttons left unchanged.
        while (!ready)
        {
            switch (ARSession.state)
            {
            case ARSessionState.None:
                augmentedRealityStatusText.text = "No AR State";
                break;
            case ARSessionState.Unsupported:
                augmentedRealityStatusText.text = "AR Unsupported";
                ready = true;
                break;
            case ARSessionState.CheckingAvailability:
                augmentedRealityStatusText.text = "Checking AR Availability";
                break;
            case ARSessionState.NeedsInstall:
                augmentedRealityStatusText.text = "AR Update Required";
                break;
            case ARSessionState.Installing:
                augmentedRealityStatusText.text = "AR Update Installing";
                break;
            case ARSessionState.Ready:
                augmentedRealityStatusText.text = "AR Ready";
                ready = true;
                break;
            case ARSessionState.SessionInitializing:
                augmentedRealityStatusText.text = "AR Session Initializing";
                break;
            case ARSessionState.SessionTracking:
                augmentedRealityStatusText.text = "AR Session Tracking";
                ready = true;
                break;
            default:
                throw new System.ArgumentOutOfRangeException();
            }

            // Waits one frame before checking the state again.
            yield return null;
        }

        newGameButton.interactable = true;
        loadGameButton.interactable = true;
    }

    public void OpenMenu(GameObject menu)
    {
        // Hides the current menu before showing the new one, so currentActiveMenu must already be
        // set.
        currentActiveMenu.SetActive(false);
        currentActiveMenu = menu;
        currentActiveMenu.SetActive(true);
    }

    public void ExitGame()
    {
        if (Application.isEditor)
            Debug.Log("Application would close if not in editor.");
        else
            Application.Quit();
    }

    public void NewGame()
    {
        Data.Delete();
        StartGame();
    }

    public void LoadGame()
    {
        StartGame();
    }

    private void StartGame()
    {
        // Settings are written before the scene loads so Interaction.Start and Update in the main
        // scene can read them.
        Residuum.AugmentedRealityPlanesVisible = augmentedRealityPlanesVisibleToggle.isOn;
        Residuum.DebugMode = debugModeToggle.isOn;
        SceneManager.LoadScene("main");
    }
}
}
