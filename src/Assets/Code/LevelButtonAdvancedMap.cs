/*
 * Map version of the level button. Stars are shown only on unlocked levels, and each star uses the
 * active sprite (normal, or special for the fourth) when earned and the inactive sprite otherwise.
 * An unlocked level's background is picked per world; a locked level uses inactiveBack.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Assets.Code {
	class LevelButtonAdvancedMap : LevelButton {
		public Image star1, star2, star3, specialStar;
		public Sprite activeNormal, inactive, activeSpecial, inactiveBack;
		public Sprite[] backgrounds;
		public int levelsPerWorld;

		public override void setWorld (Models.WorldModel world, Models.LevelId levelId) {
			setLevelId (levelId);
			var completedAchievements = world.getCompletedAchievements (levelId);
			bool levelUnlocked = world.canPlayLevel(levelId);
			setStar (star1, activeNormal, completedAchievements._1, levelUnlocked);
			setStar (star2, activeNormal, completedAchievements._2, levelUnlocked);
			setStar (star3, activeNormal, completedAchievements._3, levelUnlocked);
			setStar (specialStar, activeSpecial, completedAchievements._4, levelUnlocked);

			label.gameObject.SetActive (levelUnlocked);
			if (lockImage) lockImage.gameObject.SetActive (!levelUnlocked);

			//switch background
			int backgroundLevel = Mathf.Clamp (levelId.value / levelsPerWorld, 0, this.backgrounds.Length - 1);
			// The integer division picks the world, and the result is clamped into the backgrounds
			// array. With levelsPerWorld 20 and 3 backgrounds, level 45 gives 2 and level 70 gives
			// 3, clamped to 2. levelsPerWorld must be non-zero and backgrounds must not be empty.
			Sprite bg = this.backgrounds[backgroundLevel];

			background.sprite = levelUnlocked ? bg : inactiveBack;
		}

		void setStar (Image image, Sprite active, bool got, bool levelUnlocked) {
			image.gameObject.SetActive (levelUnlocked);
			// Earned stars use the passed active sprite and unearned stars use inactive;
			// visibility depends only on whether the level is unlocked.
			image.sprite = got ? active : inactive;
		}
	}
}
