using System.Collections.Generic;
using UnityEngine;

public class MessageCtrl : MonoBehaviour {
    public static MessageCtrl _instance;
    public Dictionary<int, LevMge_1> levMgeDic = new Dictionary<int, LevMge_1>();
    private void Awake()
    {
        _instance = this;
        ReadLevMge();
    }

    /// <summary>
    /// Skips the header row; each later row needs 26 integer columns: the level ID, then 25 values
    /// in LevMge_1 constructor order.
    /// </summary>
    void ReadLevMge()
    {
        TextAsset ta = Resources.Load("Text/LevMge") as TextAsset;
        // A trailing newline leaves an empty last row, which int.Parse will reject; a repeated ID
        // makes Add throw.
        string[] lines = ta.text.Split('\n');
        for (int i = 1; i < lines.Length; i++)
        {
            string[] str = lines[i].Split(',');
            int l = int.Parse(str[0]);
            int l1 = int.Parse(str[1]);
            int l2 = int.Parse(str[2]);
            int l3 = int.Parse(str[3]);
            int l4 = int.Parse(str[4]);
            int l5 = int.Parse(str[5]);
            int l6 = int.Parse(str[6]);
            int l7 = int.Parse(str[7]);
            int l8 = int.Parse(str[8]);
            int l9 = int.Parse(str[9]);
            int l10 = int.Parse(str[10]);
            int l11 = int.Parse(str[11]);
            int l12 = int.Parse(str[12]);
            int l13 = int.Parse(str[13]);
            int l14 = int.Parse(str[14]);
            int l15 = int.Parse(str[15]);
            int l16 = int.Parse(str[16]);
            int l17 = int.Parse(str[17]);
            int l18 = int.Parse(str[18]);
            int l19 = int.Parse(str[19]);
            int l20 = int.Parse(str[20]);
            int l21 = int.Parse(str[21]);
            int l22 = int.Parse(str[22]);
            int l23 = int.Parse(str[23]);
            int l24 = int.Parse(str[24]);
            int l25 = int.Parse(str[25]);
            levMgeDic.Add(l, new LevMge_1(l1, l2, l3, l4, l5, l6, l7, l8,l9, l10, l11, l12, l13, l14, l15, l16, l17, l18, l19, l20, l21, l22, l23, l24, l25));
        }
    }
}
