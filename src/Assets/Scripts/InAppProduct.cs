/*
 * Binds one store product, chosen by inAppSKU, to a purchase button and its price labels. The
 * labels fill in either from EnableBtnClick, when billing is already connected, or from the
 * connection callback that is subscribed while the object is enabled. That callback also writes
 * the store's currency code and localized price into the matching InAppDataManager entries. The
 * button stores the SKU under the "ProductId" player pref and then asks InAppDataManager to buy
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public class InAppProduct : MonoBehaviour
{
    public string inAppSKU;
    public Button btnPurchase;
    public Text txtPrice, txtDisplayText;

    private UM_InAppProduct currentInAppProduct;
    private string price, displayText;
    private string localizedPrice;

    void OnEnable()
    {
        UM_InAppPurchaseManager.Client.OnServiceConnected += OnBillingConnectFinishedAction;
    }

    public void EnableBtnClick()
    {
        if(UM_InAppPurchaseManager.Client.IsConnected)
        {
            currentInAppProduct = UM_InAppPurchaseManager.GetProductById(inAppSKU);
            SetDisplayContentForInAppProduct();
        }

        btnPurchase.onClick.AddListener(() => {
        // Saved first, so the pref already holds this SKU when PurchaseProduct runs.
        PlayerPrefs.SetString("ProductId", inAppSKU);
        Singleton<InAppDataManager>.Instance.PurchaseProduct(inAppSKU);
        });        
    }
   
    void OnDisable()
    {
        UM_InAppPurchaseManager.Client.OnServiceConnected -= OnBillingConnectFinishedAction;
    }

    void OnBillingConnectFinishedAction(UM_BillingConnectionResult result)
    {
        if(result.isSuccess)
        {
            foreach (UM_InAppProduct product in UM_InAppPurchaseManager.InAppProducts)
            {
                    int index = Singleton<InAppDataManager>.Instance.InAppData.FindIndex(f => f.sku == product.id);
                if (index > -1)
                {
                    Singleton<InAppDataManager>.Instance.InAppData[index].currencycode = product.CurrencyCode;
                    Singleton<InAppDataManager>.Instance.InAppData[index].price = product.LocalizedPrice;
                }
               
            }
        }

        // Runs whether or not the connection succeeded, so the labels update from whatever product
        // data the plugin can return.
        if(currentInAppProduct == null)
            currentInAppProduct = UM_InAppPurchaseManager.GetProductById(inAppSKU);

        SetDisplayContentForInAppProduct();
	}

    private void SetDisplayContentForInAppProduct()
    {
        if(currentInAppProduct != null)
        {
            txtPrice.text = currentInAppProduct.LocalizedPrice;
            // txtDisplayText is optional; txtPrice must be assigned.
            if(txtDisplayText != null)
                txtDisplayText.text = currentInAppProduct.Title;
        }
    }
}
