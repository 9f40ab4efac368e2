/*
 * Holds serialized visual settings for a button and swaps its look. The Show methods change only
 * the base and highlight sprites, choosing the normal, Facebook or Twitter set. SetStyle instead
 * recolours the four images and toggles the shadow and outline effects from a ButtonStyle.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ButtonStyle
{
    public Color baseColour;
    public Color outlineColour;
    public Color highlightColour;
    public Color iconColour;

    public bool hasShadows;

    public bool hasOutlines;

}

public class DynamicButton : MonoBehaviour
{
    public ButtonStyle DefaultStyle;
    public ButtonStyle FacebookStyle;
    public ButtonStyle TwitterStyle;

    public Image outlineImage;
    public Image baseImage;
    public Image highlightImage;
    public Image iconImage;

    public Shadow[] shadows;
    public Outline[] outlines;
    
    [SerializeField]
    private Sprite m_normalBase;
    [SerializeField]
    private Sprite m_normalHighlight;

    [SerializeField]
    private Sprite m_facebookBase;
    [SerializeField]
    private Sprite m_facebookHighlight;

    [SerializeField]
    private Sprite m_twitterBase;
    [SerializeField]
    private Sprite m_twitterHighlight;

    /// <summary>
    /// Applies every colour and sets each listed Shadow and Outline to the style's flags, so empty
    /// arrays leave nothing to toggle.
    /// </summary>
    private void SetStyle(ButtonStyle newStyle)
    {
        outlineImage.color = newStyle.outlineColour;
        baseImage.color = newStyle.baseColour;
        highlightImage.color = newStyle.highlightColour;
        iconImage.color = newStyle.iconColour;

        foreach(Shadow s in shadows)
        {
            s.enabled = newStyle.hasShadows;
        }

        foreach(Outline o in outlines)
        {
            o.enabled = newStyle.hasOutlines;
        }
    }

    /// <summary>
    /// Colours, icon and effects are left as they are; only the two sprites change.
    /// </summary>
    public void ShowFacebookStyle()
    {
        baseImage.sprite = m_facebookBase;
        highlightImage.sprite = m_facebookHighlight;
    }

    public void ShowTwitterStyle()
    {
        baseImage.sprite = m_twitterBase;
        highlightImage.sprite = m_twitterHighlight;
    }

    public void ShowDefaultStyle()
    {
        baseImage.sprite = m_normalBase;
        highlightImage.sprite = m_normalHighlight;
    }
}
