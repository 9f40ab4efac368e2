/*
 * Shared types: achievement categories, match criteria, and a message contract whose subscribers
 * receive whatever Send passes, which is null by default.
 */
using System;

[Serializable]
public enum AchievementType
{
    /// <summary>
    /// Values are implicit from zero in declaration order, so reordering or inserting members
    /// changes every later member's number.
    /// </summary>
    SCORE,
    UNLOCK,
    COIN,
    EVENT,
    JUMPS,
    JUMPED_OBSTACLES,
    HIT_OBSTACLES,
    REVIVE,
    NEW_HIGHSCORE,
    MISSIONS,
    ACHIEVEMENTS,
    REWARDED_ADS,
    PURCHASE,
    CONSECUTIVE_DAYS,
    REFERAL,
    DISTANCE
}

[Serializable]
public enum MatchCriteria
{
    EQUAL,
    GREATER_OR_EQUAL
}

public delegate void MessageHandler(object data);

public interface IMessage
{
    string type { get; }
    void AddSubscriber(MessageHandler callback);
    void RemoveSubscriber(MessageHandler callback);
    void Send(object data = null);
}
