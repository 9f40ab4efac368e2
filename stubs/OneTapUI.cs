// Stand-in for the OneTapUI menu kit (DalmeTor.OneTapUI): the manager the scripts read, whose
// play button raises OnGameStarted, and the purchase flags of its game data.
using System;
using UnityEngine;

namespace DalmeTor.OneTapUI
{
    public class GameDataManager
    {
        public bool HasRemovedAdsViaIAP { get; set; }
        public bool HasPurchasedFreeContinuesIAP { get; set; }
    }

    public class OneTapManager : MonoBehaviour
    {
        public static OneTapManager Instance { get; private set; }

        public event Action OnGameStarted;

        public GameDataManager gameDataManager = new GameDataManager();

        void Awake() { Instance = this; }

        /// <summary>The player taps play.</summary>
        public void PlayPressed()
        {
            if (OnGameStarted != null) OnGameStarted();
        }
    }
}
