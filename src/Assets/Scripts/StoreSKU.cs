using UnityEngine;

/// <summary>
/// The product of a shop buy button.
/// </summary>
public class StoreSKU : MonoBehaviour
{
    /// <summary>
    /// Plain scene data; nothing here validates either value.
    /// </summary>
    public string sku;
    public bool isConsumable;
}
