using com.beltelor.LORVARELGame.Configuration;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens {
  /// <summary>The first menu: the game's logo, the start button and a button that asks for a rating.</summary>
  public class StartScreen : Screen {
    public UIClickForwarder start;
    public Image playIcon;
    public Transform logoParent;
    public RawImage logoReplacement;
    public UIClickForwarder rateUsButton;

    /// <summary>
    /// The start button shows the first world's play icon. A replacement texture for the logo takes
    /// the logo's place when it arrives. The rating button shows once the config has a rating link.
    /// </summary>
    public void init(
      RateUs rateUs, Future<LORVARELConfig> lorvarelConfig, GameObject logoUiPrefab, Sprite playIcon,
      Future<Texture2D> mainLogoTextureReplacement
    ) {
      this.playIcon.sprite = playIcon;
      var logo = logoUiPrefab.clone(null, null, logoParent);
      logoReplacement.gameObject.SetActive(false);
      mainLogoTextureReplacement.onComplete(texture => {
        logo.SetActive(false);
        logoReplacement.texture = texture;
        logoReplacement.gameObject.SetActive(true);
      });
      rateUsButton.gameObject.SetActive(false);
      lorvarelConfig.onComplete(cfg => rateUsButton.gameObject.SetActive(!string.IsNullOrEmpty(cfg.links.rate)));
      rateUsButton.onClick.subscribe(_ => rateUs.show(true));
    }
  }
}
