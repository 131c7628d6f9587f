/*
 * Drives an unlock screen whose buy-one and buy-all buttons, and their price texts, follow live
 * store details. init hides both buttons. setItemPrice and setAllContentPrice then bind each
 * button to a purchase. disableNoAds shows one configured set of objects and hides another.
 */
using com.beltelor.LORVARELGame;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Code.Screens.Unlock {
  public class ItemUnlockScreen : Screen, IHasBuyWholeGameButton {
    [SerializeField]
    protected UIClickForwarder _buyOneItem;
    [SerializeField]
    protected UIClickForwarder _buyAllContent;
    public UIClickForwarder buyOneItem { get { return _buyOneItem; } }
    public UIClickForwarder buyAllContent { get { return _buyAllContent; } }

    [SerializeField]
    protected Text oneItemPrice, allContentPrice;

    protected override void init() {
      base.init();
      _buyOneItem.gameObject.SetActive(false);
      _buyAllContent.gameObject.SetActive(false);
      oneItemPrice.text = allContentPrice.text = "";
    }

    /// <summary>
    /// Subclasses extend this check to include their extra buttons.
    /// </summary>
    public virtual bool hasActiveButtons {
      get {
        return _buyOneItem.gameObject.activeSelf || _buyAllContent.gameObject.activeSelf;
      }
    }
    
    /// <summary>
    /// Holds the current price binding so that a later setItemPrice can drop it first.
    /// </summary>
    Option<ISubscription> oneItemPriceSubscription = F.none<ISubscription>();
    public void setItemPrice(IPrefStoredPurchase purchase) {
      setPrice(purchase, _buyOneItem, oneItemPrice, ref oneItemPriceSubscription);
    }

    Option<ISubscription> allContentPriceSubscription = F.none<ISubscription>();
    public void setAllContentPrice(IPrefStoredPurchase purchase) {
      setPrice(purchase, _buyAllContent, allContentPrice, 
               ref allContentPriceSubscription);
    }

    public static void setPrice(
      IPrefStoredPurchase purchase, Component button,
      Text text, ref Option<ISubscription> subscriptionOpt
    ) {
      // Unsubscribing first leaves only one purchase driving the button; otherwise an older
      // purchase could still overwrite its visibility and price.
      foreach (var subscription in subscriptionOpt) subscription.unsubscribe();
      // The button shows only while store details exist; when there are none, the price text
      // becomes empty. The new subscription is written back through the ref parameter.
      subscriptionOpt = F.some(purchase.details.subscribe(skuOpt => {
        button.gameObject.SetActive(skuOpt.isSome);
        text.text = skuOpt.fold("", sku => sku.price);
      }));
    }
    
    [SerializeField]
    private GameObject[] noAdsObjectsToEnable;
    [SerializeField]
    private GameObject[] noAdsObjectsToDisable;
    
    public void disableNoAds() {
      foreach (GameObject o in noAdsObjectsToEnable) {
        o.SetActive(true);
      }
      foreach (GameObject o in noAdsObjectsToDisable) {
        o.SetActive(false);
      }
    }
  }
}
