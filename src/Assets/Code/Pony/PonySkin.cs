using com.beltelor.LORVARELLib.Data;
using Spine.Unity;

namespace Assets.Code.Pony {
  /// <summary>The pony's chosen skin, one of the skins of the customize screen, kept in prefs.</summary>
  public class PonySkin {
    readonly string[] skins;
    readonly PrefVal<int> chosen = PrefVal.player.integer("pony-skin", 0);

    public int index { get; private set; }

    public PonySkin(string[] skins) {
      this.skins = skins;
      readPrefs();
    }

    public void readPrefs() => index = chosen.value;

    public void choose(int index) => chosen.value = this.index = index;

    /// <summary>With no such skin (the screen has fewer skins than the index kept), the skeleton keeps its own.</summary>
    public void apply(SkeletonAnimation animation) {
      if (index < skins.Length) animation.skeleton.SetSkin(skins[index]);
    }
  }
}
