using UnityEngine;

/// <summary>
/// Кошелёк игрока: награда за победы, траты в лавке лечения, сохранение.
/// </summary>
public class CurrencyStorage : MonoBehaviour
{
    public static CurrencyStorage Instance { get; private set; }

    public int Amount { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void Add(int amount)
    {
        Amount += amount;
        Debug.Log($"[CurrencyStorage] +{amount}, всего: {Amount}");
    }

    /// <summary>Списывает сумму, только если её хватает.</summary>
    public bool Spend(int amount)
    {
        if (Amount < amount)
        {
            return false;
        }

        Amount -= amount;
        Debug.Log($"[CurrencyStorage] -{amount}, осталось: {Amount}");
        return true;
    }

    /// <summary>Выставляет сумму из сохранения.</summary>
    public void LoadAmount(int amount)
    {
        Amount = amount;
    }
}
