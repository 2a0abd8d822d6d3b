/*
 * Start menu that shows the best score as digit sprites, starts the game, and toggles sound.
 * InitWindow reads the best score from PlayerPrefs, and UpdateScore saves it only when beaten.
 * UpdateShow must be called afterwards for the digits to change. Awake has to run before
 * InitWindow, since InitWindow uses the loaded digit prefab and the grid, and AudioCtrl._instance
 * must already exist.
 */
using System.Collections.Generic;
using UnityEngine;

public class StartCtrl : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; if several instances exist, the last one to wake is the one referenced.
    /// </summary>
    public static StartCtrl _instance;

    GameObject S;
    UIGrid grid;
    int score;

    GameObject Btn_1;
    GameObject Btn_2;
    GameObject Btn_3;

    //记录当前关卡序号
    int ID = 1;

    /// <summary>
    /// Public, assigned outside this class; Btn_1 activates it and starts the game through it.
    /// </summary>
    public GameCtrl gCtrl;

    //记录分数下标
    List<GameObject> numList = new List<GameObject>();

    /// <summary>
    /// PlayerPrefs key for the best score; UpdateScore writes it and InitWindow reads it.
    /// </summary>
    readonly string scoreKey = "Score";
    readonly string soundOnIcon = "kaiqi";
    readonly string soundOffIcon = "guanbi";
    private void Awake()
    {
        _instance = this;
        // Digit prefab; each shown digit is a clone whose spriteName is set to that digit's
        // character.
        S = Resources.Load("Prefab/s 1") as GameObject;

        Btn_1 = transform.Find("Btn_1").gameObject;
        Btn_2 = transform.Find("Btn_2").gameObject;
        Btn_3 = transform.Find("Btn_3").gameObject;
        grid = transform.Find("Score/Grid").GetComponent<UIGrid>();
    }

    private void Start()
    {
        InitWindow();

        UIEventListener.Get(Btn_1).onClick = OnBtn_1Down;
        UIEventListener.Get(Btn_2).onClick = OnBtn_2Down;
        UIEventListener.Get(Btn_3).onClick = OnBtn_3Down;
    }

    /// <summary>
    /// The menu is hidden and the game window activated before InitGame, so the game initialises
    /// with its object active.
    /// </summary>
    void OnBtn_1Down(GameObject go)
    {
        AudioCtrl._instance.PlayBtnSound(1);

        gameObject.SetActive(false);
        gCtrl.gameObject.SetActive(true);
        gCtrl.InitGame(ID);
    }
    /// <summary>
    /// Only plays the click sound.
    /// </summary>
    void OnBtn_2Down(GameObject go)
    {
        AudioCtrl._instance.PlayBtnSound(1);
    }

    void OnBtn_3Down(GameObject go)
    {
        AudioCtrl._instance.PlayBtnSound(1);
        // The state is toggled first and the icon refreshed afterwards, so the icon reflects the
        // new state.
        AudioCtrl._instance.ChangeIsSoundOff();
        UpdateSoundIcon();
    }

    /// <summary>
    /// Shows soundOnIcon while sound is off and soundOffIcon while it is on.
    /// </summary>
    void UpdateSoundIcon()
    {
        if (AudioCtrl._instance.isSoundOff)
        {
            Btn_3.GetComponent<UISprite>().spriteName = soundOnIcon;
        }
        else
        {
            Btn_3.GetComponent<UISprite>().spriteName = soundOffIcon;
        }
    }

    public void InitWindow()
    {
        // PlaySound with no arguments is called every time the menu opens.
        AudioCtrl._instance.PlaySound();


        score = PlayerPrefs.GetInt(scoreKey, 0);
        UpdateShow();
        UpdateSoundIcon();
    }

    /// <summary>
    /// Only a higher score replaces and persists the best; an equal or lower one is ignored. The
    /// digits on screen are not refreshed here.
    /// </summary>
    public void UpdateScore(int _score)
    {
        if (_score > score)
        {
            score = _score;
            PlayerPrefs.SetInt(scoreKey, score);
        }
    }

    public void UpdateShow()
    {
        //先销毁之前显示的分数
        ClearNum();

        // Digits are split by division: 347 gives 347/100 = 3, 347%100/10 = 4 and 347%10 = 7. A
        // score of 1000 or more matches no branch, so nothing is shown after the clear.
        if (score < 10)
        {
            GameObject temp = Instantiate(S, grid.transform);
            numList.Add(temp);
            temp.GetComponent<UISprite>().spriteName = score + "";
            temp.GetComponent<UISprite>().MakePixelPerfect();
            // Asks the UIGrid to lay out its children again, placing the digits side by side in
            // creation order.
            grid.repositionNow = true;
        }
        else if (score < 100)
        {
            GameObject temp1 = Instantiate(S, grid.transform);
            numList.Add(temp1);
            temp1.GetComponent<UISprite>().spriteName = (score / 10) + "";
            temp1.GetComponent<UISprite>().MakePixelPerfect();

            GameObject temp2 = Instantiate(S, grid.transform);
            numList.Add(temp2);
            temp2.GetComponent<UISprite>().spriteName = (score % 10) + "";
            temp2.GetComponent<UISprite>().MakePixelPerfect();

            grid.repositionNow = true;
        }
        else if (score < 1000)
        {
            GameObject temp1 = Instantiate(S, grid.transform);
            numList.Add(temp1);
            temp1.GetComponent<UISprite>().spriteName = (score / 100) + "";
            temp1.GetComponent<UISprite>().MakePixelPerfect();

            GameObject temp2 = Instantiate(S, grid.transform);
            numList.Add(temp2);
            temp2.GetComponent<UISprite>().spriteName = (score % 100 / 10) + "";
            temp2.GetComponent<UISprite>().MakePixelPerfect();

            GameObject temp3 = Instantiate(S, grid.transform);
            numList.Add(temp3);
            temp3.GetComponent<UISprite>().spriteName = (score % 10) + "";
            temp3.GetComponent<UISprite>().MakePixelPerfect();

            grid.repositionNow = true;
        }
    }

    /// <summary>
    /// Destroys each digit object recorded in numList before the new ones are created.
    /// </summary>
    void ClearNum()
    {
        for (int i = 0; i < numList.Count; i++)
        {
            Destroy(numList[i]);
        }
    }

}
