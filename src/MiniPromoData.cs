/*
 * Holds a mini promotion's switch, date range, count and options, and a default instance leaves
 * options null.
 */
using System.Collections.Generic;
using UnityEngine;

public struct MiniPromoData
{
    public bool Enabled;
    public long StartDate;
    public long ExpiryDate;
    public long PromoCount;
    public List<MiniPromoOption> options;
}
