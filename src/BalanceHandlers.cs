/*
 * Pays a gift into one balance: each handler passes a reference to its own field of
 * PlayerGlobalSettings, and Add adds the amount, saves the whole settings file, then writes the
 * new total to the handler's text.
 */
using UnityEngine;
using UnityEngine.UI;

// Adds to one of the player's balances and shows the new balance
internal abstract class BalanceHandler : MonoBehaviour
{
    [SerializeField]
    Text balanceText;

    protected void Add(ref int balance, int amount)
    {
        // For example, 100 coins on top of 250 saves 350 and shows 350.
        balance += amount;
        PlayerGlobalSettings.Instance.SaveToDefaultPath();
        balanceText.text = balance.ToString();
    }
}

internal class CoinsHandler : BalanceHandler
{
    internal void AddCoinsAnimation(int amount)
    {
        Add(ref PlayerGlobalSettings.Instance.Coins, amount);
    }
}

internal class SoulsHandler : BalanceHandler
{
    internal void AddSoulsAnimation(int amount)
    {
        Add(ref PlayerGlobalSettings.Instance.Souls, amount);
    }
}

internal class EnergyHandler : BalanceHandler
{
    internal void AddEnergyRouletteAndDaily(int amount)
    {
        Add(ref PlayerGlobalSettings.Instance.Energy, amount);
    }
}
