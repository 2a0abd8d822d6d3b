/*
 * Runs one round of a goal-shooting game. SetLevMge reads the current level row from MessageCtrl,
 * resets the ball, timer and sliders, places the door and three elastic obstacles with paired
 * TweenPosition components, and starts the side-elastic coroutines. StartTime drains the time
 * slider until a shot is made or time runs out, which calls GameOver. AddScore freezes the board,
 * scores by how much time was left, and redraws the score as digit sprites. Spawned tweens, men
 * and digits are tracked in lists so ClearTween and ClearNum can remove them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameCtrl : MonoBehaviour {
    public static GameCtrl _instance;
    public GameObject ball;
    public UIGrid score;
    public UISlider s_time;
    public UISprite FG;
    public Transform door;
    public Transform elastic_1,elastic_2;
    public UISlider banL, banR;
    public Transform elastic_3;
    public Animator ani;
    public GameObject btn_1;
    /// <summary>
    /// Every TweenPosition added by the Set methods; ClearTween destroys them and SetLevMge empties
    /// the list before the next level adds its own.
    /// </summary>
    public List<TweenPosition> tpList=new List<TweenPosition>();
    /// <summary>
    /// Man sprites spawned under elastic_3 by SetElastic_3; ClearTween destroys them.
    /// </summary>
    public List<GameObject> manList = new List<GameObject>();
    /// <summary>
    /// Digit sprites currently in the score grid; ClearNum destroys them before UpdateShow draws
    /// new ones.
    /// </summary>
    public List<GameObject> numList = new List<GameObject>();
    /// <summary>
    /// ID keys levMgeDic; idScore is the points of the latest goal and lastScore carries that value
    /// into the next ComputeScore call.
    /// </summary>
    public int ID,idScore, lastScore;
    /// <summary>
    /// Seconds for the left (1) and right (2) elastic slider to drain (cd) and fill (live); a cd of
    /// 0 keeps that side's coroutine from starting.
    /// </summary>
    public int cdNum_1,liveNum_1, cdNum_2,liveNum_2;
    /// <summary>
    /// timeNum is how many seconds the time slider takes to empty from full.
    /// </summary>
    public int scoreNum, timeNum;
    public bool IsGameOver,IsPause, IsShoot;
    public GameObject LoseWindow,PauseWindow;
    public GameObject s, YD, TS;
    private void Awake()
    {
        _instance = this;
        ball = transform.Find("CenterContainer/Player").gameObject;
        score = transform.Find("UpContainer/Score").GetComponent<UIGrid>();
        s_time= transform.Find("UpContainer/BG").GetComponent<UISlider>();
        FG= transform.Find("UpContainer/BG/FG").GetComponent<UISprite>();
        door = transform.Find("CenterContainer/Door");
        elastic_1 = transform.Find("CenterContainer/Elastic_1");
        elastic_2 = transform.Find("CenterContainer/Elastic_2");
        banL = transform.Find("CenterContainer/Elastic_1").GetComponent<UISlider>();
        banR = transform.Find("CenterContainer/Elastic_2").GetComponent<UISlider>();
        elastic_3 = transform.Find("CenterContainer/Elastic_3");
        ani= transform.Find("UpContainer/BG").GetComponent<Animator>();
        btn_1= transform.Find("UpContainer/Btn").gameObject;
        LoseWindow = Resources.Load("Prefab/Window") as GameObject;
        PauseWindow = Resources.Load("Prefab/PauseWindow") as GameObject;
        s= Resources.Load("Prefab/S") as GameObject;

        YD = Resources.Load("Prefab/YD") as GameObject;
        UIEventListener.Get(btn_1).onClick=OnBtn_1Down;
    }

    /// <summary>
    /// Freezes play by zeroing timeScale: the tweens have ignoreTimeScale false and the coroutines
    /// scale by deltaTime, so both stand still while paused.
    /// </summary>
    void OnBtn_1Down(GameObject go)
    {
        Time.timeScale = 0;
        IsPause = true;
        Instantiate(PauseWindow, transform.parent);
    }
    /// <summary>
    /// Resets score and combo state and draws 0 before building the level; _id must be a key of
    /// levMgeDic, since SetLevMge indexes it directly.
    /// </summary>
    public void InitGame(int _id)
    {
        ID = _id;
        scoreNum = 0;
        lastScore = 0;
        idScore = 0;
        UpdateShow();
        SetLevMge();
    }
    /// <summary>
    /// Moves to the next level, wrapping back to 1 when the next ID has no row, so level 1 is
    /// expected to exist.
    /// </summary>
    public void ChangeID()
    {
        ID++;
        if (!MessageCtrl._instance.levMgeDic.ContainsKey(ID))
        {
            ID = 1;
        }
    }
    /// <summary>
    /// Order matters: ball and timer are reset, each obstacle gets fresh tweens from the level row,
    /// cd and live times are stored before StartGame reads them, and an L_l or R_l of 0 hides that
    /// side's elastic.
    /// </summary>
    public void SetLevMge()
    {
        IsGameOver = false;
        IsPause = false;
        // Only forgets the old references; the components themselves are destroyed by ClearTween
        // in AddScore or GameOver.
        tpList.Clear();
        ball.transform.localPosition = new Vector3(0, -464, 0);
        timeNum = 10;
        s_time.value = 1;
        FG.spriteName = "lan";
        SetBall(22, 0);
        // The door always starts moving toward +x, since _dir is passed as 1.
        SetDoor(
            MessageCtrl._instance.levMgeDic[ID].D_w, 
            MessageCtrl._instance.levMgeDic[ID].D_p,
            MessageCtrl._instance.levMgeDic[ID].D_r,
            1,
            MessageCtrl._instance.levMgeDic[ID].D_v);
        SetElastic_1(
            MessageCtrl._instance.levMgeDic[ID].L_p,
            MessageCtrl._instance.levMgeDic[ID].L_s,
            MessageCtrl._instance.levMgeDic[ID].L_r,
            MessageCtrl._instance.levMgeDic[ID].L_d,
            MessageCtrl._instance.levMgeDic[ID].L_v);
        SetElastic_2(
            MessageCtrl._instance.levMgeDic[ID].R_p,
            MessageCtrl._instance.levMgeDic[ID].R_s,
            MessageCtrl._instance.levMgeDic[ID].R_r,
            MessageCtrl._instance.levMgeDic[ID].R_d,
            MessageCtrl._instance.levMgeDic[ID].R_v);
        SetElastic_3(
            MessageCtrl._instance.levMgeDic[ID].M_w,
            MessageCtrl._instance.levMgeDic[ID].M_px,
            MessageCtrl._instance.levMgeDic[ID].M_py,
            MessageCtrl._instance.levMgeDic[ID].M_r,
            MessageCtrl._instance.levMgeDic[ID].M_v);
        SetElasticCDL(MessageCtrl._instance.levMgeDic[ID].L_cd,
            MessageCtrl._instance.levMgeDic[ID].L_x);
        SetElasticCDR(MessageCtrl._instance.levMgeDic[ID].R_cd,
            MessageCtrl._instance.levMgeDic[ID].R_x);
        if(MessageCtrl._instance.levMgeDic[ID].L_l== 0)
        {
            elastic_1.gameObject.SetActive(false);
        }
        else
        {
            elastic_1.gameObject.SetActive(true);
        }
        if (MessageCtrl._instance.levMgeDic[ID].R_l == 0)
        {
            elastic_2.gameObject.SetActive(false);
        }
        else
        {
            elastic_2.gameObject.SetActive(true);
        }
        CreateTS();
        StartGame();
    }
    
    /// <summary>
    /// Spawns the YD guide only on level 1 and only when none exists yet; DestroyTS removes it on a
    /// goal or game over.
    /// </summary>
    void CreateTS()
    {
        if (ID != 1 || TS!=null) return;
        TS = Instantiate(YD, transform);
    }
    
    public void DestroyTS()
    {
        if (TS != null)
        {
            Destroy(TS);
        }
    }
    /// <summary>
    /// A side whose cd is 0 never starts its cycle, so its slider stays at the 0 set by SetInitCDL
    /// or SetInitCDR.
    /// </summary>
    public void StartGame()
    {
        if (cdNum_1 != 0)
        {
            StartCoroutine("ILiveCtrlL");
        }
        if (cdNum_2 != 0)
        {
            StartCoroutine("ILiveCtrlR");
        }
    }

    void StopGame()
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// Kept apart from SetLevMge, so the countdown only runs once this is called.
    /// </summary>
    public void StartTime()
    {
        s_time.value = 1;
        FG.spriteName = "lan";
        StartCoroutine(IShootTime());
    }

    /// <summary>
    /// Each frame removes deltaTime/timeNum, so with timeNum 10 a full bar empties in 10 seconds,
    /// about 0.00167 per frame at 60 fps. A shot ends the countdown and puts the animator value
    /// back to 1.
    /// </summary>
    IEnumerator IShootTime()
    {
        while (true)
        {
            if (IsShoot) { ani.SetFloat("value_1", 1); yield break; }
            s_time.value -= Time.deltaTime / timeNum;
            ani.SetFloat("value_1", s_time.value);
            ShowSlider();
            // The exact check against 0 works because the slider value stops at 0 instead of going
            // negative.
            if (s_time.value == 0)
            {
                ani.SetFloat("value_1", 1);
                GameOver();
                yield break;
            }
            if (IsGameOver) yield break;
            yield return null;
        }
    }
    /// <summary>
    /// The 0.66 and 0.33 thresholds match the bands in ComputeScore, so the colour shows which
    /// score a goal would earn right now.
    /// </summary>
    void ShowSlider()
    {
        if (s_time.value >= 0.66f)
        {
            FG.spriteName = "lan";
        }
        else if (s_time.value >= 0.33f)
        {
            FG.spriteName = "huang";
        }
        else
        {
            FG.spriteName = "hong";
        }
    }
    public void SetBall( int _ridus, int _speed)
    {
        IsShoot = false;
        ball.GetComponent<PlayerCtrl>().SetBall(_ridus, _speed);
    }

    /// <summary>
    /// Block width is 35/366 of the door width: a 366-wide door gets 35-wide blocks centred at
    /// ±(183 − 17.5) = ±165.5 and a scoring collider 366 − 70 = 296 wide. _wid / 2 is integer
    /// division, so an odd width loses half a unit.
    /// </summary>
    void SetDoor(int _wid,int _locP,int _range,int _dir, int _speed)
    {
        door.GetComponent<UISprite>().width = _wid;
        float boxsize = 35f * _wid / 366f;
        door.transform.Find("Block_R").GetComponent<BoxCollider>().size = new Vector3(boxsize, 51, 1);
        door.transform.Find("Block_L").GetComponent<BoxCollider>().size = new Vector3(boxsize, 51, 1);
        door.transform.Find("Block_R").localPosition = new Vector3(_wid / 2 - boxsize/2, -26, 0);
        door.transform.Find("Block_L").localPosition = new Vector3(-(_wid / 2 - boxsize / 2), -26, 0);
        door.GetComponent<BoxCollider>().size = new Vector3(_wid - boxsize * 2, 50, 1);
        door.localPosition = new Vector3(_locP, 360, 0);
        // Two tweens make the sweep: the first runs once from the start by _dir*_range, the second
        // then ping-pongs between that end and the mirror point on the other side, delayed by the
        // first's duration so it takes over where that one stops.
        TweenPosition tp = door.gameObject.AddComponent<TweenPosition>();
        tpList.Add(tp);
        tp.from = door.localPosition;
        tp.to = door.localPosition + new Vector3( _dir * _range, 0, 0);
        tp.style = UITweener.Style.Once;
        if (_speed != 0)
        {
            // Integer division: range 200 at speed 60 gives 3 seconds, not 3.33; with speed 0 the
            // tween keeps the duration it was created with.
            tp.duration =_range / _speed;
        }
        tp.ignoreTimeScale = false;
        TweenPosition tp_2 = door.gameObject.AddComponent<TweenPosition>();
        tpList.Add(tp_2);
        tp_2.from = tp.to;
        tp_2.to = door.localPosition - new Vector3( _dir * _range, 0, 0);
        tp_2.style = UITweener.Style.PingPong;
        if (_speed != 0)
        {
            tp_2.duration =2* _range / _speed;
        }
        tp_2.delay = tp.duration;
        tp_2.ignoreTimeScale = false;
    }

    /// <summary>
    /// Same two-tween pattern as SetDoor but vertical, at fixed x -330; height scale is _size/436,
    /// so 436 keeps natural height and 218 halves it.
    /// </summary>
    void SetElastic_1(int _locP,int _size, int _range, int _dir, int _speed)
    {
        // 坐标，大小，范围，方向，速度
        elastic_1.localPosition = new Vector3(-330, _locP, 0);
        elastic_1.localScale= new Vector3(1, _size / 436f, 1);
        TweenPosition tp = elastic_1.gameObject.AddComponent<TweenPosition>();
        tpList.Add(tp);
        tp.from = elastic_1.localPosition;
        tp.to = elastic_1.localPosition + new Vector3(0, _dir * _range, 0);
        tp.style = UITweener.Style.Once;
        if (_speed != 0)
        {
            tp.duration = _range / _speed;
        }
        tp.ignoreTimeScale = false;
        TweenPosition tp_2 = elastic_1.gameObject.AddComponent<TweenPosition>();
        tpList.Add(tp_2);
        tp_2.from = tp.to;
        tp_2.to = elastic_1.localPosition - new Vector3(0, _dir * _range, 0);
        tp_2.style = UITweener.Style.PingPong;
        if (_speed != 0)
        {
            tp_2.duration = 2 * _range / _speed;
        }
        tp_2.delay = tp.duration;
        tp_2.ignoreTimeScale = false;
    }

    /// <summary>
    /// Mirror of SetElastic_1 at x 330, fed by the right-side level values.
    /// </summary>
    void SetElastic_2(int _locP, int _size, int _range, int _dir, int _speed)
    {
        // 坐标，大小，范围，方向，速度
        elastic_2.localPosition = new Vector3(330, _locP, 0);
        elastic_2.localScale = new Vector3(1, _size / 436f, 1);
        TweenPosition tp = elastic_2.gameObject.AddComponent<TweenPosition>();
        tpList.Add(tp);
        tp.from = elastic_2.localPosition;
        tp.to = elastic_2.localPosition + new Vector3(0, _dir * _range, 0);
        tp.style = UITweener.Style.Once;
        if (_speed != 0)
        {
            tp.duration = _range / _speed;
        }
        tp.ignoreTimeScale = false;
        TweenPosition tp_2 = elastic_2.gameObject.AddComponent<TweenPosition>();
        tpList.Add(tp_2);
        tp_2.from = tp.to;
        tp_2.to = elastic_2.localPosition - new Vector3(0, _dir * _range, 0);
        tp_2.style = UITweener.Style.PingPong;
        if (_speed != 0)
        {
            tp_2.duration = 2*_range / _speed;
        }
        tp_2.delay = tp.duration;
        tp_2.ignoreTimeScale = false;
    }
    /// <summary>
    /// Always starts rightward by _range, then ping-pongs between that point and _range to the left
    /// of the start; there is no direction parameter here.
    /// </summary>
    void SetElastic_3(int _wid, int _locPX,int _LocPY, int _range, int _speed)
    {
        elastic_3.localPosition = new Vector3(_locPX, _LocPY, 0);
        // The collider is 20 units narrower than the configured width.
        elastic_3.GetComponent<BoxCollider>().size=new Vector3(_wid-20,72, 0);
        TweenPosition tp = elastic_3.gameObject.AddComponent<TweenPosition>();
        tpList.Add(tp);
        tp.from = elastic_3.localPosition;
        tp.to = elastic_3.localPosition + new Vector3( _range, 0, 0);
        tp.style = UITweener.Style.Once;
        if (_speed != 0)
        {
            tp.duration = _range / _speed;
        }
        tp.ignoreTimeScale = false;
        TweenPosition tp_2 = elastic_3.gameObject.AddComponent<TweenPosition>();
        tpList.Add(tp_2);
        tp_2.from = tp.to;
        tp_2.to = elastic_3.localPosition + new Vector3(-_range, 0, 0);
        tp_2.style = UITweener.Style.PingPong;
        if (_speed != 0)
        {
            tp_2.duration = 2*_range / _speed;
        }
        tp_2.delay = tp.duration;
        tp_2.ignoreTimeScale = false;
        // One Man sprite per full 50 units of width, so 230 gives 4; repositionNow makes the
        // UIGrid lay them out on its next update.
        int num = _wid / 50;
        for(int i = 0; i < num; i++)
        {
            GameObject go=Instantiate( Resources.Load("Prefab/Man"),elastic_3) as GameObject;
            go.GetComponent<UISprite>().depth=2;
            manList.Add(go);
        }
        elastic_3.GetComponent<UIGrid>().repositionNow=true;
    }

    void SetElasticCDL(int _cd,int _live)
    {
        cdNum_1 = _cd;
        liveNum_1 = _live;
        SetInitCDL();
    }

    void SetElasticCDR(int _cd, int _live)
    {
        cdNum_2 = _cd;
        liveNum_2 = _live;
        SetInitCDR();
    }
    void SetInitCDL()
    {
        banL.value = 0;
    }
    void SetInitCDR()
    {
        banR.value = 0;
    }

    /// <summary>
    /// Left cycle: the slider fills 0 to 1 over liveNum_1 seconds, ICDCtrlL drains it over cdNum_1
    /// seconds, it is reset to 0 and the loop repeats until IsGameOver or StopAllCoroutines. With
    /// live 3 and cd 2 one cycle takes about 5 seconds.
    /// </summary>
    IEnumerator ILiveCtrlL()
    {
        while (true)
        {
            if (banL.value < 1)
            {
                banL.value += Time.deltaTime / liveNum_1;
            }
            else
            {
                // Yielding on the nested coroutine holds the fill until the drain has finished.
                yield return StartCoroutine(ICDCtrlL());
                SetInitCDL();
            }
            if (IsGameOver) yield break;
            yield return null;
        }
    }

    /// <summary>
    /// Ends by itself once the slider reaches 0, handing control back to ILiveCtrlL.
    /// </summary>
    IEnumerator ICDCtrlL()
    {
        while (true)
        {
            if (banL.value > 0)
            {
                banL.value -= Time.deltaTime / cdNum_1;
            }
            else
            {
                yield break;
            }
            if (IsGameOver) yield break;
            yield return null;
        }
    }

    /// <summary>
    /// Right-side copy of ILiveCtrlL using banR, liveNum_2 and cdNum_2.
    /// </summary>
    IEnumerator ILiveCtrlR()
    {
        while (true)
        {
            if (banR.value < 1)
            {
                banR.value += Time.deltaTime / liveNum_2;
            }
            else
            {
                yield return StartCoroutine(ICDCtrlR());
                SetInitCDR();
            }
            if (IsGameOver) yield break;
            yield return null;
        }
    }

    IEnumerator ICDCtrlR()
    {
        while (true)
        {
            if (banR.value > 0)
            {
                banR.value -= Time.deltaTime / cdNum_2;
            }
            else
            {
                yield break;
            }
            if (IsGameOver) yield break;
            yield return null;
        }
    }

    /// <summary>
    /// StopGame also ends IShootTime, so the slider keeps the time left when the goal landed;
    /// ComputeScore reads it before anything resets it, then display, goal effect, popup, sound and
    /// the total sent to StartCtrl follow.
    /// </summary>
    public void AddScore()
    {
        StopGame();
        ClearTween();
        DestroyTS();
        ComputeScore();
        UpdateShow();
        CreateGoal();
        CreateHUD();
        PlaySound();
        StartCtrl._instance.UpdateScore(scoreNum);
    }

    /// <summary>
    /// Clip 3 for 6- and 9-point goals, clip 4 otherwise; either way the background resumes once
    /// the clip ends.
    /// </summary>
    public void PlaySound()
    {
        if(idScore == 6 || idScore == 9)
        {
            AudioCtrl._instance.PlaySound(3,true);
        }
        else
        {
            AudioCtrl._instance.PlaySound(4, true);
        }
    }
    /// <summary>
    /// One sprite per decimal digit, named by the digit: 257 gives sprites 2, 5 and 7. A score of
    /// 1000 or more matches no branch and leaves the grid empty.
    /// </summary>
    public void UpdateShow()
    {
        ClearNum();
        if (scoreNum < 10)
        {
            GameObject go = Instantiate(s, score.transform);
            numList.Add(go);
            go.GetComponent<UISprite>().spriteName = scoreNum.ToString();
            go.GetComponent<UISprite>().MakePixelPerfect();
            score.repositionNow = true;
        }
        else if (scoreNum < 100)
        {
            GameObject go = Instantiate(s, score.transform);
            numList.Add(go);
            go.GetComponent<UISprite>().spriteName = (scoreNum / 10).ToString();
            go.GetComponent<UISprite>().MakePixelPerfect();
            GameObject go_2 = Instantiate(s, score.transform);
            numList.Add(go_2);
            go_2.GetComponent<UISprite>().spriteName = (scoreNum % 10).ToString();
            go_2.GetComponent<UISprite>().MakePixelPerfect();
            score.repositionNow = true;
        }
        else if (scoreNum < 1000)
        {
            GameObject go = Instantiate(s, score.transform);
            numList.Add(go);
            go.GetComponent<UISprite>().spriteName = (scoreNum / 100).ToString();
            go.GetComponent<UISprite>().MakePixelPerfect();
            GameObject go_2 = Instantiate(s, score.transform);
            numList.Add(go_2);
            go_2.GetComponent<UISprite>().spriteName = ((scoreNum % 100) / 10).ToString();
            go_2.GetComponent<UISprite>().MakePixelPerfect();
            GameObject go_3 = Instantiate(s, score.transform);
            numList.Add(go_3);
            go_3.GetComponent<UISprite>().spriteName = (scoreNum % 10).ToString();
            go_3.GetComponent<UISprite>().MakePixelPerfect();
            score.repositionNow = true;
        }
    }
    void CreateGoal()
    {
        Instantiate(Resources.Load("Prefab/Goal"), transform);
    }

    /// <summary>
    /// Sits 60 units above the score and shows the sprite named "jia" plus the points, e.g. jia6
    /// for a 6-point goal.
    /// </summary>
    void CreateHUD()
    {
        GameObject go = Instantiate(Resources.Load("Prefab/HUD") as GameObject, transform);
        go.transform.localPosition = score.transform.localPosition+ new Vector3(0,60,0);
        string str = "jia" + idScore;
        go.GetComponent<HUDText>().SetShow(str);
    }
    /// <summary>
    /// Under 0.33 scores 1; the middle band scores 2, or 3 right after a 2; the top band scores 3,
    /// then 6 after a 3, then 9 after a 6 or 9. Example: three quick goals give 3, 6, 9, then a
    /// middle-band goal gives 2 and the next one 3, and a top-band goal after that gives 6.
    /// </summary>
    void ComputeScore()
    {
        if (s_time.value < 0.33f)
        {
            idScore = 1;
        }
        else if (s_time.value < 0.66f)
        {
            if(lastScore == 2)
            {
                idScore = 3;
            }
            else
            {
                idScore = 2;
            }
        }
        else
        {
            if (lastScore == 9||lastScore == 6)
            {
                idScore = 9;
            }
            else if (lastScore == 3)
            {
                idScore = 6;
            }
            else
            {
                idScore = 3;
            }
        }
        scoreNum +=idScore;
        lastScore = idScore;
    }

    /// <summary>
    /// Sets IsGameOver so the cycle and countdown coroutines exit on their next check, removes
    /// tweens and the guide, and opens the lose window beside this panel.
    /// </summary>
    public void GameOver()
    {
        AudioCtrl._instance.PlaySound(8,true);
        IsShoot = false;
        IsGameOver = true;
        ClearTween();
        DestroyTS();
        Instantiate(LoseWindow, transform.parent);
    }

    /// <summary>
    /// Destroying the tweens leaves each obstacle where it stopped; the spawned men are destroyed
    /// with them.
    /// </summary>
    void ClearTween()
    {
        for (int i = 0; i < tpList.Count; i++)
        {
            Destroy(tpList[i]);
        }
        for(int i = 0; i < manList.Count; i++)
        {
            Destroy(manList[i]);
        }
    }

    void ClearNum()
    {
        for (int i = 0; i < numList.Count; i++)
        {
            Destroy(numList[i]);
        }
    }
}
