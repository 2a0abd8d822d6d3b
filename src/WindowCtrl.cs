/*
 * Game-over window with a five-second radial countdown. It has a video button, a restart button,
 * and a timeout that returns to the start window. Restart and timeout both stop coroutines,
 * destroy the window, and count a finished game toward a video shown on every fifth one. Again
 * re-shows the game window with the current level's settings without counting a game.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WindowCtrl : MonoBehaviour
{
    public GameObject btn_1;
    public UISprite YH;
    public GameObject btn_2;

    public StartCtrl window_1;
    public GameCtrl window_2;

    /// <summary>
    /// Countdown length in seconds. fillAmount drops by deltaTime/5 each frame, reaching 0 after
    /// about five seconds.
    /// </summary>
    readonly int timeCount = 5;

    /// <summary>
    /// These public fields are overwritten by lookups here. Btn, Btn/YH and Btn_1 must be children,
    /// and StartWindow and GameWindow must be siblings.
    /// </summary>
    private void OnEnable()
    {
        btn_1 = transform.Find("Btn").gameObject;
        YH = transform.Find("Btn/YH").GetComponent<UISprite>();
        btn_2 = transform.Find("Btn_1").gameObject;
        window_1 = transform.parent.Find("StartWindow").GetComponent<StartCtrl>();
        window_2 = transform.parent.Find("GameWindow").GetComponent<GameCtrl>();
    }

    private void Start()
    {
        // The handlers are named after the buttons, not the fields: Btn shows a video and Btn_1
        // restarts at level 1.
        UIEventListener.Get(btn_1).onClick = OnBtnDown;
        UIEventListener.Get(btn_2).onClick = OnBtn_1Down;

        InitWindow();
    }

    void InitWindow()
    {
        YH.fillAmount = 1;
        // Each exit path halts this countdown with StopAllCoroutines.
        StartCoroutine("ICountDown");
    }

    void OnBtnDown(GameObject go)
    {
        AudioCtrl._instance.PlayBtnSound(1);
        // Does not close the window, so the countdown keeps running while the video shows.
        InitMVSDK._instance.ShowVideo(true);
    }

    /// <summary>
    /// Unlike restart, this calls SetLevMge without InitGame and does not count a game.
    /// </summary>
    public void Again()
    {
        StopAllCoroutines();
        Destroy(gameObject);
        window_2.gameObject.SetActive(true);
        window_2.SetLevMge();
    }

    void OnBtn_1Down(GameObject go)
    {
        AudioCtrl._instance.PlayBtnSound(1);

        StopAllCoroutines();
        Destroy(gameObject);
        // Restarts at level 1 without changing which windows are active.
        window_2.InitGame(1);

        CountGameShowVideo();
    }

    void ReturnStartWindow()
    {
        StopAllCoroutines();
        Destroy(gameObject);
        window_2.gameObject.SetActive(false);
        window_1.gameObject.SetActive(true);
        window_1.InitWindow();

        CountGameShowVideo();
    }

    /// <summary>
    /// 统计游戏局数，进行特定场数播放视频
    /// </summary>
    void CountGameShowVideo()
    {
        // The count lives on InitMVSDK._instance, so it persists across windows. Counts 1 to 4
        // pass; the fifth shows the video and resets the count to 0.
        InitMVSDK._instance.gameCount++;
        if (InitMVSDK._instance.gameCount >= 5)
        {
            InitMVSDK._instance.ShowVideo(false);
            InitMVSDK._instance.gameCount = 0;
        }
    }

    IEnumerator ICountDown()
    {
        while (true)
        {
            // Once fillAmount is no longer above 0, the next pass returns to the start window and
            // ends the coroutine.
            if (YH.fillAmount > 0)
            {
                YH.fillAmount -= Time.deltaTime / timeCount;
            }
            else
            {
                ReturnStartWindow();
                yield break;
            }

            // Yielding null resumes the loop on the next frame.
            yield return null;
        }
    }
}
