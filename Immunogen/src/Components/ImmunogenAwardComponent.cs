/*
 * Builds this game's award catalogue on top of AwardComponent. The constructor passes the game's
 * name and a localized subtitle to the base, and LoadContent fills the inherited Awards list. It
 * loads four tier textures and creates eight awards, two per tier, each with a string key plus a
 * localized name and description. The two awards of a tier share one texture. Entries are appended
 * from basic up to gold, and base.LoadContent runs only after the list is complete.
 */
using SolleRex.Component;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Immunogen.Resources;

namespace Immunogen.Components
{
    class ImmunogenAwardComponent : AwardComponent
    {
        #region Member Variables For Awards

        /// <summary>
        /// Tier textures, kept so each one is reused by both awards of its tier.
        /// </summary>
        private Texture2D basicAwardTexture;
        private Texture2D bronzeAwardTexture;
        private Texture2D silverAwardTexture;
        private Texture2D goldAwardTexture;

        #endregion

        #region Logic Methods

        /// <summary>
        /// Load graphics content and award data
        /// </summary>
        protected internal void LoadContent()
        {
            // Load awards
            // 2 basic
            basicAwardTexture = Content.Load<Texture2D>(@"Graphics\AwardBasic");

            // Each award gets its texture at construction and its text afterwards. Key is a
            // literal that stays the same in every language, while Name and Description come from
            // the localized Strings resources.
            Award awardItem = new Award(basicAwardTexture);
            awardItem.Key = "AwardIntoTheBoardAward";
            awardItem.Name = Strings.AwardIntoTheBoardAwardName;
            awardItem.Description = Strings.AwardIntoTheBoardAwardDesc;
            Awards.Add(awardItem);

            // awardItem is reassigned to a fresh Award for each entry, so the one already added to
            // Awards is left untouched.
            awardItem = new Award(basicAwardTexture);
            awardItem.Key = "AwardStudentNurseAward";
            awardItem.Name = Strings.AwardStudentNurseAwardName;
            awardItem.Description = Strings.AwardStudentNurseAwardDesc;
            Awards.Add(awardItem);

            // 2 bronze
            bronzeAwardTexture = Content.Load<Texture2D>(@"Graphics\AwardBronze");
            awardItem = new Award(bronzeAwardTexture);
            awardItem.Key = "AwardRegisteredNurseAward";
            awardItem.Name = Strings.AwardRegisteredNurseAwardName;
            awardItem.Description = Strings.AwardRegisteredNurseAwardDesc;
            Awards.Add(awardItem);

            awardItem = new Award(bronzeAwardTexture);
            awardItem.Key = "AwardSurgeonAward";
            awardItem.Name = Strings.AwardSurgeonAwardName;
            awardItem.Description = Strings.AwardSurgeonAwardDesc;
            Awards.Add(awardItem);

            // 2 silver
            silverAwardTexture = Content.Load<Texture2D>(@"Graphics\AwardSilver");
            awardItem = new Award(silverAwardTexture);
            awardItem.Key = "AwardToughCookieAward";
            awardItem.Name = Strings.AwardToughCookieAwardName;
            awardItem.Description = Strings.AwardToughCookieAwardDesc;
            Awards.Add(awardItem);

            awardItem = new Award(silverAwardTexture);
            awardItem.Key = "AwardTheHorizonAward";
            awardItem.Name = Strings.AwardTheHorizonAwardName;
            awardItem.Description = Strings.AwardTheHorizonAwardDesc;
            Awards.Add(awardItem);

            // 2 gold
            goldAwardTexture = Content.Load<Texture2D>(@"Graphics\AwardGold");
            awardItem = new Award(goldAwardTexture);
            awardItem.Key = "AwardOneForTheTeamAward";
            awardItem.Name = Strings.AwardOneForTheTeamAwardName;
            awardItem.Description = Strings.AwardOneForTheTeamAwardDesc;
            Awards.Add(awardItem);

            awardItem = new Award(goldAwardTexture);
            awardItem.Key = "AwardMasterPhysicianAward";
            awardItem.Name = Strings.AwardMasterPhysicianAwardName;
            awardItem.Description = Strings.AwardMasterPhysicianAwardDesc;
            Awards.Add(awardItem);

            // This is called last so the base class sees all eight awards already in the list.
            base.LoadContent();
        }

        #endregion

        #region Constructor, Initialize, LoadContent, Unload

        /// <summary>
        /// The constructor for this instance of the award component.
        /// </summary>
        /// <param name="game">The instance of the game that the award component will be added to.</param>
        public ImmunogenAwardComponent(Game game) : base(game, "Immunogen") 
        {
            // SubTitle is set here, before any content is loaded.
            SubTitle = Strings.AwardSubTitle;
        }

        #endregion
    }
}
