/*
 * Fills a level button from a WorldModel. Each of the four star images is shown only if its
 * matching achievement is completed. For a locked level, the label is hidden, the lock image is
 * shown and the background is disabled.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Assets.Code {
	class LevelButtonAdvanced : LevelButton {
		public Image star1, star2, star3, specialStar;

		public override void setWorld (Models.WorldModel world, Models.LevelId levelId) {
			setLevelId (levelId);
			var completedAchievements = world.getCompletedAchievements (levelId);
			setStar (star1, completedAchievements._1);
			setStar (star2, completedAchievements._2);
			setStar (star3, completedAchievements._3);
			setStar (specialStar, completedAchievements._4);

			bool levelUnlocked = world.canPlayLevel(levelId);
			label.gameObject.SetActive (levelUnlocked);
			// lockImage and background are checked with Unity's bool conversion, so they may be
			// left unassigned; the label and the stars must be assigned.
			if (lockImage) lockImage.gameObject.SetActive (!levelUnlocked);
			if (background) background.enabled = levelUnlocked;
		}

		static void setStar (Image image, bool got) {
			image.gameObject.SetActive (got);
		}
	}
}
