/*
 * Loads every level row once in Awake from the Text/LevMge resource into levMgeDic, a map from
 * level id to LevMge_1 that other panels read through the static _instance.
 */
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

    void ReadLevMge()
    {
        TextAsset ta = Resources.Load("Text/LevMge") as TextAsset;
        string[] lines = ta.text.Split('\n');
        for (int i = 1; i < lines.Length; i++)
        {
            string[] str = lines[i].Split(',');
            levMgeDic.Add(int.Parse(str[0]), new LevMge_1(
                int.Parse(str[1]), int.Parse(str[2]), int.Parse(str[3]), int.Parse(str[4]),
                int.Parse(str[5]), int.Parse(str[6]), int.Parse(str[7]), int.Parse(str[8]), int.Parse(str[9]),
                int.Parse(str[10]), int.Parse(str[11]), int.Parse(str[12]), int.Parse(str[13]),
                int.Parse(str[14]), int.Parse(str[15]), int.Parse(str[16]), int.Parse(str[17]),
                int.Parse(str[18]), int.Parse(str[19]), int.Parse(str[20]), int.Parse(str[21]),
                int.Parse(str[22]), int.Parse(str[23]), int.Parse(str[24]), int.Parse(str[25])));
        }
    }
}
