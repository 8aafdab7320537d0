// Stand-in for XNA 3.1's Microsoft.Xna.Framework: only the members this game calls.
// The window is a Windows Forms Form; Run drives Tick from a ~60 Hz timer.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ButtonState = Microsoft.Xna.Framework.Input.ButtonState;

namespace Microsoft.Xna.Framework
{
    public struct Vector2
    {
        public float X;
        public float Y;

        public Vector2(float x, float y)
        {
            X = x;
            Y = y;
        }

        public static Vector2 Zero { get { return new Vector2(0, 0); } }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.X + b.X, a.Y + b.Y); }
        public static bool operator ==(Vector2 a, Vector2 b) { return a.X == b.X && a.Y == b.Y; }
        public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
    }

    public struct Rectangle
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;

        public Rectangle(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public int Left { get { return X; } }
        public int Right { get { return X + Width; } }
        public int Top { get { return Y; } }
        public int Bottom { get { return Y + Height; } }
    }

    /// <summary>
    /// XNA's GameTime carries elapsed and total time. This one is empty, and Tick passes the same
    /// instance every frame.
    /// </summary>
    public class GameTime
    {
    }

    public class GameWindow
    {
        private Form form;

        internal GameWindow(Form form)
        {
            this.form = form;
        }

        public IntPtr Handle { get { return form.Handle; } }
    }

    public class GraphicsDeviceManager
    {
        public GraphicsDeviceManager(Game game)
        {
            // The default here is 800 by 600, while XNA's GraphicsDeviceManager defaults to 800 by
            // 480. Game1 sets both sizes, so the game is not affected.
            PreferredBackBufferWidth = 800;
            PreferredBackBufferHeight = 600;
            game.graphics_manager = this;
        }

        public int PreferredBackBufferWidth { get; set; }
        public int PreferredBackBufferHeight { get; set; }
    }

    // The game window: double-buffered so the back buffer is shown without flicker.
    class GameForm : Form
    {
        public GameForm()
        {
            DoubleBuffered = true;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            Text = Path.GetFileNameWithoutExtension(AppDomain.CurrentDomain.FriendlyName);
        }
    }

    public class Game : IDisposable
    {
        internal GraphicsDeviceManager graphics_manager;
        private GameForm form = new GameForm();
        private GameTime game_time = new GameTime();
        private bool initialized;
        private bool exited;

        public Game()
        {
            Window = new GameWindow(form);
            Content = new ContentManager();
            form.FormClosed += delegate { exiting(); };
            form.Paint += delegate(object sender, PaintEventArgs e) { e.Graphics.DrawImageUnscaled(GraphicsDevice.back_buffer, 0, 0); };
            // Input comes from the window's own events.
            form.MouseMove += delegate(object sender, MouseEventArgs e) { set_mouse(e, null); };
            form.MouseDown += delegate(object sender, MouseEventArgs e) { set_mouse(e, ButtonState.Pressed); };
            form.MouseUp += delegate(object sender, MouseEventArgs e) { set_mouse(e, ButtonState.Released); };
            form.KeyDown += delegate(object sender, KeyEventArgs e) { Keyboard.State = Keyboard.State.with((Input.Keys)e.KeyValue, true); };
            form.KeyUp += delegate(object sender, KeyEventArgs e) { Keyboard.State = Keyboard.State.with((Input.Keys)e.KeyValue, false); };
        }

        public ContentManager Content { get; set; }
        public GameWindow Window { get; private set; }
        public GraphicsDevice GraphicsDevice { get; private set; }
        /// <summary>
        /// The value is only stored, so the cursor stays visible whatever is set, unlike XNA, where
        /// false hides it over the window.
        /// </summary>
        public bool IsMouseVisible { get; set; }

        private static void set_mouse(MouseEventArgs e, ButtonState? state)
        {
            MouseState old = Mouse.State;
            ButtonState left = old.LeftButton;
            ButtonState right = old.RightButton;
            if (state.HasValue && e.Button == MouseButtons.Left)
            {
                left = state.Value;
            }
            if (state.HasValue && e.Button == MouseButtons.Right)
            {
                right = state.Value;
            }
            Mouse.State = new MouseState(e.X, e.Y, left, right);
        }

        private void begin()
        {
            if (initialized)
            {
                return;
            }
            initialized = true;
            form.ClientSize = new Size(graphics_manager.PreferredBackBufferWidth, graphics_manager.PreferredBackBufferHeight);
            GraphicsDevice = new GraphicsDevice(form.ClientSize.Width, form.ClientSize.Height);
            Initialize();
        }

        public void Run()
        {
            begin();
            Timer timer = new Timer();
            timer.Interval = 16;
            timer.Tick += delegate { Tick(); };
            timer.Start();
            Application.Run(form);
            timer.Stop();
        }

        // One frame: Update, Draw into the back buffer, then repaint the window.
        public void Tick()
        {
            begin();
            if (exited)
            {
                return;
            }
            // Each tick runs exactly one Update and one Draw, with no fixed-step catch-up. XNA's
            // fixed time step can run several Updates before a Draw when it falls behind.
            Update(game_time);
            Draw(game_time);
            form.Invalidate();
        }

        public void Exit()
        {
            exiting();
            form.Close();
        }

        private void exiting()
        {
            if (!exited)
            {
                exited = true;
                OnExiting(this, EventArgs.Empty);
            }
        }

        public void Dispose()
        {
            Content.Unload();
            form.Dispose();
        }

        protected virtual void Initialize()
        {
            LoadContent();
        }

        protected virtual void LoadContent()
        {
        }

        protected virtual void Update(GameTime gameTime)
        {
        }

        protected virtual void Draw(GameTime gameTime)
        {
        }

        protected virtual void OnExiting(object sender, EventArgs args)
        {
        }
    }
}
