/*
 * Shows a caller-supplied price string in a UI text label, replacing its text on each call.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using Fyber;



public class AutoContinuePurchasePopUp : MonoBehaviour
{
	[SerializeField]
	private Text m_priceText;

	public void SetPrice(string a_localPrice)
	{
		m_priceText.text = a_localPrice;
	}
}
