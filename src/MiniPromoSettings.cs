/*
 * Asset, created from the editor menu, holding a list of Promo entries.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "MiniPromoSettings")]
public class MiniPromoSettings : ScriptableObject
{
    public Promo[] m_promos;
}
