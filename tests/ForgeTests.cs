/*
 * Drives the forge screen through GameRun and checks the results both in the saved XML files and
 * on screenshots. The checks cover hover texts and warnings, which swords can be chosen, how
 * clicks on the smith fill the forging gauge, and the price and level-up of a finished batch. They
 * also cover the 999 cap, the rare variant, the clock-driven やる気, the buttons, the D key wipe and
 * a rebuilt save. Tests that change data files edit them before start, since the game reads them
 * when it starts. Most tests close or quit before reading results, because that is when the files
 * are written.
 */
using System;
using System.Drawing;
using System.IO;
using Xunit;

namespace orekaji.Tests
{
    // The forge screen (CMain_scene, state KAJI_). やる気 comes from the clock and changes by at most 3 a
    // minute, so where a result needs it above 0, a saved やる気 of 3 or less lets it be 0.
    public class ForgeTests
    {
        /// <summary>
        /// Screen point of the smith figure; each click there adds to the forging gauge of the
        /// selected sword.
        /// </summary>
        const int smith_x = 85;
        const int smith_y = 145;

        // The warnings' dark red.
        static int red(Bitmap screen, int y0, int y1)
        {
            // The channel limits keep black text and the green hint out of the count.
            return GameRun.pixels(screen, y0, y1, c => c.R > 100 && c.G < 60 && c.B < 60);
        }

        /// <summary>
        /// Moves the pointer over the sword's button, lets two frames draw the hover text, and
        /// returns a screenshot.
        /// </summary>
        static Bitmap hover(GameRun run, int sword)
        {
            run.mouse(GameRun.sword_x(sword), GameRun.sword_y(sword));
            return run.screen();
        }

        static void click_sword(GameRun run, int sword)
        {
            run.click(GameRun.sword_x(sword), GameRun.sword_y(sword));
        }

        /// <summary>
        /// Clicks the smith the given number of times, then runs 20 more frames so the last click
        /// has taken effect before anything is read.
        /// </summary>
        static void smith(GameRun run, int clicks)
        {
            for (int i = 0; i < clicks; i++)
            {
                run.click(smith_x, smith_y);
            }
            run.frames(20);
        }

        [Fact]
        public void Hovering_a_sword_shows_its_text_or_why_it_cannot_be_made()
        {
            using (GameRun run = new GameRun())
            {
                // Level 4 and no money: sword 3 is above the level, sword 1 costs more than 0, and
                // sword 0 costs nothing.
                run.edit<CKajiya_param>("param.xml", p => { p.kaji_lv = 4; p.money = 0; });
                run.start();
                Bitmap can_make = hover(run, 0);
                Bitmap above_level = hover(run, 3);
                Bitmap too_dear = hover(run, 1);
                Bitmap rare = hover(run, 9);
                // Closing the window saves param.xml, so motivation() then reads the やる気 the game
                // held during the hovers.
                run.window().Close();
                // With a saved やる気 of 3 or less the texts may have been drawn at 0, so the test
                // asserts nothing then.
                if (run.motivation() <= 3)
                {
                    return;
                }

                // Name, 攻撃力, force and 費用 on four lines, no warning.
                Assert.Equal(0, red(can_make, 218, 296));
                // No black pixels on the fifth line shows the text stopped at four lines.
                Assert.Equal(0, GameRun.pixels(can_make, 278, 290, GameRun.black));
                // ※鍛冶Lvが足りない！ on the second line.
                Assert.True(red(above_level, 234, 250) > 50);
                // ※資金が足りない！ on the fifth line.
                Assert.True(red(too_dear, 278, 290) > 50);
                // A rare variant adds its derivation chance as a fifth line.
                Assert.Equal(0, red(rare, 218, 296));
                // Here the fifth line is black text, not the red of the money warning.
                Assert.True(GameRun.pixels(rare, 278, 290, GameRun.black) > 50);
            }
        }

        [Fact]
        public void Only_a_sword_within_level_and_money_can_be_selected()
        {
            using (GameRun run = new GameRun())
            {
                // With level 3 and no money, sword 0 is the only one of the three clicked that can
                // be chosen.
                run.edit<CKajiya_param>("param.xml", p => { p.kaji_lv = 3; p.money = 0; });
                run.start();
                click_sword(run, 3);    // above 鍛冶Lv
                // Five smith clicks after a refused choice would fill any started gauge, so a
                // count of 0 afterwards shows the sword was never selected.
                smith(run, 5);
                click_sword(run, 1);    // costs more than 資金
                smith(run, 5);
                // Two clicks fill the gauge whether 5 / 3 comes out as 1 (100 a click) or as a
                // fraction (60 a click).
                click_sword(run, 0);    // free, within level: 100 / (5 / 3) a click
                smith(run, 2);
                run.window().Close();

                CSword[] swords = run.read<CSword[]>("sword_list.xml");
                Assert.Equal(0, swords[3].count);
                Assert.Equal(0, swords[1].count);
                // Sword 0 counts as made unless a low saved やる気 may have left the batch empty.
                Assert.True(swords[0].count > 0 || run.motivation() <= 3);
            }
        }

        [Fact]
        public void Forging_fills_the_gauge_by_clicks_then_pays_and_levels_up()
        {
            using (GameRun run = new GameRun())
            {
                // Each sword 1 made gives 20 experience, and level 2 is where the level-up loop
                // below begins.
                run.edit<CSword[]>("sword_list.xml", s => s[1].rise_kajilv = 20);
                run.edit<CKajiya_param>("param.xml", p => p.kaji_lv = 2);

                // make_count 10 at 鍛冶Lv 2: each click adds 20, so four clicks make nothing.
                run.start();
                click_sword(run, 1);
                smith(run, 4);
                run.window().Close();
                // Disposing ends this run so the next start builds a new Game1 from the saved
                // files.
                run.game.Dispose();
                // Four clicks reach 80 of 100, so no sword was made.
                Assert.Equal(0, run.read<CSword[]>("sword_list.xml")[1].count);

                run.start();
                click_sword(run, 1);
                // Five clicks reach 5 x 20 = 100 and finish one batch.
                smith(run, 5);
                run.window().Close();

                int made = run.read<CSword[]>("sword_list.xml")[1].count;
                CKajiya_param param = run.read<CKajiya_param>("param.xml");
                CSave_param save = run.read<CSave_param>("save.xml");
                // made can be 0 only when a low やる気 may have sized the batch at nothing.
                Assert.True(made > 0 || param.motivation <= 3);
                // Each sword costs 1 from the starting 500, and the save written by the first run
                // counted 0 made, so its total equals made.
                Assert.Equal(500 - made, param.money);
                Assert.Equal(made, save.Total_make_sword);
                // Each level needs 鍛冶Lv x 500 experience, spent on the way up.
                int level = 2;
                int experience = made * 20;
                // For example, made 60 gives 1200 experience: level 2 needs 1000, leaving 200 at
                // level 3, which needs 1500, so the loop stops at 3 with 200.
                while (experience >= level * 500)
                {
                    experience -= level * 500;
                    level++;
                }
                Assert.Equal(level, param.kaji_lv);
                Assert.Equal(experience, save.Total_kaji_experience);
            }
        }

        [Fact]
        public void A_full_batch_is_cut_to_the_999_cap_and_only_that_is_paid()
        {
            using (GameRun run = new GameRun())
            {
                // Intimacy 0: the rare variant never comes instead.
                run.edit<CSword[]>("sword_list.xml", s => { s[1].count = 990; s[1].intimacy = 0; });
                // At level 10 a single smith click is treated as a whole batch.
                run.edit<CKajiya_param>("param.xml", p => p.kaji_lv = 10);
                run.start();
                click_sword(run, 1);
                smith(run, 1);
                run.window().Close();

                int count = run.read<CSword[]>("sword_list.xml")[1].count;
                // Only 9 fit under the cap; since やる気 moves at most 3 a minute, a saved value of
                // 12 or more means the batch held at least 9 and must have been cut.
                Assert.True(count == 999 || run.motivation() < 9 + 3);
                // Money falls only by what was added, 1 each: a batch cut to 9 leaves 491.
                Assert.Equal(500 - (count - 990), run.read<CKajiya_param>("param.xml").money);
            }
        }

        [Fact]
        public void A_forge_can_make_the_rare_variant_instead_charged_at_the_base_cost()
        {
            using (GameRun run = new GameRun())
            {
                // The base sword is full, so each batch either makes the variant (a 50% chance) or
                // nothing; 24 batches make it fewer than twice with a chance of one in 600000. A batch
                // costs at most やる気, so 1000 keeps the selection for the next one.
                run.edit<CSword[]>("sword_list.xml", s => { s[1].count = 999; s[1].intimacy = 50; });
                run.edit<CKajiya_param>("param.xml", p => { p.kaji_lv = 10; p.money = 1000; });
                run.start();
                click_sword(run, 1);
                // Each pass forges one batch and waits out its effect so the next click starts a
                // new one.
                for (int i = 0; i < 24; i++)
                {
                    smith(run, 1);
                    run.frames(40);     // the completion effect
                }
                run.window().Close();

                // Index 10 is the button beside sword 1 in the right column, where the variant is
                // counted.
                int rare = run.read<CSword[]>("sword_list.xml")[10].count;
                // More than one batch came, so the selection was kept after the first.
                Assert.True(rare > run.motivation() || run.motivation() <= 3);
                // Each variant is paid at sword 1's price of 1.
                Assert.Equal(1000 - rare, run.read<CKajiya_param>("param.xml").money);
                // The start rebuilt the total as 999 from the counts, and each variant adds one.
                Assert.Equal(999 + rare, run.read<CSave_param>("save.xml").Total_make_sword);
            }
        }

        [Fact]
        public void Motivation_follows_the_wall_clock()
        {
            using (GameRun run = new GameRun())
            {
                DateTime before = DateTime.Now;
                run.start();
                run.window().Close();
                DateTime after = DateTime.Now;

                // Minutes since midnight drive a sine with a 120-minute period: at 0:30 it gives
                // 50 x 1 + 50 = 100, and at 1:30 it gives 0.
                Func<DateTime, int> at = t => Convert.ToInt32(50 * Math.Sin((t.Hour * 60 + t.Minute) * Math.PI / 60) + 50);
                int motivation = run.motivation();
                // The minute may roll over during the run, so the value from either end is
                // accepted.
                Assert.True(motivation == at(before) || motivation == at(after));
            }
        }

        [Fact]
        public void Button_1_opens_the_country_screen_button_2_returns_and_then_quits()
        {
            using (GameRun run = new GameRun())
            {
                run.edit<CSword[]>("sword_list.xml", s => s[2].count = 5);
                run.start();
                run.click(50, 65);      // to the country screen
                click_sword(run, 2);    // there this sets the left hand
                run.click(150, 65);     // back to the forge
                // Leaving the country screen does not save; only the quit below does.
                Assert.False(File.Exists("Content/dat/save.xml"));
                run.click(150, 65);     // quit

                Assert.Equal(2, run.read<CSave_param>("save.xml").Selected_sword_L);
            }
        }

        [Fact]
        public void Quitting_saves_everything_and_the_next_start_keeps_it()
        {
            using (GameRun run = new GameRun())
            {
                run.edit<CKajiya_param>("param.xml", p => { p.kaji_lv = 4; p.battle_lv = 3; p.money = 1234; });
                run.start();
                click_sword(run, 0);
                smith(run, 2);
                run.click(150, 65);
                run.game.Dispose();
                // Quitting writes all five data files.
                foreach (string name in new[] { "param.xml", "sword_list.xml", "county_list.xml", "const.xml", "save.xml" })
                {
                    Assert.True(File.Exists("Content/dat/" + name));
                }
                string swords = File.ReadAllText("Content/dat/sword_list.xml");
                string save = File.ReadAllText("Content/dat/save.xml");

                run.start();
                run.window().Close();

                // A second start and close rewrite these two files identically, so nothing was
                // lost or changed on reload.
                Assert.Equal(swords, File.ReadAllText("Content/dat/sword_list.xml"));
                Assert.Equal(save, File.ReadAllText("Content/dat/save.xml"));
                // param.xml is checked field by field, since its やる気 follows the clock and may
                // differ between the two runs.
                CKajiya_param param = run.read<CKajiya_param>("param.xml");
                Assert.Equal(4, param.kaji_lv);
                Assert.Equal(3, param.battle_lv);
                Assert.Equal(1234, param.money);
            }
        }

        [Fact]
        public void The_D_key_wipes_progress_and_the_game_stays_playable()
        {
            using (GameRun run = new GameRun())
            {
                run.edit<CKajiya_param>("param.xml", p => { p.kaji_lv = 4; p.battle_lv = 3; p.money = 1234; });
                run.edit<CSword[]>("sword_list.xml", s => { s[0].count = 50; s[12].count = 7; });
                run.write("save.xml", new CSave_param { Selected_country = 2, Selected_sword_L = 0, Selected_sword_R = 12, Total_battle_experience = 5, Total_kaji_experience = 300, Total_make_sword = 57 });
                run.start();
                // The results are read without closing the window, so the wipe writes the files at
                // once.
                run.press_d();

                CKajiya_param param = run.read<CKajiya_param>("param.xml");
                CSave_param save = run.read<CSave_param>("save.xml");
                Assert.Equal(new[] { 1, 1, 0 }, new[] { param.kaji_lv, param.battle_lv, param.money });
                Assert.All(run.read<CSword[]>("sword_list.xml"), s => Assert.Equal(0, s.count));
                // -1 marks no choice made.
                Assert.Equal(new[] { -1, -1, -1, 0, 0, 0 }, new[] { save.Selected_country, save.Selected_sword_L, save.Selected_sword_R,
                    save.Total_battle_experience, save.Total_kaji_experience, save.Total_make_sword });

                // Sword 0 costs nothing, so the wiped game can still forge.
                click_sword(run, 0);
                smith(run, 5);
                run.window().Close();
                // Forging is possible again unless a low やる気 may have emptied the batch.
                Assert.True(run.read<CSword[]>("sword_list.xml")[0].count > 0 || run.motivation() <= 3);
            }
        }

        [Fact]
        public void A_missing_save_is_rebuilt_from_the_sword_counts()
        {
            using (GameRun run = new GameRun())
            {
                // The copied Content has no save.xml, so the start builds one: 10 + 5 = 15 swords
                // made and no country chosen.
                run.edit<CSword[]>("sword_list.xml", s => { s[0].count = 10; s[12].count = 5; });
                run.start();
                run.window().Close();

                CSave_param save = run.read<CSave_param>("save.xml");
                Assert.Equal(15, save.Total_make_sword);
                Assert.Equal(-1, save.Selected_country);
            }
        }
    }
}
