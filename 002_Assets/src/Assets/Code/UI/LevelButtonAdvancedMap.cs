/*
 * Shows a level's achievement stars, lock state and background on a map button. setWorld reads
 * completed achievements and playability from the WorldModel. Each star is shown only when the
 * level can be played, and it uses its active sprite if earned or the shared inactive sprite if
 * not.
 */
using Assets.Code.Models;
using com.beltelor.TLPLib.Utilities;
using UnityEngine;
using GenerationAttributes;
using UnityEngine.UI;

namespace Assets.Code.UI
{
    class LevelButtonAdvancedMap : LevelButton {
        public Image star1;
        public Image star2;
        public Image star3;
        public Image specialStar;
        public Sprite activeNormal;
        public Sprite inactive;
        public Sprite activeSpecial;
        public Sprite inactiveBack;
        public Sprite[] backgrounds;
        public int levelsPerWorld;
        
        public override void setWorld(WorldModel world, LevelId levelId) {
            setLevelId(levelId);
            var completed = world.getCompletedAchievements(levelId);
                
            setStar(star1, activeNormal, completed._1, world.canPlayLevel(levelId));
            setStar(star2, activeNormal, completed._2, world.canPlayLevel(levelId));
            setStar(star3, activeNormal, completed._3, world.canPlayLevel(levelId));
            setStar(specialStar, activeSpecial, completed._4, world.canPlayLevel(levelId));
            
            var unlocked = world.canPlayLevel(levelId);
            
            label.gameObject.SetActive(unlocked);
        
            if (lockImage) lockImage.gameObject.SetActive(!unlocked);
            
            // Picks one background for each block of levelsPerWorld levels and clamps the index to
            // the array. With levelsPerWorld 10, level 23 gives index 2, and an index past the end
            // falls back to the last background. Locked levels use inactiveBack instead.
            var backIndex = Mathf.Clamp(levelId.value / levelsPerWorld, 0, backgrounds.Length - 1);
            var backSprite = backgrounds[backIndex];
            background.sprite = unlocked ? backSprite : inactiveBack;
        }
        
        void setStar(Image image, Sprite active, bool got, bool levelUnlocked) {
            image.gameObject.SetActive(levelUnlocked);
            image.sprite = got ? active : inactive;
        }
    }
}
