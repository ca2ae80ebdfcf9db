using System;
using LanmeLin;
using Microsoft.Xna.Framework;

namespace ZombieDeathQuota
{
    public class Badges
    {
        // a whole class for one badge - this should also connect the graphics to texture as long as the right
        // texture is in the badge1 sheet. Want to ensure the badge was saved properly always by keeping that logic in one class
        // add the bling of scaling the badges etc to this
        // instanciates of this class would keep track of the design info for the type of badge
        // and a list which records which ones saved would keep track of the unlocked and awarded ones.
        //
        // Badges Data
        public BadgeName name;
        public BadgeGraphicsNames badgePicture;
        public String textOnPopUpAward;
        public String textOnBadge;
        public float textOnBadgeScale;
        public String textDescriptionOfAward;
        public String textDescriptionOfUnlockBonus;

        public Badges()
        {
            name = BadgeName.DeathMaster; 
            badgePicture = BadgeGraphicsNames.BloodyStar;
            textOnPopUpAward = " ";
            textOnBadge = " ";
            textOnBadgeScale = 1.0f;
            textDescriptionOfAward = " "; 
            textDescriptionOfUnlockBonus = " ";
        }
        public void Initialise(BadgeName badge,
                               BadgeGraphicsNames badge_picture,
                               String text_popup_award,
                               String text_badge,
                               float text_badge_scale,
                               String text_descriptionOfAward,
                               String text_descriptionOfUnlockBonus,
                               Boolean has_been_unlocked)
        {
            name = badge;
            badgePicture = badge_picture;
            textOnPopUpAward = text_popup_award;
            textOnBadge = text_badge;
            textOnBadgeScale = text_badge_scale;
            textDescriptionOfAward = text_descriptionOfAward;
            textDescriptionOfUnlockBonus = text_descriptionOfUnlockBonus ;
        }
        public void Initialise(BadgeName badge,
                               BadgeGraphicsNames badge_picture,
                               String text_popup_award,
                               String text_badge,                              
                               String text_descriptionOfAward,
                               String text_descriptionOfUnlockBonus)
        {
            Initialise(badge, badge_picture, text_popup_award, text_badge, 1.0f, text_descriptionOfAward, text_descriptionOfUnlockBonus, true);
        }
        public void Initialise(BadgeName badge,
                               BadgeGraphicsNames badge_picture,
                               String text_popup_award,
                               String text_badge)
        {
            Initialise(badge, badge_picture, text_popup_award, text_badge, 1.0f, " ", " ", true);
        }

        public Boolean HasBadgeBeenUnlocked()
        {
            return (PlayerBadgesLevelsScoringAndSettings.savedSettings.HasBadgeBeenAwarded(this.name));
        }
    }
}
