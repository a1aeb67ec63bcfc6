/*
 * Scrolls a notice leftward in a loop. The text starts at the mask's right edge (x =
 * maskRect.width) and moves speed units per second, unscaled by default so it keeps moving when
 * timeScale is 0. It jumps back once x passes minus the text width. With speed 200, mask width 400
 * and text width 600, one pass covers 1000 units in 5 s. SetText hides the view for empty text,
 * and Play runs only when there is text.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMarquee : UIView 
{


    public float speed = 200f;
    public bool ignoreTimeScale = true;

    public Text txt_notice;

    private bool isPlay;
    private float length;
    private Vector2 velocity;
    public Rect maskRect;

    // Use this for initialization
    protected override void Awake()
    {
        base.Awake();
        InitPosition();
    }

    // Update is called once per frame
    void Update()
    {
        if (isPlay)
        {
            if (rectTransform.anchoredPosition.x < -length)
            {
                InitPosition();
            }

            rectTransform.anchoredPosition -= velocity * (ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime);
        }
    }

    public void Play(string text)
    {
        SetText(text);
        Play();
    }

    public void SetText(string text)
    {
        txt_notice.text = text;
        if (string.IsNullOrEmpty(text))
        {
            Hide();
        }
        else
        {
            Show();
        }
    }

    public void Play()
    {
        if (string.IsNullOrEmpty(txt_notice.text))
        {
            isPlay = false;
        }
        else
        {
            isPlay = true;
            // The width is read only here, so changing the text through SetText alone keeps the
            // old wrap distance until Play runs again.
            length = txt_notice.preferredWidth;
            velocity.x = speed;
            InitPosition();
        }
    }

    public void Stop()
    {
        isPlay = false;
        InitPosition();
    }

    private void InitPosition()
    {
        rectTransform.anchoredPosition = new Vector2(maskRect.width, rectTransform.anchoredPosition.y);
    }
}
