/*
 * Shows the coin count of the shared save record in this object's text on request.
 */
using TMPro;
using UnityEngine;

[RequireComponent(typeof(TextMeshProUGUI))]
public class UIViewCoin : MonoBehaviour
{
    public void UpdateCoinText()
    {
        GetComponent<TextMeshProUGUI>().text = SaveGameController.Instance.SaveGameData.Coin.ToString();
    }
}
