/*
 * Pause menu that either resumes the game or quits to the start window. Both buttons destroy the
 * menu and restore Time.timeScale to 1.
 */
using UnityEngine;


public class PauseWindow : MonoBehaviour
{

    GameObject btn_1;
    GameObject btn_2;
    GameCtrl gameWindow;
    StartCtrl startWindow;

    /// <summary>
    /// The lookups run in OnEnable so the references exist before Start wires the clicks. Btn_1 and
    /// Btn_2 must be children, and GameWindow and StartWindow must be siblings.
    /// </summary>
    private void OnEnable()
    {
        btn_1 = transform.Find("Btn_1").gameObject;
        btn_2 = transform.Find("Btn_2").gameObject;
        gameWindow = transform.parent.Find("GameWindow").GetComponent<GameCtrl>();
        startWindow = transform.parent.Find("StartWindow").GetComponent<StartCtrl>();
    }

    private void Start()
    {
        UIEventListener.Get(btn_1).onClick = OnBtn_1Down;
        UIEventListener.Get(btn_2).onClick = OnBtn_2Down;
    }

    void OnBtn_1Down(GameObject go)
    {
        // Destroy is deferred to the end of the frame, so the lines after it still run.
        Destroy(gameObject);
        Time.timeScale = 1;
        gameWindow.IsPause = false;
    }

    /// <summary>
    /// Quitting hides the game window and re-initialises the start window, which reloads the stored
    /// best score.
    /// </summary>
    void OnBtn_2Down(GameObject go)
    {
        Destroy(gameObject);
        Time.timeScale = 1;
        gameWindow.gameObject.SetActive(false);
        startWindow.gameObject.SetActive(true);
        startWindow.InitWindow();
    }

}
