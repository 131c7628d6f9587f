// Stand-in for the Bee7 SDK (Bee7.Bee7GameWallPlugin): the game wall and videos load at once and show by calling the listener.
using System;

namespace Bee7 {
  public class Bee7GameWallPlugin {
    public interface IEventListener {
      void onBee7GameWallAvailable(bool available);
      void onBee7Reward(string reward);
      void onBee7GameWallVisible(bool visible);
      void onBee7VideoAdLoadSucceeded(string adUnitId);
      void onBee7VideoAdLoadFailed(string adUnitId);
      void onBee7VideoIssueReward(string adUnitId, int reward);
      void onBee7VideoUnitClosed(string adUnitId);
    }

    public static readonly Bee7GameWallPlugin SharedInstance = new Bee7GameWallPlugin();
    public static string Bee7VideoAdUnitTestId = "bee7-video-test", Bee7VideoAdUnitId = "bee7-video";

    IEventListener listener;

    public void SetEventListener(IEventListener eventListener) { listener = eventListener; }

    public void Initialize(string apiKey, bool showRewards) => listener.onBee7GameWallAvailable(true);

    public void loadVideoAd(string adUnitId) => listener.onBee7VideoAdLoadSucceeded(adUnitId);

    /// <summary>The reward is issued before the video unit closes.</summary>
    public void showVideoAd(string adUnitId) {
      Console.WriteLine("[ad] Bee7 rewarded video shown");
      listener.onBee7VideoIssueReward(adUnitId, 1);
      listener.onBee7VideoUnitClosed(adUnitId);
    }

    public void showGameWall() {
      Console.WriteLine("[ad] Bee7 offerwall shown");
      listener.onBee7GameWallVisible(true);
      listener.onBee7GameWallVisible(false);
    }
  }
}
