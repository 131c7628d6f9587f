/*
 * Fills the level info panel for one level: its title, the check object of each of four
 * achievement rows, and the texts and icons of those rows. Rows 1 and 4 always show level-finished
 * and perfect, with texts set once in Awake; rows 2 and 3 show the level's own two achievements.
 */
using Assets.Code.Models;
using Assets.Code.Screens.Bindings;
using com.beltelor.LORVARELLib.Components.Interfaces;
using UnityEngine;
using UnityEngine.UI;
using static Assets.Code.Screens.Bindings.WorldBinding;

namespace Assets.Code.Screens.Bindings
{
    public class LevelInfoPanelBinding : MonoBehaviour, IMB_Awake
    {
        public Text levelName;
        public AchievementInfoBinding achievement1;
        public AchievementInfoBinding achievement2;
        public AchievementInfoBinding achievement3;
        public AchievementInfoBinding achievement4;
        public GameObject playButton;
        public GameObject closeButton;

        public void setLevel(LevelId levelId, WorldModel world)
        {
            // The id is zero-based, so value 0 is shown as "Level 1".
            levelName.text = "Level " + (levelId.value + 1);
            LevelAchievments achievementTypes = world.binding.getAchievements(levelId);
            var completedAchievements = world.getCompletedAchievements(levelId);

            // The four completion flags go to the four rows in order, including the fixed first
            // and last rows.
            achievement1.checkActive.SetActive(completedAchievements._1);
            achievement2.checkActive.SetActive(completedAchievements._2);
            achievement3.checkActive.SetActive(completedAchievements._3);
            achievement4.checkActive.SetActive(completedAchievements._4);

            // The level's first and second achievements fill rows 2 and 3, so the shown numbering
            // is shifted by one.
            achievement2.text.text = achievementTypes.achievement1.description();
            achievement3.text.text = achievementTypes.achievement2.description();
            achievement1.setIconLevelFinished();
            achievement2.setIconAchievement(achievementTypes.achievement1.type);
            achievement3.setIconAchievement(achievementTypes.achievement2.type);
            achievement4.setIconPerfect();
        }
        public void Awake()
        {
            achievement1.text.text = "Level Completed";
            achievement4.text.text = "Perfect Run";
        }
    }
}
