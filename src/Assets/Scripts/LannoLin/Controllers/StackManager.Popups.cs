/*
 * Opens fixed screens through SpawnUIScreen. Each opened screen is pushed on the stack, so the
 * back button closes it, and none of them closes older popups first. ShowInappSuccessWithDelay is
 * a coroutine and does nothing unless it is run with StartCoroutine.
 */
using UnityEngine;
using System.Collections;

namespace LannoLin.Controllers
{
    /// <summary>
    /// The screens the stack opens by itself: message popup, shops and purchase success.
    /// </summary>
    public partial class StackManager
    {
        #region Popups
        public void ShowMessage(string title, string message, bool useLocalization = true)
        {
            CommonPopup popup = SpawnUIScreen("CommonPopup").GetComponent<CommonPopup>();
            // With localization on, title and message are text IDs looked up in LocaleManager;
            // otherwise they are shown as given.
            if (useLocalization)
            {
                title = Singleton<LocaleManager>.Instance.GetTextFromID(title);
                message = Singleton<LocaleManager>.Instance.GetTextFromID(message);
            }
            popup.txtTitle.text = title;
            popup.txtContent.text = message;
        }

        public void OpenCoinShopScreen(string fromScreen)
        {
            // Stored in ShopScreen's static lastScreen before the screen spawns; both shops share
            // this one field.
            ShopScreen.lastScreen = fromScreen;
            SpawnUIScreen("ShopScreen_Coin", false, true);
        }

        public void OpenGemsShopScreen(string fromScreen)
        {
            ShopScreen.lastScreen = fromScreen;
            SpawnUIScreen("ShopScreen", false, true);
        }

        /// <summary>
        /// After a purchase: the gems or the coins success popup for the product.
        /// </summary>
        public IEnumerator ShowInappSuccessWithDelay(SkuData skuData, float delay)
        {
            yield return new WaitForSeconds(delay);
            // Gems win over gold: a product with rewards {gold, gems} opens PurchaseSuccess, and a
            // product with neither reward type shows nothing.
            if (skuData.purchaserewardsdata.Exists(o => o.rewardtype == "gems"))
            {
                SpawnUIScreen("PurchaseSuccess", false, true).GetComponent<PurchaseSuccess>().ProductId = skuData.sku;
            }
            else if (skuData.purchaserewardsdata.Exists(o => o.rewardtype == "gold"))
            {
                SpawnUIScreen("Purchase_Gold_Success", false, true).GetComponent<Purchase_Gold_Success>().ProductId = skuData.sku;
            }
        }
        #endregion
    }
}
