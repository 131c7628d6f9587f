// Stand-in for the StartApp SDK (StartApp.StartAppWrapper): its listener interfaces.
namespace StartApp {
  public static class StartAppWrapper {
    public interface AdEventListener {
      void onReceiveAd();
      void onFailedToReceiveAd();
    }

    public interface AdDisplayListener {
      void adHidden();
      void adDisplayed();
      void adClicked();
    }
  }
}
