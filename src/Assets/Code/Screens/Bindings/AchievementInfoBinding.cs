/*
 * Holds the parts of one achievement row, a text, a check object and an icon, and picks the icon's
 * sprite from the icon pack, either by achievement type or as the fixed level-finished or perfect
 * sprite.
 */
using Assets.Code.Advanced;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Assets.Code.Screens.Bindings
{
    public class AchievementInfoBinding : MonoBehaviour
    {
        public Text text;
        /// <summary>
        /// The old field name keeps check objects that were assigned under the earlier name in
        /// scenes and prefabs.
        /// </summary>
        [FormerlySerializedAs("star")]
        public GameObject checkActive;
        public Image icon;
        public AchievementIcons iconPack;

        public void setIconAchievement(WorldBinding.AchievementType type)
        {
            icon.sprite = iconPack.iconByType(type);
        }
        public void setIconLevelFinished()
        {
            icon.sprite = iconPack.levelFinished;
        }
        public void setIconPerfect()
        {
            icon.sprite = iconPack.perfect;
        }
    }
}
