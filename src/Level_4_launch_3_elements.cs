/*
 * Builds, advances and draws seven rock-destruction groups for this level: six drawn as background
 * and one as foreground. createDestructibleElements constructs each BackgroundDestruction from a
 * Rectangle and a world position, then attaches its pieces through AddElement. It must run before
 * the update and draw methods, because they call straight into the fields it assigns.
 * updateDestructibleElements advances all seven groups on every call, while the two draw methods
 * render nothing until Checkpoint reaches 2, so the groups keep updating even while hidden.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
    public partial class Level_4_launch_3 : Level
    {
        /// <summary>
        /// Every group position is one shared anchor plus a group offset multiplied by 4. The
        /// anchor is tile 302 across and 18 down, scaled by Game1.TileSize. Moving the whole set
        /// means changing that anchor in all seven constructor calls. For the first group the
        /// offset (228, 83) becomes (912, 332) added to the anchor. Each element also gets an
        /// offset multiplied by 4 and a third integer. Within every group that integer falls
        /// strictly from first entry to last, and new entries can keep that order. All rectangles
        /// here lie inside a 512 by 512 area starting at (0, 0).
        /// </summary>
        private void createDestructibleElements()
        {
            // destruction instance 1 - background left down rock cluster
            destructionBG_leftBot = new BackgroundDestruction(
                new Rectangle(444, 0, 60, 40),
                new Vector2(302*Game1.TileSize, 18*Game1.TileSize) + new Vector2(228, 83) * 4);

            // The scaling happens here at the call, so the element receives (-68, -52) rather than
            // (-17, -13); changing the factor means editing every call.
            destructionBG_leftBot.AddElement(new BackgroundDestructionElement(
                 new Rectangle(82, 230, 28, 14), new Vector2(-17, -13) * 4, 60100));
            
            destructionBG_leftBot.AddElement(new BackgroundDestructionElement(
                 new Rectangle(52, 230, 30, 22), new Vector2(2, -4) * 4, 41800));

            destructionBG_leftBot.AddElement(new BackgroundDestructionElement(
                 new Rectangle(40, 228, 12, 28), new Vector2(23, 7) * 4, 21700));

            // Last of four pieces in this group, carrying the smallest third value, 18200.
            destructionBG_leftBot.AddElement(new BackgroundDestructionElement(
                 new Rectangle(0, 230, 40, 22), new Vector2(9, -9) * 4, 18200));
            

            // destruction instance 2 - background left middle rock cluster
            destructionBG_leftMid = new BackgroundDestruction(
                new Rectangle(142, 212, 76, 28),
                new Vector2(302 * Game1.TileSize, 18 * Game1.TileSize) + new Vector2(203, 45) * 4);

            // The group offset (203, 45) scales to (812, 180), which is 100 left and 152 up from
            // the first group's (912, 332).
            destructionBG_leftMid.AddElement(new BackgroundDestructionElement(
                 new Rectangle(108, 212, 34, 16), new Vector2(-21, -7) * 4, 74300));

            // Offset (-5, 0) scales to (-20, 0), so this piece differs from the group position
            // only horizontally.
            destructionBG_leftMid.AddElement(new BackgroundDestructionElement(
                 new Rectangle(72, 212, 36, 18), new Vector2(-5, 0) * 4, 24800));

            destructionBG_leftMid.AddElement(new BackgroundDestructionElement(
                 new Rectangle(22, 212, 50, 16), new Vector2(14, -7) * 4, 8100));

            destructionBG_leftMid.AddElement(new BackgroundDestructionElement(
                 new Rectangle(0, 208, 22, 22), new Vector2(29, 4) * 4, 4300));


            // destruction instance 3 - background left top triple rock cluster
            destructionBG_leftTop = new BackgroundDestruction(
                  new Rectangle(104, 282, 112, 154),
                  new Vector2(302 * Game1.TileSize, 18 * Game1.TileSize) + new Vector2(165, -68) * 4);

            // The group offset (165, -68) has a negative y, so after scaling to (660, -272) this
            // group lies above the shared anchor, unlike the two groups before it; twelve pieces
            // follow.
            destructionBG_leftTop.AddElement(new BackgroundDestructionElement(new Rectangle(364, 98, 38, 42), new Vector2(-24, -16) * 4, 72100));
            // (44, 66) scales to (176, 264), the largest x and y offsets among this group's
            // pieces.
            destructionBG_leftTop.AddElement(new BackgroundDestructionElement(new Rectangle(444, 40, 26, 24), new Vector2(44, 66) * 4, 66700));
            destructionBG_leftTop.AddElement(new BackgroundDestructionElement(new Rectangle(206, 264, 38, 16), new Vector2(-37, -69) * 4, 54700));
            destructionBG_leftTop.AddElement(new BackgroundDestructionElement(new Rectangle(314, 212, 30, 34), new Vector2(9, 36) * 4, 50200));
            destructionBG_leftTop.AddElement(new BackgroundDestructionElement(new Rectangle(280, 246, 32, 32), new Vector2(-23, -42) * 4, 47100));
            destructionBG_leftTop.AddElement(new BackgroundDestructionElement(new Rectangle(246, 254, 26, 30), new Vector2(33, 47) * 4, 41700));
            destructionBG_leftTop.AddElement(new BackgroundDestructionElement(new Rectangle(280, 212, 34, 34), new Vector2(-20, -58) * 4, 38100));
            destructionBG_leftTop.AddElement(new BackgroundDestructionElement(new Rectangle(252, 212, 28, 42), new Vector2(-9, -24) * 4, 27400));
            destructionBG_leftTop.AddElement(new BackgroundDestructionElement(new Rectangle(226, 234, 20, 24), new Vector2(25, 32) * 4, 22900));
            destructionBG_leftTop.AddElement(new BackgroundDestructionElement(new Rectangle(206, 240, 20, 24), new Vector2(12, 13) * 4, 16600));
            destructionBG_leftTop.AddElement(new BackgroundDestructionElement(new Rectangle(182, 240, 24, 38), new Vector2(4, -10) * 4, 12600));
            destructionBG_leftTop.AddElement(new BackgroundDestructionElement(new Rectangle(162, 240, 20, 30), new Vector2(21, 10) * 4, 7800));


            // destruction instance 4 - background right down small rock cluster
            destructionBG_rightBot = new BackgroundDestruction(
                   new Rectangle(422, 68, 90, 40),
                   new Vector2(302 * Game1.TileSize, 18 * Game1.TileSize) + new Vector2(533, 35) * 4);

            // The right-hand groups use unscaled x offsets of 533, 532 and 491, against 228, 203
            // and 165 for the left-hand ones. That puts them roughly 1200 to 1300 units further
            // right after scaling.
            destructionBG_rightBot.AddElement(new BackgroundDestructionElement(new Rectangle(122, 242, 40, 30), new Vector2(-12, 5) * 4, 60700));
            destructionBG_rightBot.AddElement(new BackgroundDestructionElement(new Rectangle(14, 270, 44, 20), new Vector2(-24, -10) * 4, 58200));
            destructionBG_rightBot.AddElement(new BackgroundDestructionElement(new Rectangle(82, 244, 40, 24), new Vector2(11, -8) * 4, 19400));
            destructionBG_rightBot.AddElement(new BackgroundDestructionElement(new Rectangle(58, 252, 24, 36), new Vector2(32, -2) * 4, 8400));


            // destruction instance 5 - background right middle small rock cluster
            destructionBG_rightMid = new BackgroundDestruction(
                new Rectangle(364, 68, 58, 30),
                new Vector2(302 * Game1.TileSize, 18 * Game1.TileSize) + new Vector2(532, -2) * 4);

            // The group offset (532, -2) scales to (2128, -8), one unscaled unit left of and
            // slightly above the group before it.
            destructionBG_rightMid.AddElement(new BackgroundDestructionElement(new Rectangle(218, 212, 34, 22), new Vector2(7, 5) * 4, 48800));
            destructionBG_rightMid.AddElement(new BackgroundDestructionElement(new Rectangle(0, 270, 14, 20), new Vector2(22, 2) * 4, 32800));
            destructionBG_rightMid.AddElement(new BackgroundDestructionElement(new Rectangle(0, 252, 36, 18), new Vector2(-12, -6) * 4, 21300));
            destructionBG_rightMid.AddElement(new BackgroundDestructionElement(new Rectangle(110, 228, 32, 14), new Vector2(13, -8) * 4, 10600));


            // destruction instance 6 - background right top big rock cluster
            destructionBG_rightTop = new BackgroundDestruction(
                new Rectangle(216, 284, 100, 152),
                new Vector2(302 * Game1.TileSize, 18 * Game1.TileSize) + new Vector2(491, -117) * 4);

            // The group offset (491, -117) scales to (1964, -468), the highest of the six
            // background groups; eleven pieces follow.
            destructionBG_rightTop.AddElement(new BackgroundDestructionElement(new Rectangle(344, 212, 24, 28), new Vector2(38, 63) * 4, 68200));
            destructionBG_rightTop.AddElement(new BackgroundDestructionElement(new Rectangle(402, 98, 34, 40), new Vector2(-15, 6) * 4, 62600));
            // (-33, -65) scales to (-132, -260), the largest vertical offset among this group's
            // pieces.
            destructionBG_rightTop.AddElement(new BackgroundDestructionElement(new Rectangle(316, 278, 32, 22), new Vector2(-33, -65) * 4, 52200));
            destructionBG_rightTop.AddElement(new BackgroundDestructionElement(new Rectangle(494, 40, 18, 28), new Vector2(28, 52) * 4, 44900));
            destructionBG_rightTop.AddElement(new BackgroundDestructionElement(new Rectangle(442, 108, 24, 28), new Vector2(11, 40) * 4, 38800));
            destructionBG_rightTop.AddElement(new BackgroundDestructionElement(new Rectangle(466, 108, 22, 28), new Vector2(20, 31) * 4, 34900));
            destructionBG_rightTop.AddElement(new BackgroundDestructionElement(new Rectangle(488, 108, 24, 32), new Vector2(-38, -49) * 4, 33200));
            destructionBG_rightTop.AddElement(new BackgroundDestructionElement(new Rectangle(470, 40, 24, 24), new Vector2(10, 17) * 4, 29700));
            destructionBG_rightTop.AddElement(new BackgroundDestructionElement(new Rectangle(312, 246, 34, 32), new Vector2(-2, -5) * 4, 25300));
            destructionBG_rightTop.AddElement(new BackgroundDestructionElement(new Rectangle(364, 172, 24, 30), new Vector2(-20, -45) * 4, 15100));
            destructionBG_rightTop.AddElement(new BackgroundDestructionElement(new Rectangle(364, 140, 26, 32), new Vector2(-6, -24) * 4, 5400));


            // destruction instance 7 - foreground top rocks
            destructionFG_main = new BackgroundDestruction(
                   new Rectangle(0, 436, 512, 76),
                   new Vector2(302 * Game1.TileSize, 18 * Game1.TileSize) + new Vector2(285, 149) * 4);

            // This group's rectangle spans the full 512 width and it holds thirty-four pieces.
            // Their unscaled x offsets run from -236 to 235, far wider than the background pieces,
            // which stay between -38 and 44.
            destructionFG_main.AddElement(new BackgroundDestructionElement(new Rectangle(476, 284, 36, 28), new Vector2(-210, 12) * 4, 75700));
            destructionFG_main.AddElement(new BackgroundDestructionElement(new Rectangle(444, 310, 36, 30), new Vector2(113, 22) * 4, 75100));
            destructionFG_main.AddElement(new BackgroundDestructionElement(new Rectangle(368, 202, 48, 38), new Vector2(-115, 20) * 4, 72600));
            destructionFG_main.AddElement(new BackgroundDestructionElement(new Rectangle(426, 190, 42, 28), new Vector2(-176, 5) * 4, 71900));
            destructionFG_main.AddElement(new BackgroundDestructionElement(new Rectangle(388, 259, 42, 30), new Vector2(48, -2) * 4, 70100));
            destructionFG_main.AddElement(new BackgroundDestructionElement(new Rectangle(346, 250, 40, 18), new Vector2(232, -1) * 4, 69500));
            destructionFG_main.AddElement(new BackgroundDestructionElement(new Rectangle(387, 289, 38, 34), new Vector2(136, 9) * 4, 67100));
            destructionFG_main.AddElement(new BackgroundDestructionElement(new Rectangle(348, 268, 40, 32), new Vector2(-92, 17) * 4, 64800));
            destructionFG_main.AddElement(new BackgroundDestructionElement(new Rectangle(388, 323, 52, 34), new Vector2(-5, -15) * 4, 64100));
            // At -236 this is the leftmost foreground offset, scaling to -944; the rightmost, 235,
            // scales to 940.
            destructionFG_main.AddElement(new BackgroundDestructionElement(new Rectangle(344, 300, 38, 26), new Vector2(-236, -2) * 4, 62400));
            destructionFG_main.AddElement(new BackgroundDestructionElement(new Rectangle(468, 170, 44, 34), new Vector2(-97, -7) * 4, 59100));
            destructionFG_main.AddElement(new BackgroundDestructionElement(new Rectangle(480, 312, 32, 28), new Vector2(120, -1) * 4, 56300));
            destructionFG_main.AddElement(new BackgroundDestructionElement(new Rectangle(460, 340, 52, 32), new Vector2(37, -14) * 4, 56100));
            destructionFG_main.AddElement(new BackgroundDestructionElement(new Rectangle(346, 326, 36, 22), new Vector2(-66, -14) * 4, 54400));
            destructionFG_main.AddElement(new BackgroundDestructionElement(new Rectangle(390, 357, 46, 16), new Vector2(-231, -15) * 4, 53000));
            destructionFG_main.AddElement(new BackgroundDestructionElement(new Rectangle(470, 372, 42, 22), new Vector2(-200, -4) * 4, 48100));
            destructionFG_main.AddElement(new BackgroundDestructionElement(new Rectangle(390, 170, 58, 20), new Vector2(-182, -12) * 4, 45900));
            destructionFG_main.AddElement(new BackgroundDestructionElement(new Rectangle(450, 140, 48, 30), new Vector2(-140, 1) * 4, 43200));
            destructionFG_main.AddElement(new BackgroundDestructionElement(new Rectangle(352, 348, 38, 28), new Vector2(161, 5) * 4, 40800));
            destructionFG_main.AddElement(new BackgroundDestructionElement(new Rectangle(432, 370, 38, 24), new Vector2(77, -15) * 4, 37200));
            destructionFG_main.AddElement(new BackgroundDestructionElement(new Rectangle(392, 374, 40, 24), new Vector2(-32, -22) * 4, 35800));
            destructionFG_main.AddElement(new BackgroundDestructionElement(new Rectangle(352, 376, 36, 18), new Vector2(235, -13) * 4, 34300));
            destructionFG_main.AddElement(new BackgroundDestructionElement(new Rectangle(436, 394, 44, 20), new Vector2(55, -29) * 4, 31700));
            destructionFG_main.AddElement(new BackgroundDestructionElement(new Rectangle(390, 140, 60, 30), new Vector2(-128, -17) * 4, 30200));
            destructionFG_main.AddElement(new BackgroundDestructionElement(new Rectangle(392, 398, 44, 22), new Vector2(194, -6) * 4, 27000));
            destructionFG_main.AddElement(new BackgroundDestructionElement(new Rectangle(316, 320, 30, 28), new Vector2(103, -16) * 4, 24500));
            destructionFG_main.AddElement(new BackgroundDestructionElement(new Rectangle(456, 414, 56, 22), new Vector2(159, -12) * 4, 20300));
            destructionFG_main.AddElement(new BackgroundDestructionElement(new Rectangle(352, 394, 40, 26), new Vector2(-86, -26) * 4, 16100));
            destructionFG_main.AddElement(new BackgroundDestructionElement(new Rectangle(316, 348, 36, 18), new Vector2(19, -30) * 4, 13800));
            destructionFG_main.AddElement(new BackgroundDestructionElement(new Rectangle(404, 420, 48, 16), new Vector2(207, -15) * 4, 13100));
            destructionFG_main.AddElement(new BackgroundDestructionElement(new Rectangle(316, 366, 36, 20), new Vector2(88, -29) * 4, 10600));
            destructionFG_main.AddElement(new BackgroundDestructionElement(new Rectangle(316, 386, 36, 22), new Vector2(-60, -28) * 4, 6100));
            destructionFG_main.AddElement(new BackgroundDestructionElement(new Rectangle(352, 420, 52, 16), new Vector2(-20, -31) * 4, 2800));
            // Ends the group with its smallest third value, 2100, closing the descending run.
            destructionFG_main.AddElement(new BackgroundDestructionElement(new Rectangle(316, 408, 36, 28), new Vector2(120, -22) * 4, 2100));
        }

        /// <summary>
        /// No Checkpoint test here, so pieces keep advancing before they are ever drawn. Every
        /// group receives the same elapsedTimeMilliseconds value, keeping all seven on one clock.
        /// </summary>
        private void updateDestructibleElements(float elapsedTimeMilliseconds)
        {
            // Each group is updated in turn. A null field, from skipping
            // createDestructibleElements, throws a NullReferenceException at the first call.
            destructionBG_leftBot.Update(elapsedTimeMilliseconds);
            destructionBG_leftMid.Update(elapsedTimeMilliseconds);
            destructionBG_leftTop.Update(elapsedTimeMilliseconds);

            destructionBG_rightBot.Update(elapsedTimeMilliseconds);
            destructionBG_rightMid.Update(elapsedTimeMilliseconds);
            destructionBG_rightTop.Update(elapsedTimeMilliseconds);

            // The foreground group is updated alongside the background ones even though a separate
            // method draws it.
            destructionFG_main.Update(elapsedTimeMilliseconds);
        }

        /// <summary>
        /// Draws the six background groups only. The foreground group has its own method, so the
        /// caller can render other content between the two layers.
        /// </summary>
        private void drawDestructibleElementsBG(SpriteBatch spriteBatch)
        {
            // Below checkpoint 2 the method returns before any draw call, hiding all six groups;
            // from 2 upward they draw on every call.
            if (Checkpoint < 2) { return; }

            // With SpriteBatch's default submission-order sorting, groups drawn later appear over
            // earlier ones. Reordering these calls can therefore change which rocks cover which.
            destructionBG_leftBot.Draw(spriteBatch);
            destructionBG_leftMid.Draw(spriteBatch);
            destructionBG_leftTop.Draw(spriteBatch);

            destructionBG_rightBot.Draw(spriteBatch);
            destructionBG_rightMid.Draw(spriteBatch);
            destructionBG_rightTop.Draw(spriteBatch);
        }

        private void drawDestructibleElementsFG(SpriteBatch spriteBatch)
        {
            // Uses the same threshold as the background method, so both layers appear from the
            // same checkpoint.
            if (Checkpoint < 2) { return; }

            // The single foreground group, drawn after whatever the caller renders between this
            // and the background pass.
            destructionFG_main.Draw(spriteBatch);
        }
    }
}
