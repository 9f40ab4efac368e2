/*
 * Shows a localized price string on the coin tripler purchase pop-up.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinTriplerPurchasePopUp : MonoBehaviour
{
    [SerializeField]
    Text m_priceText;

    public void SetPrice (string a_localPrice)
    {
        m_priceText.text = a_localPrice;
    }
}
