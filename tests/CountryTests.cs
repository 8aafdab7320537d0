using System.Drawing;
using System.IO;
using Xunit;

namespace orekaji.Tests
{
    // The country screen (CMain_scene, state KUNI_), reached by button 1 on the forge screen.
    public class CountryTests
    {
        // The weakness hint's dark green.
        static int green(Bitmap screen, int y0, int y1)
        {
            return GameRun.pixels(screen, y0, y1, c => c.G > 60 && c.R < 50 && c.B < 50);
        }

        // The centres of countries 0, 9 and 11 on the map: ConstParam.COUNTRY_POS_ + (25, 25).
        static int country_x(int i) { return i == 0 ? 28 : i == 9 ? 123 : 160; }
        static int country_y(int i) { return i == 0 ? 150 : i == 9 ? 168 : 177; }

        static void quit(GameRun run)
        {
            run.click(150, 65);     // 戻る
            run.click(150, 65);     // やめる
        }

        [Fact]
        public void Hovering_the_map_names_the_country_and_a_left_click_chooses_it()
        {
            using (GameRun run = new GameRun())
            {
                run.start();
                run.click(50, 65);
                // Country 0 has a force, so its text ends with the weakness hint; country 11 has none.
                run.mouse(country_x(0), country_y(0));
                Bitmap with_force = run.screen();
                run.mouse(country_x(11), country_y(11));
                Bitmap without_force = run.screen();
                run.click(country_x(9), country_y(9));
                quit(run);

                Assert.True(GameRun.pixels(with_force, 220, 276, GameRun.black) > 500);
                Assert.True(green(with_force, 278, 290) > 100);
                Assert.True(GameRun.pixels(without_force, 220, 276, GameRun.black) > 500);
                Assert.Equal(0, green(without_force, 278, 290));
                Assert.Equal(9, run.read<CSave_param>("save.xml").Selected_country);
            }
        }

        [Fact]
        public void Left_and_right_clicks_equip_stocked_swords_only()
        {
            using (GameRun run = new GameRun())
            {
                run.edit<CSword[]>("sword_list.xml", s => { s[0].count = 10; s[2].count = 5; });
                run.start();
                run.click(50, 65);
                run.click(GameRun.sword_x(2), GameRun.sword_y(2));
                run.right_click(GameRun.sword_x(1), GameRun.sword_y(1));     // none in stock
                run.right_click(GameRun.sword_x(4), GameRun.sword_y(4));     // none in stock
                Assert.False(File.Exists("Content/dat/save.xml"));
                quit(run);
                Assert.Equal(-1, run.read<CSave_param>("save.xml").Selected_sword_R);

                run.game.Dispose();
                run.start();
                run.click(50, 65);
                run.right_click(GameRun.sword_x(0), GameRun.sword_y(0));
                quit(run);

                CSave_param save = run.read<CSave_param>("save.xml");
                Assert.Equal(2, save.Selected_sword_L);
                Assert.Equal(0, save.Selected_sword_R);
            }
        }

        [Fact]
        public void The_battle_starts_only_with_a_country_and_both_hands_set()
        {
            using (GameRun run = new GameRun())
            {
                run.edit<CSword[]>("sword_list.xml", s => s[0].count = 10);
                run.start();
                run.click(50, 65);
                run.click(50, 65);      // 戦い開始！ with nothing chosen
                run.click(country_x(0), country_y(0));
                run.click(50, 65);      // with a country but no swords
                run.frames(20);
                Assert.False(File.Exists("Content/dat/save.xml"));

                run.click(GameRun.sword_x(0), GameRun.sword_y(0));
                run.right_click(GameRun.sword_x(0), GameRun.sword_y(0));
                run.click(50, 65);
                run.frames(60);

                // The choice is saved at the switch, and the battle shows its enemy where the map was.
                CSave_param save = run.read<CSave_param>("save.xml");
                Assert.Equal(new[] { 0, 0, 0 }, new[] { save.Selected_country, save.Selected_sword_L, save.Selected_sword_R });
                Assert.True(run.screen().GetPixel(150, 120).G < 130);
            }
        }
    }
}
