/// <summary>
/// One promo listed in MiniPromoSettings. No script reads its members yet.
/// </summary>
[System.Serializable]
public class Promo
{
}
