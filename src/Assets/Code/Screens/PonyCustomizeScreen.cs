using System.Linq;
using Assets.Code.Pony;
using Assets.Code.Screens.Bindings;
using com.beltelor.LORVARELGame;
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Screens {
  /// <summary>
  /// The Pony flavor's pony: pick its skin. Skins that are not free need the whole game, which the
  /// buy-all button sells.
  /// </summary>
  public class PonyCustomizeScreen : Screen {
    [System.Serializable]
    public class Item {
      /// <summary>The skin's name in the pony's skeleton.</summary>
      public string skin;
      public bool free;
      /// <summary>Enabled while its skin is the chosen one.</summary>
      public ToggleBinding button;
      public GameObject lockImage;
    }

    public UIClickForwarder buyAll, play;
    [SerializeField] Item[] items;

    readonly Subject<Unit> _onLockedItemClick = new Subject<Unit>();
    public IObservable<Unit> onLockedItemClick => _onLockedItemClick;

    /// <summary>The chosen skin, which the pony puts on at each level start.</summary>
    public static PonySkin ponySkin { get; private set; }

    /// <summary>The buy-all button shows while the store works and the game is not all bought.</summary>
    public void init(IRxVal<bool> unlockedAll, Future<LORVARELAds> ads, ITLPIAB iab) {
      ponySkin = new PonySkin(items.Select(i => i.skin).ToArray());
      iab.billingSupported.toRxVal().map(opt => opt.flatten().isDefined).zip(unlockedAll)
        .subscribe(t => buyAll.gameObject.SetActive(t._1 && !t._2));
      for (var i = 0; i < items.Length; i++) {
        var item = items[i];
        var index = i;
        unlockedAll.subscribe(all => item.lockImage.SetActive(!item.free && !all));
        item.button.uiClick.subscribe(_ => {
          if (item.lockImage.activeSelf) _onLockedItemClick.push(F.unit);
          else {
            ponySkin.choose(index);
            showChosen();
          }
        });
      }
      showChosen();
    }

    void showChosen() {
      for (var i = 0; i < items.Length; i++) items[i].button.setEnabled(i == ponySkin.index);
    }
  }
}
