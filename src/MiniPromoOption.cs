/// <summary>
/// One option of MiniPromoData. No script reads its members yet.
/// </summary>
[System.Serializable]
public class MiniPromoOption
{
}
