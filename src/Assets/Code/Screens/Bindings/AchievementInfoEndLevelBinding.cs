/*
 * Extends the achievement row with one more editor-assigned object, checkGotPreviously.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.Bindings
{
    public class AchievementInfoEndLevelBinding : AchievementInfoBinding
    {
        public GameObject checkGotPreviously;
    }
}
