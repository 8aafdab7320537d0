/*
 * Plays the battle end to end through GameRun. Each test rewrites the sword list, country list and
 * save data, starts the game and clicks into the fight. It then swings with left and right clicks
 * and checks screen pixels, the window position and the files that were written. to_battle gives
 * the enemy the HP and strength passed in, and puts swords 1 and 2 in the hands with a shared
 * attack and separate counts. swing waits out the enemy's shake after each click, and leave waits
 * for the end screen and clicks back to the forge, so the assertions read files saved after the
 * battle.
 */
using System.Drawing;
using System.IO;
using Xunit;

namespace orekaji.Tests
{
    // The battle (CBattle_scene), reached through the country screen with country 0, sword 1 in the
    // left hand and sword 2 in the right, as a player leaves them chosen.
    public class BattleTests
    {
        static void to_battle(GameRun run, int att, int left, int right, int hp, int str)
        {
            // Both swords get the same att, so the two hands differ only in how many swords each
            // holds.
            run.edit<CSword[]>("sword_list.xml", s => { s[1].att = att; s[2].att = att; s[1].count = left; s[2].count = right; });
            run.edit<CCountry[]>("county_list.xml", c =>
            {
                c[0].country_force = 0;
                c[0].suit_lv = 0;
                c[0].country_hp = hp;
                c[0].country_str = str;
                // A win pays 100. The tests that keep the param.xml money expect 600 after a win
                // and 500 after a loss, so 500 is what it starts with.
                c[0].get_money = 100;
                c[0].rise_battlelv = 25;
            });
            // Written before start so that the game reads these choices when it loads.
            run.write("save.xml", new CSave_param { Selected_country = 0, Selected_sword_L = 1, Selected_sword_R = 2 });
            run.start();
            run.click(50, 65);      // to the country screen
            run.click(50, 65);      // 戦い開始！
        }

        static void swing(GameRun run, bool left)
        {
            if (left)
            {
                run.click(150, 120);
            }
            else
            {
                run.right_click(150, 120);
            }
            run.frames(12);         // the enemy's shake
        }

        // A left click once the end has shown for 60 frames fades back to the forge.
        static void leave(GameRun run)
        {
            run.frames(70);
            run.click(150, 120);
            run.frames(30);
        }

        [Fact]
        public void The_enemy_slides_in_from_the_right()
        {
            using (GameRun run = new GameRun())
            {
                to_battle(run, 5, 10, 10, 30, 0);
                bool half_in = false;
                for (int i = 0; i < 80; i++)
                {
                    run.frames(1);
                    Bitmap screen = run.screen();
                    // Passes only if, on some frame, x=280 already has green below 130 while x=50
                    // still has blue above 180. Together with the final check at x=50, this means
                    // the change sweeps from right to left.
                    half_in |= screen.GetPixel(280, 120).G < 130 && screen.GetPixel(50, 120).B > 180;
                }
                Assert.True(half_in);
                Assert.True(run.screen().GetPixel(50, 120).G < 130);
            }
        }

        [Fact]
        public void Each_hand_swings_its_own_sword_and_hurts_the_enemy()
        {
            using (GameRun run = new GameRun())
            {
                // About 1005 a hit: the 1500 HP enemy falls to the second.
                to_battle(run, 1000, 10, 10, 1500, 0);
                run.frames(60);
                swing(run, true);
                swing(run, false);
                leave(run);

                CSword[] swords = run.read<CSword[]>("sword_list.xml");
                // Each swing uses up one sword from its own hand, so each count goes from 10 to 9.
                Assert.Equal(9, swords[1].count);
                Assert.Equal(9, swords[2].count);
                Assert.Equal(600, run.read<CKajiya_param>("param.xml").money);
            }
        }

        [Fact]
        public void A_hand_with_no_swords_left_does_nothing()
        {
            using (GameRun run = new GameRun())
            {
                // The right hand is empty and the enemy has 1 HP. The right swing must change
                // nothing, and the left swing uses the last sword and wins, leaving a count of 0
                // and money of 600.
                to_battle(run, 5, 1, 0, 1, 0);
                run.frames(60);
                swing(run, false);
                run.frames(70);
                swing(run, true);
                leave(run);

                CSword[] swords = run.read<CSword[]>("sword_list.xml");
                Assert.Equal(0, swords[1].count);
                Assert.Equal(600, run.read<CKajiya_param>("param.xml").money);
            }
        }

        // Hits of about 10100: L then L deals about 20200, L then R 10100 + 1.1 x 10100, about 21220.
        static bool wins(bool second_left)
        {
            using (GameRun run = new GameRun())
            {
                // With 21000 HP between the two totals above, 20200 falls short and about 21220 is
                // enough, so only the alternating pair wins.
                to_battle(run, 10000, 10, 10, 21000, 0);
                run.frames(60);
                swing(run, true);
                swing(run, second_left);
                leave(run);
                return run.read<CKajiya_param>("param.xml").money == 600;
            }
        }

        [Fact]
        public void Alternating_hands_raises_the_damage_and_the_same_hand_twice_does_not()
        {
            Assert.False(wins(true));
            Assert.True(wins(false));
        }

        [Fact]
        public void The_enemy_strikes_and_shakes_the_window_and_a_loss_gains_nothing()
        {
            using (GameRun run = new GameRun())
            {
                // A first strike kills (HP 10); eight misses in a row make the next one certain.
                to_battle(run, 1, 10, 10, 1000000, 100);
                run.frames(60);
                Point place = run.window().Location;
                swing(run, true);
                bool shaken = false;
                // Over 600 frames the window must move at least once, and after leave it must be
                // back where it started.
                for (int i = 0; i < 600; i++)
                {
                    run.frames(1);
                    shaken |= run.window().Location != place;
                }
                leave(run);

                Assert.True(shaken);
                Assert.Equal(place, run.window().Location);
                CKajiya_param param = run.read<CKajiya_param>("param.xml");
                // 500 is the starting money unchanged, battle_lv stays 1, and only the single left
                // swing used a sword.
                Assert.Equal(500, param.money);
                Assert.Equal(1, param.battle_lv);
                Assert.Equal(9, run.read<CSword[]>("sword_list.xml")[1].count);
            }
        }

        [Fact]
        public void A_win_pays_capped_money_raises_the_battle_level_and_returns_to_the_forge()
        {
            using (GameRun run = new GameRun())
            {
                // 999950 plus the 100 win would be 1000050, so the assertion below shows money is
                // capped at 1000000.
                run.edit<CKajiya_param>("param.xml", p => p.money = 999950);
                to_battle(run, 5, 10, 10, 1, 0);
                run.frames(60);
                swing(run, true);
                leave(run);

                CKajiya_param param = run.read<CKajiya_param>("param.xml");
                Assert.Equal(1000000, param.money);
                // 25 experience: level 2 takes 10, level 3 would need 20 more.
                Assert.Equal(2, param.battle_lv);
                // Expects 15, which is the 25 gained less the 10 used for level 2.
                Assert.Equal(15, run.read<CSave_param>("save.xml").Total_battle_experience);

                // Deleting the file first shows that the click on the forge screen writes it
                // again.
                File.Delete("Content/dat/save.xml");
                run.frames(20);
                run.click(150, 65);     // やめる on the forge screen
                Assert.True(File.Exists("Content/dat/save.xml"));
            }
        }

        [Fact]
        public void The_D_key_in_battle_wipes_progress()
        {
            // Pressed in the fight, and during the fade into it.
            foreach (int wait in new[] { 60, 0 })
            using (GameRun run = new GameRun())
            {
                to_battle(run, 5, 10, 10, 30, 0);
                // A wait of 0 presses D before the fade into the battle has finished.
                run.frames(wait);
                run.press_d();

                CKajiya_param param = run.read<CKajiya_param>("param.xml");
                // Wiping sets kaji_lv and battle_lv to 1 and money to 0, empties every sword count
                // and clears the left-hand choice to -1.
                Assert.Equal(new[] { 1, 1, 0 }, new[] { param.kaji_lv, param.battle_lv, param.money });
                Assert.All(run.read<CSword[]>("sword_list.xml"), s => Assert.Equal(0, s.count));
                Assert.Equal(-1, run.read<CSave_param>("save.xml").Selected_sword_L);

                // The game goes on, back on the forge screen, whose closing saves.
                run.frames(30);
                File.Delete("Content/dat/save.xml");
                // Closing the window goes through the exit path, and the forge scene's save
                // recreates the deleted file.
                run.window().Close();
                Assert.True(File.Exists("Content/dat/save.xml"));
            }
        }
    }
}
