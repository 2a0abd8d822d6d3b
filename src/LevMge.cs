/*
 * LevMgeCtrl copies the text of its UILabels into a LevMge when its button is pressed, parsing
 * each as an integer, then hides itself and shows the game panel. LevMge is a plain serializable
 * holder of those integer settings, with h_door starting at 300 and the rest at 0.
 */
using UnityEngine;

public class LevMgeCtrl : MonoBehaviour {
    public static LevMgeCtrl _instance;
    public LevMge lMge = new LevMge();
    public GameObject Btn_1;
    public UILabel ridus, speed, h_door, w_door,
        poc_door, range_door, dir_door, speed_door,
        pos_L, size_L, range_L, dir_L, speed_L,
        pos_R, size_R, range_R, dir_R, speed_R,
        w_M, h_M, pos_M, cd, live;
    /// <summary>
    /// Awake does not set this, so it has to be assigned before the button is pressed.
    /// </summary>
    public GameCtrl gCtrl;
    // Use this for initialization
    void Awake()
    {
        _instance = this;
        Btn_1 = transform.Find("Btn").gameObject;
        UIEventListener.Get(Btn_1).onClick=OnBtnDown;
    }

    /// <summary>
    /// SetValue runs first, so a parse failure stops here and the panel stays open.
    /// </summary>
    void OnBtnDown(GameObject go)
    {
        SetValue();
        gameObject.SetActive(false);
        gCtrl.gameObject.SetActive(true);
    }
    /// <summary>
    /// int.Parse throws on empty or non-numeric label text; fields parsed before the failing one
    /// keep their new values.
    /// </summary>
    void SetValue()
    {
        lMge.ridus = int.Parse(ridus.text);
        lMge.speed = int.Parse(speed.text);
        lMge.h_door = int.Parse(h_door.text);
        lMge.w_door = int.Parse(w_door.text);
        lMge.poc_door = int.Parse(poc_door.text);
        lMge.range_door = int.Parse(range_door.text);
        lMge.dir_door = int.Parse(dir_door.text);
        lMge.speed_door = int.Parse(speed_door.text);
        lMge.pos_L = int.Parse(pos_L.text);
        lMge.size_L = int.Parse(size_L.text);
        lMge.range_L = int.Parse(range_L.text);
        lMge.dir_L = int.Parse(dir_L.text);
        lMge.speed_L = int.Parse(speed_L.text);
        lMge.pos_R = int.Parse(pos_R.text);
        lMge.size_R = int.Parse(size_R.text);
        lMge.range_R = int.Parse(range_R.text);
        lMge.dir_R = int.Parse(dir_R.text);
        lMge.speed_R = int.Parse(speed_R.text);
        lMge.w_M = int.Parse(w_M.text);
        lMge.h_M = int.Parse(h_M.text);
        lMge.pos_M = int.Parse(pos_M.text);
        lMge.cd = int.Parse(cd.text);
        lMge.live = int.Parse(live.text);
    }
}

[System.Serializable]
public class LevMge
{
    public int ridus, speed,
        h_door = 300, w_door, poc_door, range_door, dir_door, speed_door,
        pos_L, size_L, range_L, dir_L, speed_L,
        pos_R, size_R, range_R, dir_R, speed_R,
        w_M, h_M, pos_M, cd, live;
}
