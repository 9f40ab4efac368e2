using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The cross promotion on screen: its image over its background colour, a button that opens the
/// promoted link and one that closes it. Lives under its CrossPromotionPlaceholder.
/// </summary>
public class CrossPromotionUI : MonoBehaviour
{
    [SerializeField]
    private RawImage m_image;
    [SerializeField]
    private Image m_background;

    private CrossPromotionData m_data;

    public void Refresh(CrossPromotionData a_data)
    {
        m_data = a_data;
        m_image.texture = a_data.Texture2d;

        if (a_data.BackgroundColor.HasValue)
        {
            m_background.color = a_data.BackgroundColor.Value;
        }
    }

    // Affirmative button
    public void OnAffirmativePressed()
    {
        Application.OpenURL(m_data.AffirmativeAction);
        OnClosePressed();
    }

    // Close button
    public void OnClosePressed()
    {
        transform.parent.GetComponent<CrossPromotionPlaceholder>().Hide();
    }
}
