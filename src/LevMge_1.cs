/*
 * Serializable record of one level's settings, all stored as integers: a D group, an M group for
 * the moving mechanism, and L and R groups with matching fields for the left and right mechanisms.
 * The parameterless constructor leaves every field at zero. The full constructor copies its 25
 * arguments into the 25 fields in declaration order.
 */
using UnityEngine;

/// <summary>
/// The attribute lets Unity serialize instances, for example as inspector-visible fields of a
/// component.
/// </summary>
[System.Serializable]
public class LevMge_1
{
    public int D_w;
    public int D_p;
    public int D_r;
    public int D_v;
    public int M_w;
    public int M_py;
    public int M_px;
    public int M_r;
    public int M_v;
    public int L_l;
    public int L_x;
    public int L_cd;
    public int L_s;
    public int L_p;
    public int L_r;
    public int L_v;
    public int L_d;
    public int R_l;
    public int R_x;
    public int R_cd;
    public int R_s;
    public int R_p;
    public int R_r;
    public int R_v;
    public int R_d;
    public LevMge_1() { }
    /// <summary>
    /// All parameters are ints, so two arguments given in the wrong order still compile and
    /// silently land in the wrong fields; callers must follow the field order exactly.
    /// </summary>
    public LevMge_1(int _Dw,int _Dp, int _Dr, int _Dv,int _Mw, int _Mpy, int _Mpx, int _Mr, int _Mv,
        int _Ll, int _Lx, int _Lcd, int _Ls, int _Lp, int _Lr, int _Lv, int _Ld,
        int _Rl, int _Rx, int _Rcd, int _Rs, int _Rp, int _Rr, int _Rv, int _Rd)
    {
        D_w = _Dw;
        D_p = _Dp;
        D_r = _Dr;
        D_v = _Dv;
        M_w = _Mw;
        M_py = _Mpy;    //移动最低点的y坐标
        M_px = _Mpx;    //移动到最左边的x坐标值
        M_r = _Mr;      //机关半径
        M_v = _Mv;      //机关速度
        L_l = _Ll;      //左边机关距离门的y值
        L_x = _Lx;      //左边机关横坐标值
        L_cd = _Lcd;    //左边机关转动角度
        L_s = _Ls;      //左边机关半径
        L_p = _Lp;      //左边机关序号
        L_r = _Lr;      //左边机关速度
        L_v = _Lv;      //左边机关变速
        L_d = _Ld;      //左边机关方向  0 1 2
        R_l = _Rl;      //右边机关距离门的y值
        R_x = _Rx;      //右边机关横坐标值
        R_cd = _Rcd;    //右边机关转动角度
        R_s = _Rs;      //右边机关半径
        R_p = _Rp;      //右边机关序号
        R_r = _Rr;      //右边机关速度
        R_v = _Rv;      //右边机关变速
        R_d = _Rd;      //右边机关方向  0 1 2
    }



}
