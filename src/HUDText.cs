/*
 * Floating score popup: SetShow sets the sprite, then after _delay it fades out and rises 100
 * units over one second, and the object is destroyed 2.5 seconds after SetShow. spr is fetched in
 * OnEnable, so the object must be enabled before SetShow.
 */
using UnityEngine;

public class HUDText : MonoBehaviour {
    private UISprite spr;
    public float _delay;

    private void OnEnable()
    {
        spr = GetComponent<UISprite>();
    }

    public void SetShow(string _str)
    {
        spr.spriteName = _str;
        Move();
        DestroyItems();
    }

    void Move()
    {
        TweenAlpha ta = gameObject.AddComponent<TweenAlpha>();
        ta.from=1;
        ta.to = 0;
        ta.delay = _delay;
        ta.duration = 1;

        TweenPosition tp = gameObject.AddComponent<TweenPosition>();
        tp.from = transform.localPosition;
        tp.to = transform.localPosition + new Vector3(0,100,0);
        tp.delay = _delay;
        tp.duration =1;
    }

    void DestroyItems()
    {
        Destroy(gameObject,2.5f);
    }

}
