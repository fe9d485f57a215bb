/*
 * Animates a three-piece scroll indicator to show the current page out of a page count. SetPage
 * records a target position and thumb height as fractions, and Update eases from the values shown
 * at that moment toward them over TransitionTime seconds. Begin and the Middle thumb take the
 * eased position between the rest positions of Begin and End captured in Awake, and End is moved
 * below the resized thumb.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollBar : MonoBehaviour
{
    public RectTransform Begin;
    public RectTransform Middle;
    public RectTransform End;
    public float TransitionTime = 0.45f;

    Vector3 MinPos;
    Vector3 MaxPos;
    float MaxHeight;

    int m_CurrentPage;
    /// <summary>
    /// The starting size of 1 and heights of 1 match a single page that fills the bar.
    /// </summary>
    int m_CurrentSize = 1;

    float m_StartPosNorm;
    float m_StartHeightNorm = 1;

    float m_TargetPosNorm;
    float m_TargetHeightNorm = 1;

    float m_CurrentPosNorm;
    float m_CurrentHeightNorm = 1;

    /// <summary>
    /// Starts at 1, so nothing animates until the first SetPage that changes something.
    /// </summary>
    float m_Alpha = 1;


    private void Awake()
    {
        MinPos = Begin.localPosition;
        MaxPos = End.localPosition;
        MaxHeight = Middle.sizeDelta.y;
    }

    public void SetPage(int page, int num_pages)
    {
        // Repeated calls with the same page and count leave a running transition alone. A change
        // restarts it from the values currently shown, so an interrupted animation does not jump.
        if (page != m_CurrentPage || num_pages != m_CurrentSize)
        {
            m_Alpha = 0;
            m_CurrentPage = page;
            m_CurrentSize = num_pages;
            m_StartPosNorm = m_CurrentPosNorm;
            m_StartHeightNorm = m_CurrentHeightNorm;

            // num_pages must be positive. Example: page 2 of 5 targets 0.4 of the way from the
            // Begin rest position to the End one and a thumb 0.2 of its original height.
            m_TargetPosNorm = (float)page / num_pages;
            m_TargetHeightNorm = 1f / num_pages;
        }
    }

    void Update()
    {
        if (m_Alpha < 1)
        {
            // With the default 0.45 s at 60 fps, alpha reaches 1 in about 27 frames. The clamp
            // makes the last frame land exactly on the target and then stops this block.
            m_Alpha += Time.deltaTime / TransitionTime;
            m_Alpha = Mathf.Min(1, m_Alpha);
            var curved_alpha = MathUtils.LinealToCurve(m_Alpha, MathUtils.LerpType.Smooth);
            m_CurrentPosNorm = Mathf.Lerp(m_StartPosNorm, m_TargetPosNorm, curved_alpha);
            m_CurrentHeightNorm = Mathf.Lerp(m_StartHeightNorm, m_TargetHeightNorm, curved_alpha);

            var pos = Vector3.Lerp(MinPos, MaxPos, m_CurrentPosNorm);

            Begin.localPosition = pos;
            Middle.localPosition = pos;
            Vector2 delta = Middle.sizeDelta;
            delta.y = MaxHeight * m_CurrentHeightNorm;
            Middle.sizeDelta = delta;
            var endpos = End.transform.localPosition;
            // End goes to Middle's y minus the new height, so it follows the thumb's changing
            // length.
            endpos.y = Middle.transform.localPosition.y - delta.y;
            End.transform.localPosition = endpos;
        }
    }
}
