using UnityEngine;

/// <summary>
/// The prompt to buy the full version. It calls back through GameData.UnlockLevels and
/// GameData.CloseUnlocking, which the window that opened it sets.
/// </summary>
public class UnlockLevelsWindow : MonoBehaviour {

    public string product = "full_version";

    public void Buy()
    {
        // Only a paid answer unlocks; an unpaid one leaves the prompt open.
        if (StoreStandIn.Buy(product))
        {
            GameData.Instance.fullVersion = true;
            if (GameData.Instance.UnlockLevels != null)
                GameData.Instance.UnlockLevels();
        }
    }

    public void Close()
    {
        if (GameData.Instance.CloseUnlocking != null)
            GameData.Instance.CloseUnlocking();
    }
}
