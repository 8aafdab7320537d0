/*
 * Runs the main scene as an IScene: init loads textures, fonts and five XML data files, update
 * advances one frame of input, fades and game rules, draw renders that state, and save writes the
 * data back. Two interactive modes are held in game_state. In the forge mode the player picks one
 * of nine swords and presses the character until a gauge fills, which spends money and raises
 * sword counts, experience and level. In the country mode the player hovers a map, picks a country
 * and assigns a left and a right sword, after which the start button fades to black, queues
 * CBattle_scene and saves. Fields such as mouse_on_sword, selected_sword, kaji_gauge and bg_color
 * are written by update and read by draw, and init must run first because both index the arrays
 * and XML objects it fills.
 */
using System;
using System.IO;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using System.Xml.Serialization;

using MyLib;

using orekaji.Manager.Scene;


namespace orekaji.Scene
{
    /// <summary>
    /// All scene state lives in instance fields, so constructing a new CMain_scene resets fade to
    /// 1, the background to black and left_click to -1 through the field initialisers; update does
    /// this when D is pressed during the battle fade.
    /// </summary>
    class CMain_scene : IScene
    {
        // ゲームの状態
        ////////////////////
        private enum EGame_state
        {
            /// <summary>
            /// First member, so it is the value game_state holds until something assigns it: the
            /// scene opens in this mode.
            /// </summary>
            KAJI_,
            /// <summary>
            /// Entered from the forge mode through the left panel button; here the sword buttons
            /// assign the left and right swords instead of choosing one to make.
            /// </summary>
            KUNI_,
            /// <summary>
            /// Set together with fade = 2 when the battle starts; ab_update, kajiya_click_update
            /// and sword_mouse_update have no branch for it, so mouse input does nothing while the
            /// screen darkens.
            /// </summary>
            BATTLE_,
        }
        private EGame_state game_state;

        // 鍛冶屋の状態
        ////////////////
        private int kajiya_state;

        // 超浪漫武器完成エフェクト
        ///////////////////////
        private bool cmp_sword;
        /// <summary>
        /// Fourteen panel frames drawn from Tex_param while IsDraw is set. Indices 8 and 9 double
        /// as the two panel buttons hit-tested by ab_click_update; 2 and 4 are shown only in forge
        /// mode and 12 and 13 only in country mode, switched by ab_update.
        /// </summary>
        private CWaku[] waku;
        /// <summary>
        /// One frame per country, 15 in all; select_country repaints them every frame, grey by
        /// default and white for the one under the mouse.
        /// </summary>
        private CWaku[] kuni;
        /// <summary>
        /// Two columns of nine sword buttons. foreach walks a rectangular array in row-major order,
        /// [0,0]..[0,8] then [1,0]..[1,8], so the loop counter used throughout equals the swords
        /// index: 0 to 8 for the first column, 9 to 17 for the second.
        /// </summary>
        private CButton[,] btn_swords;
        /// <summary>
        /// Tint for the background; fade_in raises it to white, faid_out lowers it to black, and
        /// ab_update sets it directly when the mode changes.
        /// </summary>
        private Color bg_color = Color.Black;
        /// <summary>
        /// Edge detector for the left button: -1 idle, 0 while held, 1 for exactly one update after
        /// release, then back to -1. Only ab_click_update reads it, so the panel buttons act on
        /// release while the sword and forge handling poll the raw button.
        /// </summary>
        private int left_click = -1;
        /// <summary>
        /// Result of ab_click_update for this frame: 1 for the box at waku[8], 2 for waku[9], -1
        /// otherwise.
        /// </summary>
        private int ab_click = -1;
        /// <summary>
        /// Index of the sword being made, 0 to 8, or -1 when none; the sword that may come out in
        /// its place is at this index plus 9.
        /// </summary>
        private int selected_sword;
        /// <summary>
        /// Set when a sword is chosen; kajiya_click_update clears it after a batch when the money
        /// left or the counts at 999 leave no next batch, and a false flag drops the selection at
        /// the end of that batch.
        /// </summary>
        private bool sword_select_flag;
        /// <summary>
        /// Index of the hovered sword button in the same row-major order, or -1; sword_mouse_update
        /// sets it and draw uses it to brighten the button and pick which description to show.
        /// </summary>
        private int mouse_on_sword;
        /// <summary>
        /// Chance in percent, capped at 50, that the hovered second-column sword comes out;
        /// draw_sword_param computes it with the same formula kajiya_click_update rolls against.
        /// </summary>
        private int mos_intimacy;

        // 各テクスチャー
        private Texture2D Tex_bg { get; set; }
        private Texture2D Tex_param { get; set; }
        private Texture2D Tex_sword { get; set; }
        private Texture2D Tex_chara { get; set; }
        /// <summary>
        /// Hit map for the country screen: select_country reads the single texel under the mouse
        /// and compares its colour with ConstParam.COUNTRY_COLOR_.
        /// </summary>
        private Texture2D Tex_atari { get; set; }
        /// <summary>
        /// Fade phase: 1 fading in from black, 0 idle, 2 fading out before the switch to the battle
        /// scene.
        /// </summary>
        private int fade = 1;
        /// <summary>
        /// Chosen country index, or -1; entering country mode copies it from save_param so an
        /// earlier choice is kept.
        /// </summary>
        private int selected_country;
        private int mouse_on_country;
        /// <summary>
        /// Progress of the current make, 0 to 100; each counted press on the character adds a step
        /// and reaching 100 finishes a batch. draw stretches a one-pixel strip by it, 147 px at
        /// 100.
        /// </summary>
        private float kaji_gauge;
        /// <summary>
        /// Latch that makes a held button count as a single press on the character: set by the
        /// press that advances the gauge, cleared on release.
        /// </summary>
        private bool clicked;
        /// <summary>
        /// Scale of the completion burst; cmp_eff_update grows it until it passes the configured
        /// maximum, then resets it to 0 and ends the effect.
        /// </summary>
        private float cmp_eff_size;

        /// <summary>
        /// Sword table from sword_list.xml. The first nine entries are the makeable swords and
        /// entry i + 9 is the one that may come out in place of entry i, so the code here needs at
        /// least 18 entries.
        /// </summary>
        private CSword[] swords;
        /// <summary>
        /// Country table from county_list.xml, indexed by the country under the mouse, 0 to 14.
        /// </summary>
        private CCountry[] countries;

        // Params
        private CKajiya_param kajiya_param;
        /// <summary>
        /// Tuning values from const.xml; the scene reads only the completion effect speed and
        /// maximum size from it.
        /// </summary>
        private CXML_const_param xml_const_param;
        /// <summary>
        /// Progress kept in save.xml: the chosen country, the left and right swords, the total
        /// swords made and the experience pools.
        /// </summary>
        private CSave_param save_param;

        // フォント
        private SpriteFont Font_main { get; set; }
        private SpriteFont Font_sword { get; set; }
        private SpriteFont Font_ab { get; set; }
        private SpriteFont Font_sword_plate { get; set; }

        // BGMだよ～ん♪
        private Cue bgm1;
        private Cue bgm2;
        /// <summary>
        /// Frame counter that holds a full gauge on screen before kajiya_click_update empties it.
        /// </summary>
        private int count0;

        // data保存用関数
        /////////////////
        public void save(Game1 game, CScene_manager scene_manager)
        {
            // Writes the in-memory data to all five XML files, the same save done on the switch to
            // battle.
            save_all_xml();
        }

        // 初期化
        //////////
        public void init( Game1 game, CScene_manager scene_manager )
        {
            // Unloads everything held by the shared ContentManager so the loads below start from
            // an empty cache; assets loaded through it earlier are disposed by this.
            game.Content.Unload();
            // BGM流すよ～♪
            bgm1 = game.soundBank.GetCue( "BGM_01" );
            // The forge music starts at once because the scene opens in forge mode.
            bgm1.Play();
            bgm2 = game.soundBank.GetCue("BGM_02");


            // テクスチャーのロードだよ～♪
            load_textrue( game );
            load_font(game);
            // Data must be in place before the first update, which reads kajiya_param, swords and
            // save_param straight away.
            load_all_xml();
            init_kuni_pos();
            init_waku();
            init_sword();
            // Resets only the gauge, selection, forge sprite state and effect size; the progress
            // itself comes from the XML just loaded.
            init_param();
        }

        // テクスチャーのロードだよ～♪
        //////////////////////////
        private bool load_textrue( Game1 game )
        {
            Tex_bg = game.Content.Load<Texture2D>( "texture/02" );
            Tex_param = game.Content.Load<Texture2D>( "texture/04" );
            Tex_chara = game.Content.Load<Texture2D>("texture/05");
            Tex_sword = game.Content.Load<Texture2D>("texture/06");
            Tex_atari = game.Content.Load<Texture2D>("texture/09");

            return true;
        }

        // フォントだよ~ん♪
        private bool load_font(Game1 game)
        {
            Font_main = game.Content.Load<SpriteFont>("font/main");
            Font_sword = game.Content.Load<SpriteFont>("font/sword");
            Font_ab = game.Content.Load<SpriteFont>("font/ab");
            Font_sword_plate = game.Content.Load<SpriteFont>("font/sword_plate");
            return true;
        }


        // 国の当たり判定の初期化だよ～♪
        ////////////////////////////
        private bool init_kuni_pos()
        {
            // Fifteen country frames; ConstParam.COUNTRY_POS_ and COUNTRY_COLOR_ are indexed with
            // the same 0 to 14.
            kuni = new CWaku[15];
            for (int i = 0; i < 15; i++)
            {
                kuni[i] = new CWaku();
                kuni[i].Position = ConstParam.COUNTRY_POS_[i];
                // Source tiles run ten to a row of 50 px squares starting at y 300: country 12
                // takes (100, 350, 50, 50).
                kuni[i].Rect = new Rectangle(i % 10 * 50, i / 10 * 50 + 300, 50, 50);
                kuni[i].IsDraw = true;
            }

            return true;
        }

        // 各枠の初期化だよ～ん♪
        ////////////////////
        private bool init_waku()
        {
            // All fourteen start white; only those given IsDraw = true below appear at first,
            // leaving 1, 6, 7, 10, 11, 12 and 13 hidden until something turns them on.
            waku = new CWaku[14];
            for (uint i = 0; i < 14; i++)
            {
                waku[i] = new CWaku();
                waku[i].Color = Color.White;
            }

            waku[0].Position = new Vector2(0, 0);
            waku[0].Rect = new Rectangle(0, 0, 300, 50);
            waku[0].IsDraw = true;

            waku[1].Position = new Vector2(0, 80);
            waku[1].Rect = new Rectangle(300, 0, 400, 30);

            waku[2].Position = new Vector2(25, 80);
            waku[2].Rect = new Rectangle(300, 30, 150, 30);
            waku[2].IsDraw = true;

            waku[3].Position = new Vector2(200, 50);
            waku[3].Rect = new Rectangle(0, 50, 100, 250);
            waku[3].IsDraw = true;

            waku[4].Position = new Vector2(0, 170);
            waku[4].Rect = new Rectangle(100, 50, 200, 30);
            waku[4].IsDraw = true;

            waku[5].Position = new Vector2(0, 200);
            waku[5].Rect = new Rectangle(100, 100, 200, 100);
            waku[5].IsDraw = true;

            waku[6].Position = new Vector2(0, 0);
            waku[6].Rect = new Rectangle(100, 200, 400, 300);

            waku[7].Position = new Vector2(0, 190);
            waku[7].Rect = new Rectangle(100, 300, 200, 330);

            // The two panel buttons share one 100 × 30 tile and sit side by side at x 0 and x 100;
            // ab_click_update tests the mouse against exactly these positions and sizes.
            waku[8].Position = new Vector2(0, 50);
            waku[8].Rect = new Rectangle(300, 100, 100, 30);
            waku[8].IsDraw = true;

            waku[9].Position = new Vector2(100, 50);
            waku[9].Rect = new Rectangle(300, 100, 100, 30);
            waku[9].IsDraw = true;

            // Same strip and position as the gauge that draw stretches on its own, but kept
            // hidden.
            waku[10].Position = new Vector2(40, 170);
            waku[10].Rect = new Rectangle(400, 0, 1, 30);

            waku[11].Position = new Vector2(0, 90);
            waku[11].Rect = new Rectangle(400, 200, 500, 300);

            // Shown only in country mode, switched on and off by ab_update.
            waku[12].Position = new Vector2(0, 80);
            waku[12].Rect = new Rectangle(300, 0, 100, 30);

            waku[13].Position = new Vector2(100, 80);
            waku[13].Rect = new Rectangle(300, 0, 100, 30);

            return true;
        }

        private bool init_sword()
        {

            // Button sprites are cut from a row of 20 px tiles at y 400 in fill order: the counter
            // runs down the first column and then the second, so [1,0] gets tile 9 at x 180.
            btn_swords = new CButton[2, 9];
            int pos_calc = 0;
            for (uint x = 0; x < 2; x++)
            {
                for (uint y = 0; y < 9; y++)
                {
                    btn_swords[x, y] = new CButton();
                    // Columns sit 38 px apart and rows 25 px: button [1,2] is at (251, 120).
                    btn_swords[x, y].Position = new Vector2(213 + x * 38, 70 + y * 25);
                    btn_swords[x, y].Rect = new Rectangle(pos_calc * 20, 400, 20, 20);
                    pos_calc++;
                    btn_swords[x, y].IsDraw = true;
                }
            }

            return true;
        }

        private bool init_param()
        {
            // Leaves selected_country and the hover trackers at their field values.
            kaji_gauge = 0;
            selected_sword = -1;
            kajiya_state = 0;
            cmp_eff_size = 0;

            return true;
        }

        private bool load_all_xml()
        {
            // Each absent file leaves its target as null through load_xml; only save_param gets a
            // fallback below.
            load_xml<CKajiya_param>("Content/dat/param.xml", out kajiya_param);
            load_xml<CSword[]>("Content/dat/sword_list.xml", out swords);
            load_xml<CCountry[]>("Content/dat/county_list.xml", out countries);
            load_xml<CXML_const_param>("Content/dat/const.xml", out xml_const_param);
            load_xml<CSave_param>("Content/dat/save.xml", out save_param);
            // Without a save file the total made is rebuilt from the per-sword counts, e.g. counts
            // 3, 0 and 5 give 8.
            if (save_param == null)
            {
                save_param = new CSave_param();
                foreach (CSword sword_num_tmp in swords)
                {
                    save_param.Total_make_sword += sword_num_tmp.count;
                }
            }
            return true;
        }

        private bool delete_all_data()
        {
            // Clears progress in memory only; update follows it with save_all_xml and load_all_xml
            // so the files and then the fields reflect the wipe. Countries, constants and
            // motivation keep their values.
            kajiya_param.battle_lv = 1;
            kajiya_param.kaji_lv = 1;
            kajiya_param.money = 0;
            foreach (CSword sword_num_tmp in swords)
            {
                sword_num_tmp.count = 0;
            }
            // Back to -1, the value the battle-start check and the draw code treat as not chosen.
            save_param.Selected_country= -1;
            save_param.Selected_sword_L = -1;
            save_param.Selected_sword_R = -1;
            selected_sword = -1;
            selected_country = -1;
            save_param.Total_battle_experience = 0;
            save_param.Total_kaji_experience = 0;
            save_param.Total_make_sword = 0;
            

            return true;
        }

        private bool save_all_xml()
        {
            // FileMode.Create in save_xml overwrites each file completely, including const.xml and
            // county_list.xml, which this scene does not change.
            save_xml<CKajiya_param>("Content/dat/param.xml", kajiya_param);
            save_xml<CSword[]>("Content/dat/sword_list.xml", swords);
            save_xml<CCountry[]>("Content/dat/county_list.xml", countries);
            save_xml<CXML_const_param>("Content/dat/const.xml", xml_const_param);
            // Same fallback as load_all_xml, so a null save_param is replaced before it is
            // written.
            if (save_param == null)
            {
                save_param = new CSave_param();
                foreach (CSword sword_num_tmp in swords)
                {
                    save_param.Total_make_sword += sword_num_tmp.count;
                }
            }
            save_xml<CSave_param>("Content/dat/save.xml", save_param);
            return true;
        }

        private bool load_xml<Type>(string file_name, out Type load_data)
        {
            // The generic parameter is named Type, so typeof(Type) here is the requested data
            // type, not System.Type.
            XmlSerializer xml_serializer = new XmlSerializer(typeof(Type));

            if (!File.Exists(file_name))
            {
                // An absent file is reported through the false return and a default value, null
                // for the class and array types used here; callers ignore the return value.
                load_data = default(Type);
                return false;
            }
            // Relative paths resolve against the process's working directory. A file whose XML
            // does not fit the type makes Deserialize throw, and the exception reaches init or
            // update.
            FileStream fileStream = new FileStream( file_name, FileMode.Open);
            load_data = (Type)xml_serializer.Deserialize(fileStream);
            fileStream.Close();

            return true;
        }

        private bool save_xml<Type>(string file_name, Type save_data)
        {
            XmlSerializer xml_serializer = new XmlSerializer(typeof(Type));
            FileStream fileStream = new FileStream( file_name, FileMode.Create );
            xml_serializer.Serialize(fileStream, save_data);
            fileStream.Close();

            return true;
        }

        // 更新だよ～ん♪
        /////////////////
        public void update( Game1 game, CScene_manager scene_manager )
        {
            // Dキーでデータ全消去だよ～ん♪
            KeyboardState keystate = Keyboard.GetState();
            // IsKeyDown is true on every frame the key is held, so holding D repeats the wipe,
            // save and reload each frame.
            if (keystate.IsKeyDown(Keys.D))
            {
                delete_all_data();
                save_all_xml();
                load_all_xml();
                // 戦いへのフェード中なら、国も剣も選ばれていないので鍛冶屋に戻る
                // During the fade into battle the wipe leaves nothing to fight with: the forge starts again.
                if (fade == 2)
                {
                    scene_manager.set_next(new CMain_scene());
                    return;
                }
            }

            // クリック状態をMouseStateから判定
            MouseState mstate = Mouse.GetState();
            // Three-step cycle on the raw button: a press moves -1 to 0, a release moves 0 to 1,
            // and the next frame returns to -1 whatever the button does. A click therefore shows
            // up as left_click == 1 for one update.
            if (left_click == -1)
            {
                if (mstate.LeftButton == ButtonState.Pressed)
                {
                    left_click = 0;
                }
            }
            else if (left_click == 0)
            {
                if (mstate.LeftButton == ButtonState.Released)
                {
                    left_click = 1;
                }
            }
            else
            {
                left_click = -1;
            }

            // フェード処理
            if (fade == 1)
            {
                // Fade-in takes 13 updates from black: 0, 20, ..., 240, then 260 is clamped to 255
                // and fade drops to 0.
                fade_in();
            }
            else if (fade == 2)
            {

                // Country mode sets the background to 200 grey, so the fade-out reaches 0 after
                // ten steps of 20.
                faid_out();
                if (bg_color.R == 0)
                {
                    // The data is saved after the next scene is queued, and the return skips the
                    // rest of this update, so no later step in this frame changes what was
                    // written.
                    scene_manager.set_next(new CBattle_scene());
                    save_all_xml();
                    return;
                }
            }

            // Order matters: ab_update consumes the ab_click just computed, and kajiya_state still
            // holds the previous frame's value inside kajiya_click_update, which is how the hover
            // sound on the character plays only on entry.
            ab_click = ab_click_update(game);
            ab_update(game);
            kajiya_state = kajiya_click_update(game);
            sword_mouse_update(game);
            // The burst grows only while a completion is showing; kajiya_click_update raises the
            // flag when a second-column sword comes out.
            if (cmp_sword)
            {
                cmp_eff_update();
            }

            // select_country also checks the mode itself, and is not called in forge or battle
            // mode.
            if (game_state == EGame_state.KUNI_)
            {
                select_country(game);
            }

            DateTime dateTime = DateTime.Now;
            // Motivation follows the wall clock with a two-hour period: M minutes after midnight
            // gives 50·sin(M·π/60) + 50, rounded to an int from 0 to 100. At 00:30 it is 100, at
            // 01:00 50, at 01:30 0. It is set at the end of update, so this frame's forge and
            // selection checks used the previous frame's value.
            kajiya_param.motivation = Convert.ToInt32(50 * Math.Sin(((double)dateTime.Hour * 60 + (double)dateTime.Minute) * Math.PI / 60) + 50);
            ////////////////////////////////////////////////
        }

        // フェード処理
        ///////////
        private void fade_in()
        {
            // Computed as an int so a step past 255 can be clamped before Convert.ToByte, which
            // throws for values above 255.
            int color_val = this.bg_color.R + 20;

            if ( color_val > 255 )
            {
                color_val = 255;
                fade = 0;
            }

            bg_color.R = Convert.ToByte( color_val );
            bg_color.G = Convert.ToByte( color_val );
            bg_color.B = Convert.ToByte( color_val );
        }

        private void faid_out()
        {
            // Clamped at 0 for the same byte conversion; fade stays 2 and update switches scenes
            // once R reaches 0.
            int color_val = bg_color.R - 20;

            if (color_val < 0)
            {
                color_val = 0;
            }

            bg_color.R = Convert.ToByte(color_val);
            bg_color.G = Convert.ToByte(color_val);
            bg_color.B = Convert.ToByte(color_val);

            // Panel frames and sword buttons take the same tint so the screen darkens as one; the
            // country frames are not drawn in battle mode.
            for (int i = 0; i < waku.Length; i++)
            {
                waku[i].Color = bg_color;
            }

            // Length of the 2 × 9 array is 18; i / 9 and i % 9 turn the flat counter back into
            // indices, e.g. 10 gives [1,1].
            for (int i = 0; i < btn_swords.Length; i++)
            {
                btn_swords[i / 9, i % 9].Color = bg_color;
            }

        }

        // 鍛冶Lvのレベルアップ処理（再起処理）
        private void Kaji_Lv_up()
        {
            // Spends the experience for one level, level × 500, and repeats while enough remains.
            // From level 1 with 1700: 1700 − 500 = 1200 and level 2; 1200 ≥ 1000, so 200 and level
            // 3; 200 < 1500 stops.
            save_param.Total_kaji_experience -= kajiya_param.kaji_lv * 500;
            kajiya_param.kaji_lv++;
            if (save_param.Total_kaji_experience >= kajiya_param.kaji_lv * 500)
            {
                Kaji_Lv_up();
            }
            // The cap at 10000 applies as each call unwinds; draw_attention_param shows the
            // maximum message when the level equals it.
            if (kajiya_param.kaji_lv >= 10000)
            {
                kajiya_param.kaji_lv = 10000;
            }

            return;
        }

        // 戦力ボタンのクリック判定だよ～ん♪
        private int ab_click_update(Game1 game)
        {
            // マウスの状態を取得
            MouseState mouseState = Mouse.GetState();
            // The hit test ignores IsDraw, so the boxes still report clicks after ab_update hides
            // them in battle mode; ab_update has no branch for that mode.
            bool on_box1 = false;
            bool on_box2 = false;

            // マウス座標Xを1つ目のボックスのX座標に対して比較
            if (mouseState.X >= waku[8].Position.X)
            {
                // マウス座標Xを1つ目のボックスの右端のX座標に対して比較
                if (mouseState.X <= waku[8].Position.X + waku[8].Rect.Right - waku[8].Rect.Left)
                {
                    // マウス座標Yを1つ目のボックスの上端のY座標に対して比較
                    if (mouseState.Y >= waku[8].Position.Y)
                    {
                        // マウス座標Yを1つ目のボックスの下端のY座標に対して比較
                        if (mouseState.Y <= waku[8].Position.Y + waku[8].Rect.Bottom - waku[8].Rect.Top)
                        {
                            // Boxes outside the mouse are painted grey 220, so R == 220 means the
                            // mouse has just arrived and the hover sound plays once per entry. The
                            // box starts white from init_waku, so the very first entry is silent.
                            if (waku[8].Color.R == 220)
                            {
                                game.soundBank.PlayCue("SE_01");
                            }
                            waku[8].Color = Color.White;
                            // A click on the first box returns before the second box is tested, so
                            // waku[9]'s colour is not updated that frame; at x = 100 both
                            // inclusive ranges match and the first box wins.
                            if (left_click == 1)
                            {
                                return 1;
                            }
                            on_box1 = true;
                        }
                    }
                }
            }
            // Any frame with the mouse outside resets the box to grey, which arms the hover sound
            // again.
            if (!on_box1)
            {
                waku[8].Color = new Color( 220, 220, 220 );
            }


            // マウス座標Xを2つ目のボックスのX座標に対して比較
            if (mouseState.X >= waku[9].Position.X)
            {
                // マウス座標Xを2つ目のボックスの右端のX座標に対して比較
                if (mouseState.X <= waku[9].Position.X + waku[9].Rect.Right - waku[9].Rect.Left)
                {
                    // マウス座標Yを2つ目のボックスの上端のY座標に対して比較
                    if (mouseState.Y >= waku[9].Position.Y)
                    {
                        // マウス座標Yを2つ目のボックスの下端のY座標に対して比較
                        if (mouseState.Y <= waku[9].Position.Y + waku[9].Rect.Bottom - waku[9].Rect.Top)
                        {
                            if (waku[9].Color.R == 220)
                            {
                                game.soundBank.PlayCue("SE_01");
                            }
                            waku[9].Color = Color.White;
                            if (left_click == 1)
                            {
                                return 2;
                            }
                            on_box2 = true;
                        }
                    }
                }
            }
            if (!on_box2)
            {
                waku[9].Color = new Color(220, 220, 220);
            }


            return -1;

        }


        // 戦力ボタンだよ～ん♪
        /////////////////////
        private void ab_update(Game1 game)
        {
            if (game_state == EGame_state.KAJI_)
            {
                if (ab_click == 1)
                {
                    // Country mode hides the forge-only frames 2 and 4, shows 12 and 13, empties
                    // the gauge and dims the background to 200 grey.
                    game_state = EGame_state.KUNI_;
                    waku[4].IsDraw = false;
                    kaji_gauge = 0;
                    waku[2].IsDraw = false;
                    waku[12].IsDraw = true;
                    waku[13].IsDraw = true;
                    bg_color = new Color( 200, 200, 200 );
                    // Restores the saved country so the map opens with the earlier choice
                    // highlighted; -1 means none.
                    selected_country = save_param.Selected_country;
                    game.soundBank.PlayCue("SE_02");
                    // The forge music ends as authored and a new BGM_02 cue is taken from the
                    // sound bank and played.
                    bgm1.Stop(AudioStopOptions.AsAuthored);
                    bgm2 = game.soundBank.GetCue("BGM_02");
                    bgm2.Play();
                }

                if (ab_click == 2)
                {
                    // The right button in forge mode ends the whole game.
                    game.Exit();
                }
            }
            else if (game_state == EGame_state.KUNI_)
            {
                // Starting needs a chosen country; the sword choices already sit in save_param,
                // written by sword_mouse_update.
                if (ab_click == 1 && selected_country != -1 )
                {
                    save_param.Selected_country = selected_country;
                    // All three must differ from -1. With either sword still -1 the click only
                    // stores the country and the mode stays.
                    if (save_param.Selected_country != -1
                            && save_param.Selected_sword_L != -1
                            && save_param.Selected_sword_R != -1)
                    {
                        // fade = 2 makes update run faid_out each frame until the background is
                        // black, then queue CBattle_scene.
                        game_state = EGame_state.BATTLE_;
                        fade = 2;
                        waku[8].IsDraw = false;
                        waku[9].IsDraw = false;

                        game.soundBank.PlayCue("SE_07");
                        bgm2.Stop(AudioStopOptions.Immediate);
                    }

                }

                if (ab_click == 2)
                {

                    // Back to forge mode with the frame visibility reversed, a full white
                    // background and a fresh BGM_01 cue.
                    game_state = EGame_state.KAJI_;
                    waku[4].IsDraw = true;
                    kaji_gauge = 0;
                    waku[2].IsDraw = true;
                    waku[12].IsDraw = false;
                    waku[13].IsDraw = false;
                    bg_color = Color.White;
                    game.soundBank.PlayCue("SE_02");
                    bgm2.Stop(AudioStopOptions.Immediate);
                    bgm1 = game.soundBank.GetCue("BGM_01");
                    bgm1.Play();

                }
            }
        }

        // 鍛冶屋ボタンだよ～ん♪ 
        /////////////////////
        private int kajiya_click_update(Game1 game)
        {
            // Returns the sprite state for the character: 0 idle or not in forge mode, 1 with the
            // mouse over it, 2 while pressing it. update stores it in kajiya_state and draw picks
            // the sprite column from it.
            if (game_state != EGame_state.KAJI_)
            {
                return 0;
            }
            // 作成中
            else if (kaji_gauge >= 100 || cmp_sword == true)
            {
                // While the gauge is full or the burst is playing, input is ignored; count0 runs
                // from 1 and on the 16th update the gauge empties, so a full gauge stays on screen
                // that long.
                count0++;
                if (count0 > 15)
                {
                    count0 = 0;
                    kaji_gauge = 0;
                }
                return 0;
            }

            // マウスの状態を取得
            MouseState mstate = Mouse.GetState();
            // 鍛冶屋の中に居る
            if (selected_sword != -1 )
            {
                // The press area is the 50 × 50 square from (60, 120) to (110, 170), bounds
                // inclusive, where draw puts the character sprite.
                if (mstate.X >= 60)
                {
                    if (mstate.X <= 110)
                    {
                        if (mstate.Y >= 120)
                        {
                            if (mstate.Y <= 170)
                            {
                                // After a counted press, every frame until release returns 2
                                // without touching the gauge; the release frame clears the latch
                                // and still returns 2.
                                if (clicked == true)
                                {
                                    if (mstate.LeftButton == ButtonState.Released)
                                    {
                                        clicked = false;
                                    }
                                    return 2;
                                }
                                else
                                {
                                    if (mstate.LeftButton == ButtonState.Pressed)
                                    {
                                        // Each press adds 100 / (make_count / kaji_lv). With
                                        // make_count 10 at level 2 the ratio is 5 and a press adds
                                        // 20, so five presses fill it; at level 20 the ratio is
                                        // 0.5 and one press adds 200, clamped to 100 below.
                                        float process_speed = swords[selected_sword].make_count / (float)kajiya_param.kaji_lv;
                                        if (process_speed <= 0.001)
                                        {
                                            // A ratio at or under 0.001, such as make_count 0, is
                                            // treated as 1, which fills the gauge in one press.
                                            process_speed = 1;
                                        }
                                        float print_speed = 100 / process_speed;
                                        kaji_gauge += print_speed;


                                        if (kaji_gauge >= 100)
                                        {
                                            kaji_gauge = 100;
                                            count0 = 0;

                                            //デフォルトの確率 と 累計剣作成数で親密度が変化する確率の合算結果を確率にする
                                            int cmp_random = swords[selected_sword].intimacy
                                                                    + Convert.ToInt32(save_param.Total_make_sword / 1000);
                                            // Chance is the base sword's intimacy plus one point
                                            // per 1000 swords made in total, capped at 50:
                                            // intimacy 5 with 2300 made gives 7, and
                                            // Random.Next(100) < 7 holds for 7 of its 100 values.
                                            if(cmp_random > 50)
                                            {
                                                cmp_random = 50;
                                            }
                                            Random sword_random = new Random();
                                            // The second-column sword, entry selected_sword + 9,
                                            // is made only if the roll wins, its conmake_lv is
                                            // reached, motivation is not 0 and its count is below
                                            // 999; otherwise the batch is more of the base sword.
                                            if (sword_random.Next(100) < cmp_random
                                                && swords[selected_sword + 9].conmake_lv <= kajiya_param.kaji_lv 
                                                && kajiya_param.motivation != 0
                                                && swords[selected_sword + 9].count < 999)
                                            {

                                                // A batch is motivation swords, cut to whatever fits
                                                // under 999. Money is charged at the base sword's
                                                // make_cap in both paths, while experience uses the
                                                // made sword's rise_kajilv.
                                                if (swords[selected_sword + 9].count + kajiya_param.motivation > 999)
                                                {
                                                    // Example: count 990 with motivation 30 charges 9 ×
                                                    // make_cap, adds 9 to the total and 9 × rise_kajilv
                                                    // to experience; the count becomes 1020 below and is
                                                    // clamped to 999.
                                                    kajiya_param.money -= swords[selected_sword].make_cap * (999 - swords[selected_sword + 9].count);
                                                    // After paying, the selection ends if the money left
                                                    // could not cover another full batch, or if the base
                                                    // sword is near 999 and the money left cannot cover
                                                    // its remainder.
                                                    if(kajiya_param.money < swords[selected_sword].make_cap * kajiya_param.motivation
                                                        || (swords[selected_sword].count + kajiya_param.motivation >= 999
                                                            && kajiya_param.money < (999 - swords[selected_sword].count) * swords[selected_sword].make_cap))
                                                    {
                                                        sword_select_flag = false;
                                                    }
                                                    save_param.Total_make_sword += 999 - swords[selected_sword + 9].count;
                                                    save_param.Total_kaji_experience += (999 - swords[selected_sword + 9].count) * swords[selected_sword + 9].rise_kajilv;
                                                    // Level-up runs only once the pool reaches level ×
                                                    // 500; Kaji_Lv_up then repeats for any surplus.
                                                    if (save_param.Total_kaji_experience >=
                                                                kajiya_param.kaji_lv * 500)
                                                    {
                                                        Kaji_Lv_up();
                                                    }
                                                }
                                                else
                                                {
                                                    kajiya_param.money -= swords[selected_sword].make_cap * kajiya_param.motivation;
                                                    if (kajiya_param.money < swords[selected_sword].make_cap * kajiya_param.motivation
                                                        || (swords[selected_sword].count + kajiya_param.motivation >= 999
                                                            && kajiya_param.money < (999 - swords[selected_sword].count) * swords[selected_sword].make_cap))
                                                    {
                                                        sword_select_flag = false;
                                                    }
                                                    save_param.Total_make_sword += kajiya_param.motivation;
                                                    save_param.Total_kaji_experience += kajiya_param.motivation * swords[selected_sword + 9].rise_kajilv;
                                                    if (save_param.Total_kaji_experience >=
                                                                kajiya_param.kaji_lv * 500)
                                                    {
                                                        Kaji_Lv_up();
                                                    }
                                                }
                                                // The full motivation is added even when the charge
                                                // above was cut, so the clamp below is what holds
                                                // the count at 999.
                                                swords[selected_sword+9].count += kajiya_param.motivation;
                                                cmp_sword = true;
                                                if (swords[selected_sword+9].count > 999)
                                                {
                                                    swords[selected_sword+9].count = 999;
                                                    // With the second-column sword at 999, the selection
                                                    // ends only if the base sword is at 999 as well.
                                                    if(swords[selected_sword].count == 999)
                                                    {
                                                        sword_select_flag = false;
                                                    }
                                                }
                                                game.soundBank.PlayCue("SE_05");
                                            }
                                            else
                                            {
                                                // Base sword path: same batch sizing, charge and
                                                // selection checks, but the count, total and
                                                // experience all use the base entry.
                                                if (swords[selected_sword].count + kajiya_param.motivation > 999)
                                                {
                                                    kajiya_param.money -= swords[selected_sword].make_cap * (999 - swords[selected_sword].count);
                                                    if (kajiya_param.money < swords[selected_sword].make_cap * kajiya_param.motivation
                                                        || (swords[selected_sword].count + kajiya_param.motivation >= 999
                                                            && kajiya_param.money < (999 - swords[selected_sword].count) * swords[selected_sword].make_cap))
                                                    {
                                                        sword_select_flag = false;
                                                    }
                                                    save_param.Total_make_sword += 999 - swords[selected_sword].count;
                                                    save_param.Total_kaji_experience += (999 - swords[selected_sword].count) * swords[selected_sword].rise_kajilv;
                                                    if (save_param.Total_kaji_experience >=
                                                                kajiya_param.kaji_lv * 500)
                                                    {
                                                        Kaji_Lv_up();
                                                    }
                                                }
                                                else
                                                {
                                                    kajiya_param.money -= swords[selected_sword].make_cap * kajiya_param.motivation;
                                                    if (kajiya_param.money < swords[selected_sword].make_cap * kajiya_param.motivation
                                                        || (swords[selected_sword].count + kajiya_param.motivation >= 999 
                                                            && kajiya_param.money < (999 - swords[selected_sword].count) * swords[selected_sword].make_cap))
                                                    {
                                                        sword_select_flag = false;
                                                    }
                                                    save_param.Total_make_sword += kajiya_param.motivation;
                                                    save_param.Total_kaji_experience += kajiya_param.motivation * swords[selected_sword].rise_kajilv;
                                                    if (save_param.Total_kaji_experience >=
                                                                kajiya_param.kaji_lv * 500)
                                                    {
                                                        Kaji_Lv_up();
                                                    }
                                                }
                                                swords[selected_sword].count += kajiya_param.motivation;
                                                if (swords[selected_sword].count > 999)
                                                {
                                                    swords[selected_sword].count = 999;
                                                    // When the base sword fills, the selection ends if
                                                    // its second-column sword is also full or still
                                                    // above the current level, since no later batch
                                                    // could add anything.
                                                    if(swords[selected_sword+9].count == 999 || swords[selected_sword+9].conmake_lv > kajiya_param.kaji_lv)
                                                    {
                                                        sword_select_flag = false;
                                                    }
                                                }
                                                game.soundBank.PlayCue("SE_04");
                                            }
                                            // After a batch the level is kept at 1 or more and
                                            // money is floored at 0 when a charge went past what
                                            // was left.
                                            if (kajiya_param.kaji_lv <= 0)
                                            {
                                                kajiya_param.kaji_lv = 1;
                                            }
                                            if (kajiya_param.money < 0)
                                            {
                                                kajiya_param.money = 0;
                                            }
                                            //制作終了したら選択剣を解除する（やる気ゼロ）
                                            if (kajiya_param.motivation == 0 || sword_select_flag == false)
                                                selected_sword = -1;
                                        }

                                        // The press sound plays once per counted press, and the
                                        // latch keeps the following frames from adding to the
                                        // gauge.
                                        if (clicked == false)
                                        {
                                            clicked = true;
                                            game.soundBank.PlayCue("SE_03");
                                        }

                                        return 2;
                                    }
                                    else if (kajiya_state != 1
                                        && kajiya_state != 2)
                                    {
                                        // kajiya_state still holds last frame's value here, so the
                                        // hover sound plays only when the mouse first comes onto
                                        // the character.
                                        game.soundBank.PlayCue("SE_01");
                                    }
                                    return 1;
                                }
                            }
                        }
                    }
                }
            }

            // Reached outside the press area or with no sword chosen, which draws the idle sprite.
            return 0;
        }

        // 剣マウス当たり判定だよ～ん♪ 
        /////////////////////////
        private void sword_mouse_update( Game1 game )
        {
            // マウスの状態を取得
            MouseState mstate = Mouse.GetState();

            // 鍛冶屋
            if (game_state == EGame_state.KAJI_)
            {
                // Forge mode: i counts buttons in row-major order and is left at the hovered index
                // by break, or at 18 when no button is hovered.
                int i = 0;
                foreach (CButton sword in btn_swords)
                {
                    if (sword.is_mouse_on())
                    {
                        if (mouse_on_sword != i)
                        {
                            game.soundBank.PlayCue("SE_01");
                            mouse_on_sword = i;
                        }

                        // With motivation 0 nothing can be chosen, though the hover still updates.
                        if (kajiya_param.motivation == 0)
                        {
                            break;
                        }

                        // Affordability depends on batch size: a full batch of motivation that
                        // fits under 999 must be paid in full, otherwise only the remainder to
                        // 999. E.g. make_cap 10, count 995, motivation 20: the remainder 4 costs
                        // 40.
                        if (swords[i].count + kajiya_param.motivation <= 999)
                        {
                            if (!(swords[i].conmake_lv > kajiya_param.kaji_lv
                                || swords[i].make_cap * kajiya_param.motivation > kajiya_param.money))
                            {
                                // Selection polls the raw button, so it happens on press. Only the
                                // first column (i < 9) can be chosen, not a base sword at 999
                                // whose second-column sword is at 999 or above the level, and not
                                // the current choice, which keeps a held button from emptying the
                                // gauge each frame.
                                if (mstate.LeftButton == ButtonState.Pressed
                                    && i < 9
                                    && !(swords[i].count == 999 && (swords[i + 9].count == 999 || swords[i + 9].conmake_lv > kajiya_param.kaji_lv))
                                    && selected_sword != i)
                                {
                                    selected_sword = i;
                                    kaji_gauge = 0;
                                    sword_select_flag = true;
                                    game.soundBank.PlayCue("SE_06");
                                }
                            }
                        }
                        else
                        {
                            if (!(swords[i].conmake_lv > kajiya_param.kaji_lv
                                || swords[i].make_cap * (999 - swords[i].count) > kajiya_param.money))
                            {
                                if (mstate.LeftButton == ButtonState.Pressed
                                    && i < 9
                                    && !(swords[i].count == 999 && (swords[i + 9].count == 999 || swords[i + 9].conmake_lv > kajiya_param.kaji_lv))
                                    && selected_sword != i)
                                {
                                    selected_sword = i;
                                    kaji_gauge = 0;
                                    sword_select_flag = true;
                                    game.soundBank.PlayCue("SE_06");
                                }
                            }
                        }
                        break;
                    }
                    i++;
                }
                // Clears the hover when the loop ran past every button; a hovered button leaves
                // mouse_on_sword equal to i.
                if (mouse_on_sword != i)
                    mouse_on_sword = -1;
            }
            else if (game_state == EGame_state.KUNI_)
            {
                int i = 0;
                foreach (CButton sword in btn_swords)
                {
                    if (sword.is_mouse_on())
                    {
                        if (mouse_on_sword != i)
                        {
                            game.soundBank.PlayCue("SE_01");
                            mouse_on_sword = i;
                        }
                        // Country mode: any of the 18 swords may be assigned as long as at least
                        // one has been made.
                        if (swords[i].count <= 0)
                        {
                            break;
                        }
                        // The left button assigns the left sword and the right button the right
                        // one; the same sword can fill both. Reassigning the current one is
                        // skipped so the sound does not repeat while the button is held.
                        if (mstate.LeftButton == ButtonState.Pressed)
                        {
                            if (save_param.Selected_sword_L == i)
                            {
                                break;
                            }
                            save_param.Selected_sword_L = i;
                            game.soundBank.PlayCue("SE_06");
                        }
                        else if (mstate.RightButton == ButtonState.Pressed)
                        {
                            if (save_param.Selected_sword_R == i)
                            {
                                break;
                            }
                            save_param.Selected_sword_R = i;
                            game.soundBank.PlayCue("SE_06");
                        }

                        break;
                    }
                    i++;
                }
                if (mouse_on_sword != i)
                    mouse_on_sword = -1;
            }

        }

        private void cmp_eff_update()
        {
            // Grows linearly each update; with, say, a speed of 0.25 and a maximum of 2 the size
            // passes 2 on the ninth update and then returns to 0.
            cmp_eff_size += xml_const_param.CMP_EFF_SPEED_;

            if (cmp_eff_size > xml_const_param.CMP_EFF_MAX_SIZE_)
            {
                cmp_eff_size = 0;
                cmp_sword = false;
            }
        }

        //----------------
        // 国判定
        //----------------
        private int select_country(Game1 game)
        {
            // 当たり判定をリセット
            for (int i = 0; i < 15; i++)
            {
                // Every country frame is reset to grey first, so only the one under the mouse this
                // frame ends up white.
                kuni[i].Color = new Color( 220, 220, 220 );
            }

            MouseState ms = Mouse.GetState();

            if (game_state == EGame_state.KUNI_ )
            {
                // The map area is x 0–200 and y 100–200, bounds exclusive; outside it the hover
                // clears.
                if ( ms.X > 0 && ms.X < 200 && ms.Y > 100 && ms.Y < 200 )
                {
                    Rectangle r = new Rectangle(ms.X, ms.Y, 1, 1);
                    Color[] c = new Color[1];
                    // One texel is copied out of the hit map at the mouse coordinates, so its
                    // pixels line up one-to-one with screen pixels.
                    Tex_atari.GetData<Color>(0, r, c, 0, 1);

                    for (int i = 0; i < 15; i++)
                    {
                        // The first country whose colour matches exactly is highlighted; a colour
                        // absent from the table matches none.
                        if ( c[0] == ConstParam.COUNTRY_COLOR_[i] )
                        {
                            kuni[i].Color = Color.White;

                            if ( mouse_on_country != i )
                            {
                                mouse_on_country = i;
                                game.soundBank.PlayCue("SE_01");
                            }

                            // Pressing on a different country selects it and stores it in
                            // save_param at once; the return skips the check below, with the hover
                            // index already set.
                            if (ms.LeftButton == ButtonState.Pressed && selected_country != i)
                            {
                                selected_country = i;
                                save_param.Selected_country = i;
                                game.soundBank.PlayCue("SE_02");

                                return 0;
                            }

                            break;
                        }
                    }
                    // どの国の色でもなければ国の説明を消す
                    // A pixel of no country's colour clears the hover, as leaving the map does.
                    if (Array.IndexOf(ConstParam.COUNTRY_COLOR_, c[0]) < 0)
                    {
                        mouse_on_country = -1;
                    }
                }
                else
                {
                    mouse_on_country = -1;
                }
            }
            else
            {
                mouse_on_country = -1;
            }

            // update does not use the return value.
            return -1;
        }

        //------------
        // 描画だよ～ん♪
        //------------
        public void draw( Game1 game, CScene_manager scene_manager )
        {
            // Main batch with default alpha blending; the glow on the chosen country is drawn in a
            // second, additive batch after End.
            game.sprite_batch.Begin();

            // 背景を描画
            ///////////////
            game.sprite_batch.Draw(Tex_bg, Vector2.Zero, bg_color);

            // 鍛冶ゲージ計算
            float gauge_pos = kaji_gauge * 0.01f * 147;
            // The gauge is a 1 × 30 strip stretched horizontally by gauge_pos, 147 px when full: a
            // gauge of 50 gives 73.5 px. It is drawn in every mode, with width 0 whenever
            // ab_update has emptied the gauge.
            game.sprite_batch.Draw(Tex_param,
                new Vector2(40, 170),
                new Rectangle(400, 0, 1, 30),
                Color.White,
                0,
                Vector2.Zero,
                new Vector2(gauge_pos, 1),
                SpriteEffects.None,
                0);

            // 動的な枠の描画
            //////////////////////
            foreach (CWaku wk in waku)
            {
                // Frames draw in index order, so later ones cover earlier ones where they overlap.
                if (wk.IsDraw)
                {
                    game.sprite_batch.Draw(Tex_param,
                        wk.Position,
                        wk.Rect,
                        wk.Color,
                        0,
                        Vector2.Zero,
                        1,
                        SpriteEffects.None,
                        0);
                }
            }

            // 剣選択ボタンの表示
            //////////////////////
            if (game_state == EGame_state.KAJI_ || game_state == EGame_state.KUNI_)
            {
                // i follows the same row-major order as btn_swords, so swords[i] is the entry
                // behind each button.
                int i = 0;
                Color c;
                foreach (CButton btn_sword in btn_swords)
                {
                    if (i == mouse_on_sword)
                    {
                        c = Color.White;
                    }
                    else
                    {
                        // Buttons not under the mouse are dimmed to 215 grey; subtracting 40 from
                        // 255 cannot wrap the bytes.
                        c = Color.White;
                        c.R -= 40;
                        c.G -= 40;
                        c.B -= 40;
                    }

                    game.sprite_batch.Draw(Tex_sword,
                        btn_sword.Position,
                        btn_sword.Rect,
                        c,
                        0,
                        Vector2.Zero,
                        1,
                        SpriteEffects.None,
                        0);

                    // The count is written on every button, in country mode as well as forge mode.
                    game.sprite_batch.DrawString(Font_sword,
                         swords[i].count.ToString(),
                         btn_sword.Position + new Vector2(22, 10),
                         Color.Black);

                    i++;
                }
            }

            // 鍛冶屋の描画
            ////////////////
            if (game_state == EGame_state.KAJI_)
            {

                // Sprite column from kajiya_state: 0 uses x 400, 1 uses 350 and 2 uses 300, each
                // 50 px wide, flipped horizontally.
                Rectangle r = new Rectangle(400 - kajiya_state * 50, 0, 50, 50);


                game.sprite_batch.Draw(Tex_chara,
                    new Vector2(60, 120),
                    r,
                    Color.White,
                    0,
                    Vector2.Zero,
                    1,
                    SpriteEffects.FlipHorizontally,
                    0);
            }
            // 鍛冶のプレート表示
            if ( selected_sword != -1 && game_state == EGame_state.KAJI_ )
                game.sprite_batch.DrawString(
                        Font_sword_plate,
                        swords[selected_sword].name,
                        new Vector2( 80, 88 ),
                        Color.White );


            // 国選択ウィンドウの描画
            //////////////////////////
            if (game_state == EGame_state.KUNI_)
            {
                foreach (CWaku k in kuni)
                {
                    game.sprite_batch.Draw(Tex_param,
                        k.Position,
                        k.Rect,
                        k.Color,
                        0,
                        Vector2.Zero,
                        1,
                        SpriteEffects.None,
                        0);
                }
                // Country details sit inside the country branch, so they never draw in forge mode.
                draw_country_param(game);
            }

            // ボタンの表示
            ////////////////
            draw_ab_font(game);

            //------------
            // フォントだよ～ん♪
            //------------

            // 剣の絵
            if (mouse_on_sword != -1)
            {
                // The large picture shows only for swords the current level can make, and in
                // country mode only for swords whose count is not 0.
                if (swords[mouse_on_sword].conmake_lv <= kajiya_param.kaji_lv)
                {

                    if (((game_state == EGame_state.KUNI_)
                        && swords[mouse_on_sword].count != 0)
                        || game_state == EGame_state.KAJI_)
                    {
                        // The picture sheet is five 100 px cells wide with one cell passed over:
                        // indices 9 and up move one cell on. Index 3 gives (300, 0), 8 gives (300,
                        // 100), 9 becomes cell 10 at (0, 200), so (400, 100) is never drawn.
                        int j = mouse_on_sword;
                        if (j >= 9)
                        {
                            j++;
                        }

                        int y = j / 5;
                        int x = j % 5;
                        Rectangle r = new Rectangle(x * 100, y * 100, 100, 100);

                        // 剣の絵の描画
                        ////////////////////////
                        game.sprite_batch.Draw(Tex_sword,
                            new Vector2(55, 75),
                            r,
                            Color.White,
                            0,
                            Vector2.Zero,
                            1,
                            SpriteEffects.None,
                            0);
                    }
                }
            }

            draw_kajiya_param(game);

            draw_attention_param(game);

            draw_sword_param(game);

            // 完成エフェクト
            //////////////////
            if (cmp_sword)
            {
                // Scale is cmp_eff_size on a 100 px tile, and the position 150 − 50·size keeps the
                // tile's centre at (150, 150) as it grows.
                game.sprite_batch.Draw(Tex_param,
                    new Vector2(150 - (float)(cmp_eff_size * 50), 150 - (float)(cmp_eff_size * 50)),
                    new Rectangle(400, 200, 100, 100),
                    Color.White,
                    0,
                    Vector2.Zero,
                    cmp_eff_size,
                    SpriteEffects.None,
                    0);
            }
            game.sprite_batch.End();


            // 選択中の国を強調表示
            /////////////////////
            if (game_state == EGame_state.KUNI_
                && selected_country != -1 )
            {
                // The glow shows only while no hovered sword has a count other than 0.
                if (mouse_on_sword == -1 || swords[mouse_on_sword].count == 0)
                {
                    // Additive blending adds the tile's colour onto what is already drawn,
                    // brightening the chosen country's frame.
                    game.sprite_batch.Begin(
                        SpriteBlendMode.Additive);

                    CWaku k = kuni[selected_country];
                    game.sprite_batch.Draw(Tex_param,
                        k.Position,
                        k.Rect,
                        Color.White,
                        0,
                        Vector2.Zero,
                        1,
                        SpriteEffects.None,
                        0);

                    game.sprite_batch.End();
                }
            }


        }

        // 鍛冶屋パラメータ描画
        private void draw_kajiya_param(Game1 game)
        {
            string text_m_l_br = "";

            // Left block at (25, 12): the two levels on separate lines.
            text_m_l_br += MessageTable.Kajiya_Param[0]
                + kajiya_param.kaji_lv.ToString() + "\n";
            text_m_l_br += MessageTable.Kajiya_Param[1]
                + kajiya_param.battle_lv.ToString();

            game.sprite_batch.DrawString(
                Font_main,
                text_m_l_br,
                new Vector2(25, 12),
                Color.Black
                );

            // Right block at (150, 12): money, then the current motivation.
            text_m_l_br = MessageTable.Kajiya_Param[2]
                + kajiya_param.money.ToString();
            text_m_l_br = text_m_l_br + "\n"
                + MessageTable.Kajiya_Param[3] + kajiya_param.motivation.ToString();

            game.sprite_batch.DrawString(
                Font_main,
                text_m_l_br,
                new Vector2(150, 12),
                Color.Black
                );
        }

        private void draw_ab_font(Game1 game)
        {
            string text_m_l_br;

            // Labels follow the mode; in battle mode neither branch draws, matching the buttons
            // ab_update hides.
            if (game_state == EGame_state.KAJI_)
            {
                text_m_l_br = MessageTable.AB_messages[0];
                game.sprite_batch.DrawString(
                        Font_ab,
                        text_m_l_br,
                        new Vector2(20, 60),
                        Color.Black
                        );

                text_m_l_br = MessageTable.AB_messages[1];
                game.sprite_batch.DrawString(
                        Font_ab,
                        text_m_l_br,
                        new Vector2(120, 60),
                        Color.Black
                        );
            }
            else if (game_state == EGame_state.KUNI_)
            {
                text_m_l_br = MessageTable.AB_messages[2];
                game.sprite_batch.DrawString(
                        Font_ab,
                        text_m_l_br,
                        new Vector2(27, 60),
                        Color.DarkRed
                        );

                text_m_l_br = MessageTable.AB_messages[3];
                game.sprite_batch.DrawString(
                        Font_ab,
                        text_m_l_br,
                        new Vector2(120, 60),
                        Color.Black
                        );

            }

            // Names of the assigned left and right swords appear under the two buttons; -1 means
            // none assigned.
            if (game_state == EGame_state.KUNI_)
            {
                if (save_param.Selected_sword_L != -1)
                {
                    game.sprite_batch.DrawString(
                        Font_ab,
                        swords[save_param.Selected_sword_L].name,
                        new Vector2(10, 90),
                        Color.White
                        );
                }

                if (save_param.Selected_sword_R != -1)
                {
                    game.sprite_batch.DrawString(
                        Font_ab,
                        swords[save_param.Selected_sword_R].name,
                        new Vector2(110, 90),
                        Color.White
                        );
                }
            }

        }

        private void draw_sword_param(Game1 game)
        {
            // Only a hovered sword has a description; otherwise draw_attention_param fills this
            // space.
            if (mouse_on_sword == -1)
            {
                return;
            }

            CSword current_sword = swords[mouse_on_sword];

            // 超浪漫武器生成の閾値を計算 = swords[mouse_on_sword].intimacy + (全作成本数 / 1000)
            // 全作成本数を1000本作るごとに確率は閾値に+1 つまり1％の確率UP
            if (mouse_on_sword >= 9)
            {
                // Same formula and cap as the roll in kajiya_click_update, using the base sword at
                // index − 9, so the percent shown is the chance the next batch would have if the
                // second-column sword is allowed.
                mos_intimacy = swords[mouse_on_sword - 9].intimacy + Convert.ToInt32(save_param.Total_make_sword/1000);
                if (mos_intimacy > 50)
                {
                    mos_intimacy = 50;
                }
            }

            string text_m_l_br;

            // 鍛冶屋
            if (game_state == EGame_state.KAJI_)
            {
                text_m_l_br = "";
                // Motivation 0 replaces all sword details with the no-motivation text.
                if (kajiya_param.motivation != 0)
                {
                    // A sword above the current level shows only its required level and a red
                    // warning.
                    if (swords[mouse_on_sword].conmake_lv > kajiya_param.kaji_lv)
                    {
                        text_m_l_br = "必要鍛冶Lv   " + current_sword.conmake_lv.ToString();
                        string record_text = "\n※鍛冶Lvが足りない！";
                        game.sprite_batch.DrawString(
                                Font_main,
                                record_text,
                                new Vector2(15, 220),
                                Color.DarkRed
                                );
                    }
                    else
                    {
                        // Name, attack and attribute; CSword.str_sorce is indexed by sword_force,
                        // as draw_country_param does with country_force.
                        text_m_l_br = MessageTable.Messages[0]
                            + current_sword.name + "\n"
                            + MessageTable.Messages[1]
                            + current_sword.att.ToString() + "\n"
                            + MessageTable.Messages[2] 
                            + CSword.str_sorce[current_sword.sword_force];

                        string record_text = "";

                        // Base swords show the cost of the next batch; second-column swords show
                        // their source sword and chance instead.
                        if (mouse_on_sword < 9)
                        {
                            // Matches the block in sword_mouse_update: a base sword at 999 whose
                            // second-column sword is full or above the level has nothing more
                            // worth making.
                            if (swords[mouse_on_sword].count == 999
                                && mouse_on_sword < 9
                                && swords[mouse_on_sword + 9].count == 999
                                || swords[mouse_on_sword].count == 999
                                && mouse_on_sword < 9
                                && swords[mouse_on_sword + 9].conmake_lv > kajiya_param.kaji_lv)
                            {
                                // Cost is motivation × make_cap when the batch stays under 999,
                                // else the remainder to 999 × make_cap; at exactly 999 both give
                                // the same number, e.g. count 990, motivation 9, make_cap 10 gives
                                // 90.
                                if (current_sword.count + kajiya_param.motivation < 999)
                                {
                                    text_m_l_br += "\n費用      " + (current_sword.make_cap * kajiya_param.motivation).ToString();

                                }
                                else
                                {
                                    text_m_l_br += "\n費用      " + ((999 - current_sword.count) * current_sword.make_cap).ToString();
                                }
                                // Four leading newlines push the note below the main text, since
                                // both are drawn from (15, 220).
                                record_text = "\n\n\n\n※これ以上作る必要はない！";
                            }
                            else if (current_sword.count + kajiya_param.motivation < 999)
                            {
                                text_m_l_br += "\n費用      " + (current_sword.make_cap * kajiya_param.motivation).ToString();
                                if (current_sword.make_cap * kajiya_param.motivation > kajiya_param.money)
                                {
                                    record_text = "\n\n\n\n※資金が足りない！";
                                }
                            }
                            else
                            {
                                text_m_l_br += "\n費用      " + ((999-current_sword.count) * current_sword.make_cap).ToString();
                                if ((999-current_sword.count) * current_sword.make_cap > kajiya_param.money)
                                {
                                    record_text = "\n\n\n\n※資金が足りない！";
                                }
                            }
                        }
                        else
                        {
                            text_m_l_br += "\n　" + swords[mouse_on_sword - 9].name + "作成時に確率で派生\n　現在の確率 : ";
                            text_m_l_br += mos_intimacy.ToString() + "％";
                        }
                        // The red note is drawn before the black block at the same origin; an
                        // empty record_text draws nothing visible.
                        game.sprite_batch.DrawString(
                                Font_main,
                                record_text,
                                new Vector2(15, 220),
                                Color.DarkRed
                                );
                    }
                }
                else
                {
                    text_m_l_br += "やる気がない…なにも作れない" + "\n\n" + "※やる気は現実時間で変化";
                }

                game.sprite_batch.DrawString(
                        Font_main,
                        text_m_l_br,
                        new Vector2(15, 220),
                        Color.Black
                        );
            }

            // 国選択
            if (game_state == EGame_state.KUNI_)
            {

                text_m_l_br = "";
                // In country mode a sword with none made cannot be assigned, so only the red
                // notice shows.
                if (swords[mouse_on_sword].count == 0)
                {
                    text_m_l_br = "剣が一本もない\n選択不可";
                    game.sprite_batch.DrawString(
                                Font_main,
                                text_m_l_br,
                                new Vector2(15, 220),
                                Color.DarkRed
                                );
                    return;
                }

                // Same details as in forge mode, without cost or chance.
                text_m_l_br = MessageTable.Messages[0] + current_sword.name + "\n"
                        + MessageTable.Messages[1] + current_sword.att.ToString() + "\n"
                        + MessageTable.Messages[2]
                        + CSword.str_sorce[current_sword.sword_force];

                game.sprite_batch.DrawString(
                        Font_main,
                        text_m_l_br,
                        new Vector2(15, 220),
                        Color.Black
                        );
            }
        }

        private void draw_country_param(Game1 game)
        {
            // Country details show only while a country is hovered and no sword is, as both use
            // the text area at (15, 220).
            if (mouse_on_country == -1 || mouse_on_sword != -1)
            {
                return;
            }

            // Holds the hovered country, despite the variable's name.
            CCountry current_sword = countries[mouse_on_country];

            string text_m_l_br;
            text_m_l_br = MessageTable.Messages[11]
                + current_sword.name + "\n"
                + MessageTable.Messages[12]
                + CSword.str_sorce[current_sword.country_force] + "\n"
                + MessageTable.Messages[13]
                + current_sword.suit_lv + "\n勝ち目  ";
            // The outlook compares country_str with B = battle_lv × 10 in bands: above B, above
            // B/10, above B/100, or at most B/100. With battle_lv 5 (B = 50): 60 falls in the
            // first band, 20 in the second (200 > 50), 3 in the third (30 ≤ 50 < 300) and 0 in the
            // last.
            if (countries[mouse_on_country].country_str > kajiya_param.battle_lv * 10)
            {
                text_m_l_br = text_m_l_br + "一撃でやられる";
            }
            else if (countries[mouse_on_country].country_str <= kajiya_param.battle_lv * 10
                && countries[mouse_on_country].country_str * 10 > kajiya_param.battle_lv * 10)
            {
                text_m_l_br = text_m_l_br + "弱い剣じゃ勝てない";
            }
            else if (countries[mouse_on_country].country_str * 10 <= kajiya_param.battle_lv * 10
                && countries[mouse_on_country].country_str * 100 > kajiya_param.battle_lv * 10)
            {
                text_m_l_br = text_m_l_br + "弱い剣だと長期戦かも";
            }
            else if (countries[mouse_on_country].country_str * 100 <= kajiya_param.battle_lv * 10)
            {
                text_m_l_br = text_m_l_br + "ほぼ確実に勝てる";
            }
            

            string record_text = "";

            // Attribute 0 gets no hint. Attributes 1 to 3 point to str_sorce entry + 3 and 4 and
            // above to entry − 3, pairing 1 with 4, 2 with 5 and 3 with 6.
            if (countries[mouse_on_country].country_force != 0)
            {
                if (countries[mouse_on_country].country_force <= 3)
                {
                    record_text = record_text 
                        + "\n\n\n\n※" + CSword.str_sorce[current_sword.country_force+3] 
                        + "属性攻撃でダメージUP！";
                }
                else
                {
                    record_text = record_text
                        + "\n\n\n\n※" + CSword.str_sorce[current_sword.country_force-3]
                        + "属性攻撃でダメージUP！";
                }
            }

            game.sprite_batch.DrawString(
                    Font_main,
                    text_m_l_br,
                    new Vector2(15, 220),
                    Color.Black
                    );

            // Drawn in green from the same origin, pushed down by its leading newlines.
            game.sprite_batch.DrawString(
                    Font_main,
                    record_text,
                    new Vector2(15, 220),
                    Color.DarkGreen
                    );
        }

        private void draw_attention_param(Game1 game)
        {
            // Help text appears only when nothing is hovered: no sword, and in country mode no
            // country.
            if ((game_state == EGame_state.KUNI_ && mouse_on_country != -1)
                || mouse_on_sword != -1)
            {
                return;
            }

            string text_m_l_br = "";
            string record_text = "";

            // 鍛冶屋でのみ表示
            if (game_state == EGame_state.KAJI_)
            {
                text_m_l_br = "作りたい剣を選んで\n鍛冶屋をクリック！\n";
                if (kajiya_param.kaji_lv == 10000)
                {

                    record_text = record_text + "\n\n\n\n" + "鍛冶Lvは最大だ！";
                }
                else
                {
                    // Experience still needed for the next level is level × 500 minus the pool,
                    // e.g. 1000 − 200 = 800 at level 2.
                    record_text = record_text + "\n\n\n\n" + "次の鍛冶Lvまであと " + (kajiya_param.kaji_lv * 500 - save_param.Total_kaji_experience).ToString();
                }

                // swords[9], the first second-column sword, sets the last line: once its
                // conmake_lv is reached the hint changes.
                if (kajiya_param.kaji_lv >= swords[9].conmake_lv)
                {
                    text_m_l_br = text_m_l_br + "\n" + "強い剣が作れる気がする…";
                }
                else
                {
                    text_m_l_br = text_m_l_br + "\n" + "まだ強い剣は作れない";
                }

                game.sprite_batch.DrawString(
                        Font_main,
                        text_m_l_br,
                        new Vector2(15, 220),
                        Color.Black
                        );

                game.sprite_batch.DrawString(
                        Font_main,
                        record_text,
                        new Vector2(15, 220),
                        Color.Brown
                        );
            }

            // 国選択画面
            if (game_state == EGame_state.KUNI_)
            {
                // Country mode gets only the instruction text.
                text_m_l_br = "戦いたい国を選択して\n左・右両クリックに剣を設定\n最後に戦い開始！をクリック！";

                game.sprite_batch.DrawString(
                        Font_main,
                        text_m_l_br,
                        new Vector2(15, 220),
                        Color.Brown
                        );
            }
        }

        private void get_back_buffer()
        {

        }
    }
}
