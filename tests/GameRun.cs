/*
 * Runs the game for the tests. It copies the shipped Content into a fresh temporary folder and
 * makes that the working directory, so the game's relative Content/dat paths land in the copy. It
 * then drives Game1 by setting the static Mouse and Keyboard states and calling Tick once per
 * frame. Tests change data files with read, write and edit before start, act through mouse, click,
 * right_click and press_d, and then inspect screenshots or the deserialized XML. Dispose restores
 * the old working directory and deletes the copy, so no run sees another's files.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Input;
using Xunit;
using ButtonState = Microsoft.Xna.Framework.Input.ButtonState;

// Each run sets the working folder and the stand-in's input state, which are shared.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace orekaji.Tests
{
    // Starts Game1 as Program does, in a working folder of its own holding a copy of the shipped
    // Content, and steps it frame by frame through the stand-in's Tick.
    class GameRun : IDisposable
    {
        public Game1 game;
        private string folder;
        private string old_folder;

        public GameRun()
        {
            old_folder = Environment.CurrentDirectory;
            // A new GUID per run keeps each copy in its own folder.
            folder = Path.Combine(Path.GetTempPath(), "orekaji-" + Guid.NewGuid().ToString("N"));
            string content = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Content");
            foreach (string file in Directory.GetFiles(content, "*", SearchOption.AllDirectories))
            {
                // Substring drops the source path and its separator, keeping the path inside
                // Content.
                string target = Path.Combine(folder, "Content", file.Substring(content.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            Environment.CurrentDirectory = folder;
            Mouse.State = new MouseState();
            Keyboard.State = new KeyboardState();
        }

        public void start()
        {
            game = new Game1();
            // One frame after construction lets the game update and draw once before tests act.
            frames(1);
        }

        public void frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                game.Tick();
            }
        }

        public void mouse(int x, int y)
        {
            Mouse.State = new MouseState(x, y, ButtonState.Released, ButtonState.Released);
            frames(2);
        }

        public void click(int x, int y)
        {
            // A press held for two frames, then a release through mouse(), so a following click at
            // the same spot is again a change from released to pressed.
            Mouse.State = new MouseState(x, y, ButtonState.Pressed, ButtonState.Released);
            frames(2);
            mouse(x, y);
        }

        public void right_click(int x, int y)
        {
            Mouse.State = new MouseState(x, y, ButtonState.Released, ButtonState.Pressed);
            frames(2);
            mouse(x, y);
        }

        public void press_d()
        {
            // D is held for exactly one frame, then released.
            Keyboard.State = new KeyboardState(Microsoft.Xna.Framework.Input.Keys.D);
            frames(1);
            Keyboard.State = new KeyboardState();
            frames(1);
        }

        public Form window()
        {
            // The game window is a Windows Forms Form.
            return (Form)Control.FromHandle(game.Window.Handle);
        }

        public Bitmap screen()
        {
            // Only the top-left 300 by 300 pixels are captured, which holds every point the tests
            // check.
            Bitmap bitmap = new Bitmap(300, 300);
            window().DrawToBitmap(bitmap, new Rectangle(0, 0, 300, 300));
            return bitmap;
        }

        // Pixels of the text area (x 10..199) in rows y0..y1 whose colour matches.
        public static int pixels(Bitmap screen, int y0, int y1, Func<Color, bool> match)
        {
            int count = 0;
            // y1 is exclusive: pixels(screen, 278, 290, ...) scans 12 rows of 190 pixels.
            for (int y = y0; y < y1; y++)
            {
                for (int x = 10; x < 200; x++)
                {
                    if (match(screen.GetPixel(x, y)))
                    {
                        count++;
                    }
                }
            }
            return count;
        }

        public static bool black(Color c) { return c.R < 80 && c.G < 80 && c.B < 80; }

        public T read<T>(string name)
        {
            using (FileStream stream = File.OpenRead("Content/dat/" + name))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }

        public void write<T>(string name, T data)
        {
            using (FileStream stream = File.Create("Content/dat/" + name))
            {
                new XmlSerializer(typeof(T)).Serialize(stream, data);
            }
        }

        /// <summary>
        /// Read, change and write back; tests call this before start, since the game reads the file
        /// when it starts.
        /// </summary>
        public void edit<T>(string name, Action<T> change)
        {
            T data = read<T>(name);
            change(data);
            write(name, data);
        }

        // やる気 as the game last saved it.
        public int motivation()
        {
            // Reads the file, so it gives the last saved value, not the running one.
            return read<CKajiya_param>("param.xml").motivation;
        }

        // The centre of sword button i (0..8 left column, 9..17 right).
        public static int sword_x(int i) { return 223 + 38 * (i / 9); }
        /// <summary>
        /// For example, sword 10 is in column 1, row 1, at (261, 105).
        /// </summary>
        public static int sword_y(int i) { return 80 + 25 * (i % 9); }

        public void Dispose()
        {
            if (game != null)
            {
                game.Dispose();
            }
            // The working directory is moved back first, since a folder in use as the current
            // directory cannot be deleted.
            Environment.CurrentDirectory = old_folder;
            Directory.Delete(folder, true);
            // Input states are static, so they are reset for the next run.
            Mouse.State = new MouseState();
            Keyboard.State = new KeyboardState();
        }
    }
}
