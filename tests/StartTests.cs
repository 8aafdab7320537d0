/*
 * Checks that a fresh start fades the forge background in from black over 20 frames, and that
 * closing the window writes save.xml and keeps the default money of 500.
 */
using System.Drawing;
using System.IO;
using Xunit;

namespace orekaji.Tests
{
    public class StartTests
    {
        [Fact]
        public void Start_fades_in_the_forge_screen_and_closing_the_window_saves()
        {
            using (GameRun run = new GameRun())
            {
                run.start();
                // The background starts black and fades in to its own colour.
                Color first = run.screen().GetPixel(20, 120);
                run.frames(20);
                Color faded_in = run.screen().GetPixel(20, 120);
                Assert.True(first.R < 40);
                Assert.True(faded_in.R > 150);
                // No save.xml exists until the window closes.
                Assert.False(File.Exists("Content/dat/save.xml"));

                run.window().Close();

                Assert.True(File.Exists("Content/dat/save.xml"));
                Assert.Equal(500, run.read<CKajiya_param>("param.xml").money);
            }
        }
    }
}
