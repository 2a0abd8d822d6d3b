/*
 * Launcher panel: on button press it parses the level id from a label, falls back to level 1 when
 * levMgeDic has no such row, hides itself, shows the game panel and starts that level.
 */
using UnityEngine;

public class LevMgeCtrl_2 : MonoBehaviour {
    public GameObject btn_1;
    public UILabel l_id, Dspeed, m_x, m_r, m_v;
    public GameCtrl gCtrl;
    void Awake () {
        btn_1 = transform.Find("Btn").gameObject;
        l_id = transform.Find("L").GetComponent<UILabel>();
        Dspeed = transform.Find("DSpeed").GetComponent<UILabel>();
        m_x = transform.Find("M_PX").GetComponent<UILabel>();
        m_r = transform.Find("M_R").GetComponent<UILabel>();
        m_v = transform.Find("M_V").GetComponent<UILabel>();

        UIEventListener.Get(btn_1).onClick=OnBtn_1Down;
    }

    void OnBtn_1Down(GameObject go)
    {
        int l = int.Parse(l_id.text);
        int s = int.Parse(Dspeed.text);
        
        if (!MessageCtrl._instance.levMgeDic.ContainsKey(l))
        {
            l = 1;
        }
        // The game panel is activated before InitGame so its Awake has run and its child
        // references are set.
        gameObject.SetActive(false);
        gCtrl.gameObject.SetActive(true);
        gCtrl.InitGame(l);
    }
}
